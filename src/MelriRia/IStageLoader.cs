/*
 * Loads a stage by name, along with what triggered its opening.
 */
namespace MelriRia
{
    public interface IStageLoader
    {
        void LoadStage(string stageName, StageOpenTriggerType openTriggerType);
    }
}
