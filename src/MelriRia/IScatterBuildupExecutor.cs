/*
 * Runs scatter buildups on a reel by stage and duration, and stops earlier ones.
 */
namespace MelriRia
{
public interface IScatterBuildupExecutor
{
	void StartScatterBuildup(Reel reel, int scatterStage, float duration);
	void StopPreviousBuildups();
	void setLineDrawer(LineDrawer m_LineDrawer);
}
}
