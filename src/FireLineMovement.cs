/*
 * Draws an animated trail along a polyline. Each segment gets its own clone of p_SelfReferance,
 * whose particles play while a GoKit tween moves it from one point to the next. Each segment's
 * completion callback starts the next segment, and the final segment's callback fires
 * onAnimationComplete. Callers set the points, color and per-segment duration, then call
 * startMoving. FinishMovementNow and Destroy work on the same run state.
 */
using UnityEngine;
using System.Collections;
using MelriRia;
using System.Collections.Generic;
using System;

public class FireLineMovement : MonoBehaviour , IAnimatedLineDrawer
{
    private ParticleSystem ownParticleSystem;
    private List<Vector3> movementPoints = new List<Vector3>();
    
    private Color trailColor;
    private float segmentSpeed;
    /// <summary>
    /// The template is cloned once per segment. Each clone's particles are stopped and only played
    /// after the clone is moved to its segment's start.
    /// </summary>
    public GameObject p_SelfReferance;
    public GameObject o_TrailParticleObject;
    /// <summary>
    /// A chain started at 0 adds one clone per segment in order, so index i holds segment i's
    /// clone. The completion callbacks find it through the tween id.
    /// </summary>
    private List<GameObject> trailInstances;
    /// <summary>
    /// Starts at 1 and rises as each segment's tween completes, so while segment k is in flight it
    /// holds k + 1.
    /// </summary>
    private int currentSegment;
    private bool isFinished = false;
    private Action animationCompleteCallback;

    public Action onAnimationComplete {
        get
        {
        return animationCompleteCallback;
        }
        set
        {
        animationCompleteCallback = value;
        }
    }
    
        
    void Start()
    {
    }
    
    void Update()
    {

    }


	public void SetMovementPoints(Vector3[] i_Segments)
	{
		// Resets the run state. This must come before startMoving and Destroy, which use the trail
		// list created here. A null array leaves no points, so startMoving then throws.
		currentSegment = 1;
		isFinished = false;
		trailInstances = new List<GameObject>();
		movementPoints = new List<Vector3>();
		if (i_Segments != null){
			foreach (var lV3Index in i_Segments)	{
				movementPoints.Add(lV3Index);
			}
		}
	}
	
	public void SetColor(Color i_Color)
	{
		trailColor = i_Color;
	}

    public void SetMovementSpeedPerSegment(float i_Speed)
	{
		segmentSpeed = i_Speed;
	}
	
	public void FinishMovementNow()
	{
        // Returns once the final segment has completed or an earlier call already ran. Otherwise
        // it starts another chain at currentSegment, the segment after the one in flight.
        if(isFinished)return;
        isFinished = true;
        startMovementChain(currentSegment);
	}
    

	void Awake() { ownParticleSystem = GetComponent<ParticleSystem>(); }

	/// <summary>
	/// Starts the moving the trail graphics on the segments.
	/// This method should be called only after all Setters were called first.
	/// </summary>
	public void startMoving(){
		// An unset or short point list fails here, before any clone is made.
		if (movementPoints.Count < 2) {
			throw new ArgumentException("Must supply at least 2 points !");
		}

		foreach( var ps in GetComponentsInChildren<ParticleSystem>() )
		{
			ps.startColor = trailColor;
		}
		startMovementChain(0);
	}
	
	
	/// <summary>
	/// Initializes the chain movements one after another
	/// </summary>
	/// <param name="fromSegment">From segment.</param>
	private void startMovementChain(int fromSegment) {
		moveToNextPosition(fromSegment);
	}

    private void moveToNextPosition(int startSegment) 
	{
        GameObject lGameObjectInstance = UnityEngine.Object.Instantiate(p_SelfReferance);
        lGameObjectInstance.GetComponent<ParticleSystem>().Stop();

		// At the last point index there is no segment left, so only the warning is logged and no
		// tween starts.
		if (startSegment == (movementPoints.Count - 1) ) {
		    MelriRia.LogManager.sharedManager.LogWarnning ( "next point is the same as the previous !" );
		    return;
		} 

		GoTween lGoTween;
        // With 4 points, segments 0 and 1 take the else branch, and segment 2 (index Count - 2) is
        // the final one handled here.
        if (startSegment >= (movementPoints.Count - 2)) {
            lGameObjectInstance.transform.position = movementPoints[startSegment];
            trailInstances.Add( lGameObjectInstance );
            lGameObjectInstance.GetComponent<ParticleSystem>().Play();

            GoTweenConfig lGoTweenConfig = new GoTweenConfig();
            lGoTweenConfig.id = startSegment;
            lGoTweenConfig.addTweenProperty(new PositionTweenProperty(movementPoints[startSegment + 1]));
            lGoTweenConfig.setEaseType(GoEaseType.SineIn);
            lGoTweenConfig.setDelay(0.01f);

            // The final segment marks the run finished, stops its particles at once and notifies
            // the listener.
            lGoTween = new GoTween(lGameObjectInstance.transform , segmentSpeed , lGoTweenConfig , c => { 
                currentSegment += 1; 
                isFinished = true;
                trailInstances[c.id].GetComponent<ParticleSystem>().Stop();
                onAnimationCompletion();
            });
        } else {
		    Vector3 lV3SrcSegment = movementPoints[startSegment];
		    Vector3 lV3DstSegment = movementPoints[startSegment + 1];

            trailInstances.Add( lGameObjectInstance );
			lGameObjectInstance.transform.position = lV3SrcSegment;
            lGameObjectInstance.GetComponent<ParticleSystem>().Play();
				
		    GoTweenConfig lGoTweenConfig = new GoTweenConfig();
            lGoTweenConfig.id = startSegment;
		    lGoTweenConfig.addTweenProperty(new PositionTweenProperty(lV3DstSegment ));
		    lGoTweenConfig.setEaseType(GoEaseType.SineIn);
		    lGoTweenConfig.setDelay(0.01f);

            lGoTween = new GoTween(lGameObjectInstance.transform , segmentSpeed , lGoTweenConfig, cw => {
                // The id check keeps the list lookup in range. Particles stop 0.2 s later, so the
                // trail fades out behind the next clone.
                if( cw.id < trailInstances.Count ){
                    ParticleSystem lps = trailInstances[cw.id].GetComponent<ParticleSystem>();
                    StartCoroutine( delayStopCoroutine(lps, 0.2f ) );

                    currentSegment += 1;
                    // Segment k's completion starts segment k + 1, continuing the chain until the
                    // final branch is reached.
                    moveToNextPosition(startSegment + 1);
                }
            });
    	}

		Go.addTween(lGoTween);
	} 


	private IEnumerator delayStopCoroutine(ParticleSystem particleSystem , float waitDuration) {
		yield return new WaitForSeconds(waitDuration);
		particleSystem.Stop();
	}
    
    
    private void onAnimationCompletion(){
        if( onAnimationComplete != null ){
            onAnimationComplete();
        }
    }

    public void Destroy()
    {
        // Destroys every segment clone, then this GameObject.
        for( int i = 0; i < trailInstances.Count; i++ )
            UnityEngine.Object.Destroy( trailInstances[i] );
        trailInstances.Clear();
        UnityEngine.Object.Destroy( this.gameObject );
    }
}
