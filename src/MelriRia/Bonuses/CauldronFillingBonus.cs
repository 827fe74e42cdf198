/*
 * Runs a catching bonus: StartBonus precomputes a list of prize values, and the go button hides
 * the instructions and starts dropping ingredients from four spawn points at random intervals.
 * Each ingredient reaching the cauldron trigger consumes the next prize, adds it to the score
 * shown each frame, spawns a floating points label and advances the cauldron's fill sprite.
 * Consuming the last prize stops spawning, clears leftover ingredients, freezes dragging, centres
 * the cauldron, then closes the screen and reports the amount given to StartBonus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
public class CauldronFillingBonus : AbstractBonus {

	public Action<int> onBonusEnd;

	public int maxIngredientsToCollect;
	public TMPro.TextMeshPro scoreTextObject;
	public tk2dUIItem goButton;

	public GameObject instructionScreen;

	public GameObject ingredientPrefab;
	public GameObject cauldron;

	public GameObject leftMostPos;
	public GameObject leftPos;

	public GameObject rightPos;
	public GameObject rightMostPos;

	public GameObject pointsPrefab;
	public GameObject cauldraonSwitchingLayer;
	public GameObject cauldronGlow;

	public float scoreYOffset;

	public AudioClip backGroundMusic;
	public AudioClip winBonusSound;
	public AudioClip catchIngredientSound;
	public List<AudioClip> hitSounds;

	AudioSource sidesHittingSoundSource;

	int scoreNumber = 0;

	Screen screen;

	int scoreAmountInBonus;

	List<BonusResultEntry> results;

	int currentResult = 0;

	void Awake()
	{
		goButton.OnClick += startGame;
		// Created in Awake so generateItem can add to it as soon as spawning starts.
		ingredientsList = new List<GameObject> ();
	}

	// Use this for initialization
	void Start () 
	{
		screen = GetComponent<Screen> ();
	}

	bool running = false;
	// Update is called once per frame
	void Update () 
	{
		scoreTextObject.text = scoreNumber.ToString ();
	}

	public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
	{
		SoundManager.sharedManager ().crossInBackgroundMusic (backGroundMusic);
		scoreAmountInBonus = scoreAmount;
		Debug.Log ("bonusAmount" + scoreAmountInBonus);
		this.onBonusEnd = onBonusEnd;
	
		// initialize result

		var generator = BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength) as LimitedLengthBonusResultsGenerator;
		// These settings and maxIngredientsToCollect shape the result list; results.Count is the
		// number of catches the game lasts.
		generator.isMinLengthStripRequest = true;
		generator.MinimumLengthStrip = 14; // set minimum strip length

		results = generator.GenerateBonusResults(scoreAmount, maxIngredientsToCollect,LOWEST_BONUS_DENOMINATOR);
	}

	void update()
	{
		scoreTextObject.text = scoreNumber.ToString ();
	}

	void startGame()
	{
		//start generating ingredients
		instructionScreen.SetActive(false);
		running = true;
		startIngredientsGeneration();
	}

	void startIngredientsGeneration()
	{
		StartCoroutine(ingredientsGenerationRoutine());
	}

	IEnumerator ingredientsGenerationRoutine()
	{
		while(running)
		{
			generateItem();
			// Float Range can return either end, so gaps fall between 0.3 and 1.7 seconds.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f,1.7f));
		}
	}

	public void CollisionDetected()
	{
		// Fill thresholds, e.g. with 16 results: catch 16 shows full, catches 8 to 15 the second
		// state, 4 to 7 the first, and earlier catches leave the sprite unchanged.
		if (currentResult + 1 == results.Count) 
		{
			bool isValid = cauldraonSwitchingLayer.GetComponent<tk2dSprite> ().SetSprite ("cauldron_full_l_s");
		}
		else if(currentResult + 1 >= results.Count / 2)
		{
			bool isValid = cauldraonSwitchingLayer.GetComponent<tk2dSprite> ().SetSprite ("cauldron_second_state_l_s");
		}
		else if(currentResult + 1 >= results.Count / 4)
		{
			cauldraonSwitchingLayer.GetComponent<tk2dSprite> ().SetSprite ("cauldron_first_state_l_s");
		}

		AudioSource a = SoundManager.sharedManager().playEffectFromClip(catchIngredientSound);
		int score = (int)results [currentResult].EntryValue;
		showPointsAnimation (score);
		scoreNumber += score;
		// On the last catch the index is left in place and endGame runs.
		if (currentResult + 1 == results.Count)
		{
			endGame ();
		} 
		else
		{
			currentResult++;
		}
	}

	public void endGame()
	{
		running = false;
		destroyAllExistingItems ();

		// Both drag scripts are switched off so the tween below is not fought by touch input or by
		// DragLimit's per-frame clamping.
		cauldron.GetComponent<Dragging>().enabled = false;

		cauldron.GetComponent<DragLimit>().enabled = false;

		GoTweenFlow goFlow = new GoTweenFlow();

		// Targets local (0,0) while using the cauldron's world z as its local z.
		GoTween t1 = cauldron.transform.localPositionTo(1.5f, new Vector3(0, 0, cauldron.transform.position.z));

		goFlow.insert(0,t1);

		GoTweenChain tweenChain= new GoTweenChain();
				tweenChain.append(goFlow);
				goFlow.setOnBeginHandler(delegate(AbstractGoTween tween) {
						cauldronGlow.GetComponent<ParticleSystem>().Play();	
				});
				goFlow.setOnCompleteHandler(delegate(AbstractGoTween tween) {
						SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
						AudioSource a = SoundManager.sharedManager().playEffectFromClip(winBonusSound);
				});

				// Two seconds after the move and win sound, the chain tears itself down, closes
				// the screen and reports scoreAmountInBonus, the full awarded amount rather than
				// scoreNumber.
				tweenChain.appendDelay(2);

				tweenChain.setOnCompleteHandler(delegate(AbstractGoTween tween)
				{
						tweenChain.destroy();
						screen.Close();
						onBonusEnd(scoreAmountInBonus);
				});
	
		tweenChain.play();
	}

	void generateItem()
	{
		GameObject itemToUse = Instantiate(ingredientPrefab, Vector3.one, Quaternion.identity);

		// Integer Range excludes the max, giving 1 to 4, one case per spawn point and sprite.
		int randomPos = UnityEngine.Random.Range (1, 5);
		switch(randomPos)
		{
		case 1:
			// Each spawn sits 1.3 units lower on z than its marker.
			itemToUse.transform.position = new Vector3(leftMostPos.transform.position.x,leftMostPos.transform.position.y, leftMostPos.transform.position.z - 1.3f);
			itemToUse.GetComponent<tk2dSprite>().SetSprite("falling_object_02_L_S");
			break;
		case 2:
			itemToUse.transform.position = new Vector3(leftPos.transform.position.x,leftPos.transform.position.y, leftPos.transform.position.z - 1.3f);
			itemToUse.GetComponent<tk2dSprite>().SetSprite("falling_object_03_L_S");
			break;
		case 3:
			itemToUse.transform.position = new Vector3(rightPos.transform.position.x,rightPos.transform.position.y, rightPos.transform.position.z - 1.3f);
			itemToUse.GetComponent<tk2dSprite>().SetSprite("falling_object_04_L_S");
			break;
		case 4:
			itemToUse.transform.position = new Vector3(rightMostPos.transform.position.x,rightMostPos.transform.position.y, rightMostPos.transform.position.z - 1.3f);
			itemToUse.GetComponent<tk2dSprite>().SetSprite("falling_object_05_L_S");
			break;
		default:
				itemToUse.transform.position = new Vector3(rightMostPos.transform.position.x,rightMostPos.transform.position.y, rightMostPos.transform.position.z - 1.3f);
				itemToUse.GetComponent<tk2dSprite>().SetSprite("falling_object_05_L_S");
			break;
		}

		ingredientsList.Add (itemToUse);
	}
			
	List<GameObject> ingredientsList;

	void destroyAllExistingItems()
	{
		// Ingredients already destroyed by the collision scripts compare equal to null in Unity
		// and are skipped.
		foreach(GameObject item in ingredientsList)
		{
			if (item != null) 
			{
				Destroy (item);	
			}
		}	
	}


	public void showPointsAnimation(int value)
	{
		Vector3 tempPos = new Vector3 (cauldron.transform.position.x, cauldron.transform.position.y + scoreYOffset, cauldron.transform.position.z);
		GameObject pointsParticule = Instantiate (pointsPrefab, tempPos, Quaternion.identity);
		pointsParticule.GetComponent<CauldronFillingPointsScript>().m_Points.text = "value_g" + value;
	}



	public void reactToSideHit()
	{
		// Indices 0 to 2, so hitSounds needs at least three clips.
		int randomInt = UnityEngine.Random.Range (0, 3);

		SoundManager.sharedManager ().playEffectFromClip (hitSounds [randomInt]);
	}
}
}
