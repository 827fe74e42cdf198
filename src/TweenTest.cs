/*
 * Test component whose Start runs ImpossibleValidTest. That method builds a GoTweenFlow, inserts
 * two relative local-position tweens at rising start times and logs each completion. The other two
 * methods build the same kind of flow with different timings.
 */
using UnityEngine;

public class TweenTest : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		ImpossibleValidTest ();
	}

	void StangelyBroken()
	{
		GoTweenFlow flow = new GoTweenFlow();
		
		float time = 0;
		for(int count = 0; count < 2 ; count ++)
		{
			// Time grows by 0.13 on each pass, so the tweens start at 0.13 and 0.26 seconds and
			// shift the object up by those amounts, each over 0.2 seconds.
			time += 0.13f;
			
			GoTween tween = null;
			
			tween = this.transform.localPositionTo(0.2f,new Vector3(0,time,0),true).setOnCompleteHandler(
				(tween2)=>  { Debug.Log("tween completed!!!"); });
			
			flow.insert(time, tween);
			
		}
		
		flow.play();		
	}
	
	
	
	void BrokenTest1()
	{
		GoTweenFlow flow = new GoTweenFlow();
		
		float time = 0;
		for(int count = 0; count < 2 ; count ++)
		{
			time += 0.00013f;
			
			GoTween tween = null;
			
			tween = tweenSymbolDownBy(this.gameObject, time, 
			                          ()=>	Debug.Log("tween completed!!!")); 
			
			flow.insert(time, tween);
			
		}
		
		flow.play();		
	}

	void ImpossibleValidTest()
	{
		GoTweenFlow flow = new GoTweenFlow();
		
		float time = 0;
		for(int count = 0; count < 2 ; count ++)
		{
			time += 0.00013f;
			
			GoTween tween = null;

			float speedOfDescend = 1;
			// With a speed of 1 the duration equals the offset: 0.00013 seconds for the first
			// tween and 0.00026 for the second.
			float defactoDuration = Mathf.Abs(time) / speedOfDescend;


			
			Debug.Log ("time: " + defactoDuration.ToString());

			tween = this.transform.localPositionTo(defactoDuration,new Vector3(0,time,0),true).setOnCompleteHandler(
				(tween2)=>  {   Debug.Log("tween completed!!!"); });
			
			flow.insert(time, tween);
		}
		
		flow.play();		
	}



	private GoTween tweenSymbolDownBy(GameObject symbol , float yMovement ,System.Action onCompletion)
	{
		float speedOfDescend = 1000;
		// Duration is distance divided by speed; the 0.00013 offset that BrokenTest1 passes gives
		// 0.00000013 seconds.
		float defactoDuration = Mathf.Abs(yMovement) / speedOfDescend;
		
		GoTween tween = symbol.transform.localPositionTo(defactoDuration,new Vector3(0,yMovement,0), true)
				.setOnCompleteHandler( (tween2)=>{onCompletion();} );
		return tween;		
	}



	// Update is called once per frame
	void Update () 
	{
	}
}
