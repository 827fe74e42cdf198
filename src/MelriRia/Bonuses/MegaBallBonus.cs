using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
/// <summary>
/// Megaball bonus
/// 
/// This is a bonus of progressive complexity that the user plays in order to score points and get the chance to win. 
/// The bonus consists of a peg wall and a cannon at the top and several chests at the bottom
/// The user presses the screen and a ball is released to the peg wall. The ball will bounce of the pegs
/// randomly until it falls in one of the chests. 
/// Each chest has a random number of points and/or balls.
/// If the user accumulates points, they are transferred to their balance.
/// If the user collects any balls, the number of ball drops is increased by the number of balls collected.
/// </summary>
public class MegaBallBonus : AbstractBonus
{

[Header("Game Prefabs:")]
	public GameObject	m_BallObject;
	public GameObject	m_PegObject;

	[Header("Game Active Objects:")]
	public GameObject	m_CanonObject;
	public GameObject	m_PegsContainerObject;
	public GameObject	m_BallSpawnAnchorObject;
	public GameObject	m_ScoreTextObject;
	public GameObject	m_RoundsTextObject;
	public GameObject	m_UIObject;
	
	[Header("Sounds:")]
	public AudioClip	m_PegHit;
	public AudioClip	m_CanonShot;
	public AudioClip	m_ChestHit;

	[Header("Bonus Properties:")]
	public uint			m_StartingRounds = 3;
	public float		m_CanonRotationSpeed = 250;
	public float		m_CanonRotationRange = 160;

	private Action<int> m_OnBonusEnd;
	private Vector3 m_CanonRotationVector = new Vector3();
	
	private List<GameObject> m_Pegs;
	private GameObject m_Ball;
	private ITextComponent m_ScoreText, m_RoundsText;
	private int m_ScoreValue; public int m_Score {
		get { return m_ScoreValue; }
		set {
			m_ScoreText.text = value.ToString ();
			m_ScoreValue = value; } }

	private int m_RoundsValue; public int m_Rounds {
		get { return m_RoundsValue; }
		set { 
			m_RoundsText.text = value.ToString ();
			m_RoundsValue = value; } }
	
	private MegaBallStage m_BonusStage;
	public enum MegaBallStage
	{
		BALL_DROP,
		USER_INPUT,
		NONE
	}
	
	private Screen m_BackScreen;
	private uint m_CurrentRoundHitPegs;

	/// <summary>
	/// Init with initial refs. Prepares the bonus and sets the initial state.
	/// </summary>
	void Awake ()
	{
		// Fetched in Awake because Start assigns m_Score and m_Rounds, whose setters write to
		// these texts.
		m_ScoreText = m_ScoreTextObject.GetComponent<ITextComponent>();
		m_RoundsText = m_RoundsTextObject.GetComponent<ITextComponent>();

		m_BackScreen = GetComponent<Screen>();

		tk2dUIItem uiEventReceiver = m_UIObject.GetComponent<tk2dUIItem>();
		uiEventReceiver.OnDown += onUserClick;
	}
	
	
	/// <summary>
	/// Creates the ball and the peg walls. Initializes score and rounds. Prepares the round state.
	/// </summary>
	void Start ()
	{
		m_BonusStage = MegaBallStage.USER_INPUT;
		
		buildPegs ();
		randomizeChests ();
		
		m_Ball = Instantiate (m_BallObject);
		m_Ball.SetActive (false);
		m_Ball.transform.position = m_BallSpawnAnchorObject.transform.position;


		// worldPositionStays keeps the ball on the anchor's world position after reparenting.
		m_Ball.transform.SetParent(transform, true);

		m_Score = 0;
		m_Rounds = (int)m_StartingRounds;
		startRound ();

	}
	
	
	/// <summary>
	/// Updates the rotation of the canon to have a fluid sweeping motion and destroys the ball if it leaves the peg field.
	/// </summary>
	void Update ()
	{
	// A triangle wave. With speed 250 and range 160, the angle runs 80 → -80 → 80 degrees, one
	// full sweep every 320/250 = 1.28 s.
	if (m_BonusStage == MegaBallStage.USER_INPUT){
		
			//Time vector X from 0 to 360, Range G1 from -G/2 to G/2
			m_CanonRotationVector.z = (Math.Abs ((Time.time * m_CanonRotationSpeed) % (m_CanonRotationRange * 2) - m_CanonRotationRange) - m_CanonRotationRange * 0.5f);
			
			m_CanonObject.transform.eulerAngles = m_CanonRotationVector;
		}
		
		
		// A ball falling below y = 0 ends the round with no chest reward. Its round was already
		// spent on the shot.
		if (m_BonusStage == MegaBallStage.BALL_DROP && m_Ball.transform.position.y < 0){
			m_Ball.SetActive (false);

			startRound ();
		}
	}
	
	
	/// <summary>
	/// When the user clicks, a ball is made active and thrown, and the round state is changed.
	/// </summary>
	public void onUserClick ()
	{
		if (m_BonusStage == MegaBallStage.USER_INPUT) {
			// The shot spends a round; chests can add rounds back.
			m_Rounds--;
			m_Ball.SetActive (true);
			
			Vector3 direction = m_BallSpawnAnchorObject.transform.position - m_CanonObject.transform.position;
			m_Ball.transform.position = m_BallSpawnAnchorObject.transform.position;
			// Fires along the cannon-to-anchor direction, so the ball follows the cannon's current
			// angle.
			m_Ball.GetComponent<Rigidbody2D>().velocity = new Vector2 (direction.x * 10, direction.y * 10);
			
			m_BonusStage = MegaBallStage.BALL_DROP;
			
			SoundManager.sharedManager().playEffectFromClip (m_CanonShot);
		}
	}
	
	
	/// <summary>
	/// When a peg is hit, the peg disappears (is made inactive) and will increase the pitch of the peg sound.
	/// </summary>
	/// <param name="peg">Peg.</param>
	public void onPegCollosion (MegaBallPeg peg)
	{		
		// Pitch rises 5% per peg hit this round: 1.0, 1.05, 1.10 and so on.
		SoundManager.sharedManager().playEffectFromClip (m_PegHit, 1.0f + 0.05f * m_CurrentRoundHitPegs);
		
		peg.gameObject.SetActive (false);
		m_CurrentRoundHitPegs++;
	}
	
	/// <summary>
	/// When the ball hits a chest, the score is finalized and rounds incremented. The ball and all pegs are hidden.
	/// </summary>
	/// <param name="chest">Chest.</param>
	public void onChestEnter (MegaBallChest chest)
	{
		SoundManager.sharedManager().playEffectFromClip (m_ChestHit);
		
		m_Score += chest.m_ScoreValue;
		m_Rounds += chest.m_RoundsValue;
		
		chest.playWin ();
	
		// startRound leaves the stage at USER_INPUT or NONE, so Update's fall-out check cannot
		// also end this round.
		startRound ();
	}


	#region Overridden method
	public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
	{
		// Only the callback is kept. scoreAmount is not used; the score comes from the chests.
		m_OnBonusEnd = onBonusEnd;
	}

	public override BonusType getBonusType()
	{
		return BonusType.SKILL;
	}
	#endregion

	/// <summary>
	/// Hides the ball and resets the number of hit pegs. If there are no rounds left, then finish the bonus and provide the won points. 
	/// If there are, all the pegs are shown and the round state is set.
	/// </summary>
	private void startRound()
	{
		m_Ball.SetActive (false);
		
		if (m_Rounds == 0)
		{
			finishBonus();
			
			return;
		}
		
		m_CurrentRoundHitPegs = 0;
		
		// Pegs hit in the last round are shown again.
		foreach (GameObject pegObject in m_Pegs)
		{
			pegObject.SetActive (true);
		}
		
		m_BonusStage = MegaBallStage.USER_INPUT;
	}
	
	
	/// <summary>
	/// Generates the pegs in a staggered grid and stores them in a list	
	/// </summary>
	private void buildPegs()
	{
		float pegSize = 1024;
		int lines = 13;
		int linePegNumber = 8;
		
		// 8 rows of 13 pegs, 104 in total. The spacing is 1024 / 14 ≈ 73.1. Odd rows shift by half
		// a spacing to stagger the grid, and rows sit 36.6 apart.
		m_Pegs = new List<GameObject>(lines * linePegNumber);
		float spaceAroundPeg = pegSize / (lines + 1);
		
		for (int linei=0; linei<linePegNumber; linei++)
		{
			for (int pegi=0; pegi<lines; pegi++)
			{
				GameObject peg = Instantiate(m_PegObject, new Vector3(- pegSize * 0.5f + spaceAroundPeg * pegi + linei%2 * spaceAroundPeg * 0.5f + spaceAroundPeg * 0.75f, spaceAroundPeg * 0.5f * linei, -1), new Quaternion());
				peg.GetComponent<MegaBallPeg>().m_Bonus = this;

				peg.transform.SetParent(m_PegsContainerObject.transform, false);
				
				m_Pegs.Add (peg);
			}
		}
	}
	
	
	/// <summary>
	/// Randomizes the chests at the bottom of the pegs wall
	/// </summary>
	private void randomizeChests()
	{
		MegaBallChest[] chests = GetComponentsInChildren<MegaBallChest>();
		List<MegaBallChest> chestList = new List<MegaBallChest> (chests);
		// Positions are pushed in a random chest order and popped back in the original order,
		// which gives a random permutation of the existing positions.
		Stack<Vector3> positions = new Stack<Vector3> (chestList.Count);
		
		while (chestList.Count > 0)
		{
			int chosen = UnityEngine.Random.Range(0, chestList.Count);
			
			MegaBallChest currentChest = chestList[chosen];
			
			chestList.RemoveAt(chosen);
			
			positions.Push(currentChest.transform.localPosition);
		}
		
		
		foreach (MegaBallChest chest in chests)
		{
			chest.transform.localPosition = positions.Pop();
		}
	}


	/// <summary>
	/// Finishes the bonus with a timer to destroy the bonus and execute the post-process
	/// </summary>
	private void finishBonus()
	{
		// NONE stops the cannon sweep, clicks and the fall-out check.
		m_BonusStage = MegaBallStage.NONE;
		
		StartCoroutine (finishRoutine());
	}
	
	
	/// <summary>
	/// Coroutine that waits for the completion of the final animation, executes the post-run callback, and closes the game screen
	/// </summary>
	private IEnumerator finishRoutine ()
	{
		yield return new WaitForSeconds (2);
		
		// StartBonus must have run before this point, or the callback is null.
		m_OnBonusEnd( m_Score );

		m_BackScreen.Close( () => {} );
	}
}
}
