/*
 * Marker interface for a stage; it declares no members.
 */
namespace MelriRia
{
public interface IStage
{
}
}
