/*
 * In the editor, draws two rectangles centred at (512, 385): a translucent red 1136x768 box with
 * solid outline, and a translucent purple 1024x640 box inside it.
 */
using MelriRia;
using UnityEngine;

public class SafeZoneViewer : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		var x = 1136f;
		var y = 768f;
		var a = 1024f;
		var b = 640f;
		
		var center = new Vector3(512f, 385f);
		
		Gizmos.color = new Color(1,0,0,0.1f);
		Gizmos.DrawCube(center, new Vector3(x,y));
		Gizmos.color = new Color(1,0,0,1f);
		Gizmos.DrawWireCube(center, new Vector3(x,y));
		
		
		Gizmos.color = new Color(209f/255, 0f, 1f, 0.1f);
		Gizmos.DrawCube(center, new Vector3(a,b));
		Gizmos.color = new Color(209f/255, 0f, 1f, 1f);
		Gizmos.DrawWireCube(center, new Vector3(a,b));
	}
}
