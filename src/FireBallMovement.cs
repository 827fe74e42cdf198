/*
 * Moves this object and its particles around a rectangle given by four corners, starting at
 * lower-left and passing upper-left, upper-right and lower-right back to lower-left. Each leg is a
 * GoKit tween whose completion callback starts the next leg, so the loop is a chain of callbacks.
 * The corners, Speed and Repetitions are set before startMoving. startMoving splits Speed across
 * all legs, so a whole run lasts about the Speed value.
 */
using UnityEngine;

public class FireBallMovement : MonoBehaviour {

    private ParticleSystem fireParticles;

    private GameObject fireBallObject;
    private Vector3 startPosition, endPosition, lowerLeftCorner, upperLeftCorner, upperRightCorner, lowerRightCorner;
    /// <summary>
    /// speed holds the total run time until startMoving turns it into a per-leg duration.
    /// </summary>
    private float elapsedTime, speed;
    private int repetitions = 1;
    /// <summary>
    /// Passed to ResourceManager.LoadSound with each travel sound request.
    /// </summary>
    private string resourceTag = string.Empty;

    public Vector3 LowerLeftCorner
    {
        get { return lowerLeftCorner; }
        set { lowerLeftCorner = value; }
    }

    public Vector3 LowerRightCorner
    {
        get { return lowerRightCorner; }
        set { lowerRightCorner = value; }
    }

    public Vector3 UpperRightCorner
    {
        get { return upperRightCorner; }
        set { upperRightCorner = value; }
    }

    public Vector3 UpperLeftCorner
    {
        get { return upperLeftCorner; }
        set { upperLeftCorner = value; }
    }


    private bool playSound = false;
    public bool PlaySound
    {
        get { return playSound; }
        set { playSound = value; }
    }


    public float Speed
    {
        get { return speed; }
        set
        {
            // Zero and negative values are rejected with ArgumentException. startMoving divides
            // this value, so set it before that call.
            if (value <= 0)
                throw new System.ArgumentException("speed must be positive !");
            speed = value;
        }
    }


    public int Repetitions
    {
        get { return repetitions; }
        set
        {
            // Must be positive, since startMoving divides by 4 times this count.
            if (value <= 0)
            {
                throw new System.ArgumentException("Repetitions must be larger moved than 0");
            }
            repetitions = value;
        }
    }


    public void setResourceRequestTag(string resourceRequestTag) {
        resourceTag = resourceRequestTag;
    }

	/// <summary>
	/// Defaults are a 0.2 s total, one lap and sound on. startMoving uses the ParticleSystem
	/// fetched here.
	/// </summary>
	void Awake() {
        fireParticles = GetComponent<ParticleSystem>();
        speed = 0.2f;
        repetitions = 1;
        playSound = true;
	}

	void Start()
    {
        
	}

	void Update(){
    }

    private void moveUpLeft() {
        if (playSound) { MelriRia.SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("NEW_GAMES_UNIVERSAL_SFX_01_Fire_Route_SFX_Fireball_Small_Travel_Loop", resourceTag)); }

        // The second setEaseType replaces ExpoInOut, so each leg eases with SineIn.
        GoTweenConfig upLeftConfig = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).addTweenProperty(new PositionTweenProperty(upperLeftCorner)).setEaseType(GoEaseType.SineIn);
        // The completion callback starts the next corner's leg. The duration is the per-leg value
        // computed in startMoving.
        GoTween upLeftTween = new GoTween(transform, speed, upLeftConfig, _ => {
            moveUpRight();
        });
        Go.addTween(upLeftTween);
    }
    
    private void moveUpRight() {
        if (playSound) { MelriRia.SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("NEW_GAMES_UNIVERSAL_SFX_01_Fire_Route_SFX_Fireball_Small_Travel_Loop", resourceTag)); }

        GoTweenConfig upRightConfig = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).addTweenProperty(new PositionTweenProperty(upperRightCorner)).setEaseType(GoEaseType.SineIn);
        GoTween upRightTween = new GoTween(transform, speed, upRightConfig, _ => {
            moveDownRight();
        });
        Go.addTween(upRightTween);
    }
    
    private void moveDownRight() {
        if (playSound) { MelriRia.SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("NEW_GAMES_UNIVERSAL_SFX_01_Fire_Route_SFX_Fireball_Small_Travel_Loop", resourceTag)); }

        GoTweenConfig downRightConfig = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).addTweenProperty(new PositionTweenProperty(lowerRightCorner)).setEaseType(GoEaseType.SineIn);
        GoTween downRightTween = new GoTween(transform, speed, downRightConfig, _ => {
            moveDownLeft();
        });
        Go.addTween(downRightTween);
    }
    
    private void moveDownLeft() {
        // This closing leg plays no travel sound, unlike the other three.
        GoTweenConfig downLeftConfig = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).addTweenProperty(new PositionTweenProperty(lowerLeftCorner)).setEaseType( GoEaseType.SineIn);
        GoTween downLeftTween = new GoTween(transform, speed, downLeftConfig, _ => {
            // A lap ends here. With repetitions 2, the first lap leaves 1 and starts another, and
            // the second leaves 0 and stops. The field stays at 0, so Repetitions has to be set
            // again before another run.
            --repetitions;
            if (repetitions > 0)
                moveUpLeft();
        });
        Go.addTween(downLeftTween);
    }


    public void Stop() {
        // Removes the GoKit tweens that target this transform, which halts the leg in progress.
        Go.killAllTweensWithTarget(transform);
    }
    
    
    public void startMoving() {
        // A 0.2 s total over 2 laps gives 0.2 / 8 = 0.025 s per leg. The division is done in
        // place, so calling startMoving again shrinks the duration further.
        speed /= (4 * repetitions);
        // The ParticleSystem sits on this GameObject, so this puts the object itself at the first
        // corner before the first leg.
        fireParticles.transform.position = lowerLeftCorner;
        moveUpLeft();
    }
}
