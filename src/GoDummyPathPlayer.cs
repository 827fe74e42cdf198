/*
 * Moves this object along the nodes of its GoDummyPath with a GoKit spline tween, once or forever.
 * Start flattens every node onto the object's current z and builds the spline. When looping, the
 * tween plays inside an endlessly iterating chain that OnDestroy destroys; otherwise the single
 * tween is handed to Go.
 */
using MelriRia;
using UnityEngine;

public class GoDummyPathPlayer : MonoBehaviour
{
	public float durationPerLoop;
	public bool isLoopable=true;
	public GoEaseType easeType;
	public bool useStrightLines;
	
	#region private variables
	private GoTweenChain tWrapper;
	private GoDummyPath dp;
	#endregion

	private void Start ()
	{
		dp = GetComponent<GoDummyPath>();
		
		var nodes = dp.nodes.ToArray();
		Vector3[] vectorArray = new Vector3[nodes.Length];
		
		for (int i = 0; i < nodes.Length; i++) {
			Vector3 node = nodes[i];
			Vector3 newNode = new Vector3(node.x,node.y,transform.position.z);
			vectorArray[i] = newNode;
		}
		
		GoSpline spline = new GoSpline(vectorArray,useStrightLines);
		spline.buildPath();
		
		var tConf = new GoTweenConfig()
			.setEaseType(easeType);
		
		var spTweenProperty = new PositionPathTweenProperty(spline);
		tConf.addTweenProperty(spTweenProperty);
		
		var t = new GoTween(transform,durationPerLoop,tConf);
		
		if(isLoopable)
		{
			// Iterations of -1 repeat without end, which is why the chain is kept in a field.
			tWrapper = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			tWrapper.append(t);
			tWrapper.play();
		}
		else
		{
			Go.addTween(t);
		}
	}

	private void Update ()
	{
	}

	private void OnDestroy()
	{
		if(tWrapper != null)
			if(isLoopable)
				tWrapper.destroy();
	}
}
