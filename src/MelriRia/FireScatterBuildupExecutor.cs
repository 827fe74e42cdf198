/*
 * Runs the fire-line scatter buildup on one reel: it takes the reel's viewport bounds and asks the
 * shared LineDrawer to trace a single loop around them over the given duration, and stopping
 * cancels the drawer's square animation. setLineDrawer must be called before either method,
 * because both use the drawer directly.
 */
using UnityEngine;
namespace MelriRia
{

public class FireScatterBuildupExecutor : MonoBehaviour, IScatterBuildupExecutor
{

	private LineDrawer m_LineDrawer;

	#region IScatterBuildupExecutor implementation



	public void StopPreviousBuildups ()
	{
		m_LineDrawer.stopSquareAnimation();
	}


	public void StartScatterBuildup (Reel reel, int scatterStage, float duration)
	{
		//*Draw a square line animation around the viewport of the reel
		Bounds viewportBounds = reel.getViewportBounds();
		Vector3 boundCenter = viewportBounds.center;
		Vector3 boundExtends = viewportBounds.extents;
		
		//*Left top
		Vector3 leftBottom = new Vector3(boundCenter.x - boundExtends.x, boundCenter.y + boundExtends.y, boundCenter.z - 5);
		//*Right top
		Vector3 rightBottom = new Vector3(boundCenter.x + boundExtends.x, boundCenter.y + boundExtends.y, boundCenter.z - 5);
		//*Right bottom
		Vector3 rightUp = new Vector3(boundCenter.x + boundExtends.x, boundCenter.y - boundExtends.y, boundCenter.z - 5);
		//*Left bottom
		Vector3 leftUp = new Vector3(boundCenter.x - boundExtends.x, boundCenter.y - boundExtends.y, boundCenter.z - 5);
		
		int loops = 1;
		bool isGoingInward = false;
		
		// The corners are passed as min-x/min-y, min-x/max-y, max-x/max-y and max-x/min-y, each
		// offset 5 units toward negative z from the bounds center.
		m_LineDrawer.startSquareAnimation(leftUp, leftBottom, rightBottom, rightUp, duration, loops, isGoingInward, FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP);
	}


	public void setLineDrawer (LineDrawer m_LineDrawer)
	{
		this.m_LineDrawer = m_LineDrawer;
	}

	#endregion
}

}
