/*
 * Marker interface for stage settings; it declares no members.
 */
namespace MelriRia
{
public interface IStageSettings
{
}
}
