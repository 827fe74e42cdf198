/*
 * Runs the gold-frame scatter buildup. Each start puts a new frame instance at the center of the
 * reel viewport, fades it in over 0.2 seconds and remembers it as the previous instance; stopping
 * fades that remembered frame out over 0.75 seconds and destroys it one second later. Each start
 * overwrites the remembered instance, so StopPreviousBuildups has to run before the next start or
 * the older frame stays in the scene.
 */
using UnityEngine;

namespace MelriRia
{
public class GoldShineScatterBuildupExecutor : MonoBehaviour, IScatterBuildupExecutor
{

	private LineDrawer m_LineDrawer;

	public GameObject goldFrameObjectPrefab;
	private SpriteRenderer goldFrameCurrentRenderer;
	private GameObject goldFrameObjectInScene;
	private SpriteRenderer goldFrameObjectInSceneRenderer;
	private GameObject goldFrameObjectPrefabPreviousInstance;
	
	#region IScatterBuildupExecutor implementation
	
	public void StopPreviousBuildups ()
	{
		if(goldFrameObjectPrefabPreviousInstance != null)
		{
			GoTween goldFrameTween = goldFrameObjectInSceneRenderer.FadeUUShader(0.75f, 0);
			Go.addTween(goldFrameTween);
			Destroy(goldFrameObjectPrefabPreviousInstance, 1 );
		}
	}
	
	
	public void StartScatterBuildup (Reel reel, int scatterStage, float duration)
	{
		//*Show a gold frame at the center of the reel viewport and fade it in
		Bounds viewportBounds = reel.getViewportBounds();
		Vector3 boundCenter = viewportBounds.center;

		goldFrameObjectInScene = Instantiate(goldFrameObjectPrefab);
		goldFrameObjectInScene.transform.position = boundCenter;
		goldFrameCurrentRenderer = goldFrameObjectInScene.GetComponent<SpriteRenderer>();
		GoTween goldFrameTween = goldFrameCurrentRenderer.FadeUUShader(0.2f, 1);
		Go.addTween(goldFrameTween);
		
		// Both references are kept so the next StopPreviousBuildups can fade this renderer and
		// destroy this object.
		goldFrameObjectPrefabPreviousInstance = goldFrameObjectInScene;
		goldFrameObjectInSceneRenderer = goldFrameCurrentRenderer;
	}
	
	public void setLineDrawer (LineDrawer m_LineDrawer)
	{
		this.m_LineDrawer = m_LineDrawer;
	}
	
	#endregion
}

}
