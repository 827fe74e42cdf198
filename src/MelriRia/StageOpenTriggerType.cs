/*
 * How a stage was opened: at application launch, or from another stage.
 */
namespace MelriRia
{
public enum StageOpenTriggerType
{
    OnApplicationLaunch,
    OpenedFromAnotherStage
}
}
