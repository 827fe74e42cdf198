/*
 * Runs a timed bonus round in which clicks fire two laser cannons at spawned gems, and each caught
 * gem adds to the score. StartBonus stores the entry score and the end callback. The go button
 * hides the start layer and starts the one-second Timer, the wheels, gem spawning and music. It
 * also sets startBonus, which Update turns into gameCanContinue. Caught gems arrive through the
 * static instance in AddPower, which updates the score, freezes the countdown or strengthens both
 * beams. When time runs out, EndRoutine waits for both beams, destroys the listed gems and closes
 * the screen, passing totalScore to the callback.
 */
using MelriRia.Bonuses;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia.Bonuses
{
	[RequireComponent(typeof(Screen))]
	public class spaceGemController : AbstractBonus {

		/// <summary>
		/// Assigned in Awake; LaserBeam reaches AddPower through it, so the most recently awakened
		/// controller receives the gems.
		/// </summary>
		public static spaceGemController instance;

		private int			totalScore					= 0 ;
		public GameObject 	winText;
		public GameObject 	timeText;
		/// <summary>
		/// Seconds left in the round; Timer lowers it by one each tick unless a freeze is active.
		/// </summary>
		public float		time;
		/// <summary>
		/// Remaining frozen ticks; while this is above zero a tick uses one of these instead of
		/// lowering time.
		/// </summary>
		public float		timeFreeze;
		public tk2dUIItem	goButton;
		public string		enabledButtonName;
		public string		pressedButtonName;
		public GameObject	startLayer;
		public GameObject	scoreTextObject;

		public GameObject	spaceShip;
		public GameObject	spinningWheels;

		public GameObject	laser1;
		public GameObject	laser2;

		public GameObject	FlyingSpaceship;

		public	AudioClip			backgroundMusic;
		public	AudioClip			timeFrozen;
		public	AudioClip			potionSound;
		public	AudioClip			asteroidSound;
		public	AudioClip			gemBigSound;
		public	AudioClip			gemMediumSound;
		public	AudioClip			gemSmallSound;
		public 	AudioClip			beamShoot;

		public List<GameObject> 	gemsList;

		private Screen				screen;
		private int					_scorePrev;
		private Action<int>			onBonusEnd;
		private bool				gameCanContinue;
		private bool				startBonus;
		private bool				spaceShipCalled;
		/// <summary>
		/// Freeze length applied when a time-freeze gem is caught.
		/// </summary>
		private	const float 		newTimeFrozen = 5f;

		void Awake () {
			screen = GetComponent<Screen>();
			instance = this;
			winText.GetComponent<TextMeshPro>().text= totalScore.ToString();
			timeText.GetComponent<TextMeshPro>().text= formatTime(time);

			goButton.OnClick += onButtonClick;
			goButton.OnUp += onButtonUp;
			goButton.OnDown += onButtonDown;
		}

		void Update(){
			if( gameCanContinue ){
				// The first cannon fires if it is free, otherwise the second; if both beams are
				// busy the click does nothing.
				if(Input.GetMouseButtonDown(0)){
					LaserCannon laserCannon1 = laser1.GetComponent<LaserCannon>();
					LaserCannon laserCannon2 = laser2.GetComponent<LaserCannon>();
					if(laserCannon1.CanShoot()){
						laserCannon1.PointAndshoot(Input.mousePosition);
						SoundManager.sharedManager().playEffect(beamShoot);
					}
					else if(laserCannon2.CanShoot()){
						laserCannon2.PointAndshoot(Input.mousePosition);
						SoundManager.sharedManager().playEffect(beamShoot);
					}
				}
			}

			// Because this runs after the firing check, no shot can happen in the frame in which
			// startBonus is first seen.
			if (startBonus && !gameCanContinue) {
				gameCanContinue=true;
			}
		}

		public override void StartBonus(int scoreAmount, Action<int> onBonusEnd){
			this._scorePrev = scoreAmount;
			// Handlers are added with +=, so repeated calls stack and every handler runs at the
			// end.
			this.onBonusEnd += onBonusEnd;
		}

		public void onButtonClick(){
			startLayer.SetActive(false);
			StartCoroutine(Timer());
			SpinWheels wheelsScript = spinningWheels.GetComponent<SpinWheels>();
			wheelsScript.StartSpinWheels();
			GemSpawner.instance.BeginSpawn();


			SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
			SoundManager.sharedManager().playEffect(backgroundMusic);

			startBonus = true;
		}

		public void onButtonDown(){
			bool success = goButton.GetComponent<tk2dSprite>().SetSprite(pressedButtonName);
		}
		
		public void onButtonUp(){
			bool success = goButton.GetComponent<tk2dSprite>().SetSprite(enabledButtonName);
		}

		/// <summary>
		/// Example: with time 3 and no freeze, the ticks show 2, 1, 0. At 0, End starts and the
		/// loop exits after the last display. With timeFreeze 5, five ticks leave time unchanged.
		/// </summary>
		IEnumerator Timer(){
			while (time > 0){
				if(timeFreeze == 0){
					time --;
				}else{
					timeFreeze--;
				}
				// Each tick gives the spaceship another chance to appear.
				ShowSpaceShip();
				if(time <= 0){    
					gameCanContinue = false;
					startBonus = false;
					End();
				}
                timeText.GetComponent<TMPro.TextMeshPro>().text= formatTime(time);
                yield return new WaitForSeconds(1);
			}
		}

		void End(){
			StartCoroutine( EndRoutine() );
		}
		IEnumerator EndRoutine()
		{
			LaserCannon laserCannon1 = laser1.GetComponent<LaserCannon>();
			LaserCannon laserCannon2 = laser2.GetComponent<LaserCannon>();
			yield return new WaitForSeconds(2);
			// Waits until both beams are idle, so a gem still being carried adds its score before
			// totalScore is read.
			while(!laserCannon1.CanShoot() || !laserCannon2.CanShoot()) 
			{
				yield return new WaitForEndOfFrame();
			}

			foreach(GameObject gemObject in gemsList){
				// Entries may already be destroyed gems, which compare equal to null in Unity.
				if(gemObject != null){
					Go.killAllTweensWithTarget(gemObject);
					Destroy(gemObject);
				}
			}

			yield return new WaitForSeconds(3);
			
			_scorePrev = totalScore;
			SoundManager.sharedManager().crossInSpinSound();
			screen.Close(()=>onBonusEnd(_scorePrev));
		}
		
		private void ShowSpaceShip(){
			// Range with int bounds excludes 10, so the chance is 1 in 10 per tick;
			// spaceShipCalled limits it to once per round.
			bool isRandomTrue = UnityEngine.Random.Range(0, 10) == 0;
			if(!isRandomTrue || spaceShipCalled || time<0 ){
				return;
			}
			spaceShipCalled = true;
			FlyingSpaceship.SetActive(true);
		}
		
		private string formatTime(float time){
			// Picks one of two prefixes depending on whether under 10 seconds remain, then appends
			// the whole seconds, truncated.
			return time < 10 ? A.j.wg(25169) + ((int)time).ToString() : A.j.wg(25162) + ((int)time).ToString();
		}
		
		public void AddPower(GemInfo gem) {		
			totalScore+=gem.Score;
			winText.GetComponent<TextMeshPro>().text= totalScore.ToString();
			
			if(gem.Type == GEM_TYPE.TIME_FREEZE){
				// timeFreeze is reset to 5 rather than increased, so freezes caught back to back
				// do not add up.
				if(time > 0)
					timeFreeze = newTimeFrozen;
			}
			
			PlayCollectSound(gem);

			if(gem.Type == GEM_TYPE.STRENGTH_POTION){
				// Each potion doubles pullSpeed and halves it 5 s later. Overlapping potions
				// stack, for example ×4 and then back in two steps.
				AddStrength();
				StartCoroutine(ReturnNormalDragPower());
			}
			
			if(gem.Score > 0){
				StartDropScore(gem.Score,spaceShip.transform.position);
			}
			
		}

		private void AddStrength(){
			laser1.GetComponent<LaserCannon>().AddStrength();
			laser2.GetComponent<LaserCannon>().AddStrength();
		}
		
		private void removeStrength(){
			laser1.GetComponent<LaserCannon>().RemoveStrength();
			laser2.GetComponent<LaserCannon>().RemoveStrength();
		}
		
		IEnumerator ReturnNormalDragPower()
		{
			yield return new WaitForSeconds(5);
			removeStrength();
		}
		 
		private void StartDropScore(float scoreAmount, Vector3 position){
			GameObject scoreInstance = Instantiate(scoreTextObject);
			scoreInstance.transform.parent = transform;
			scoreInstance.transform.localPosition = new Vector3(position.x, position.y,-5);

			TextMeshPro scoreText = scoreInstance.GetComponent<TextMeshPro>();
			scoreText.text = "+" + scoreAmount.ToString();
			scoreInstance.SetActive(true);
			// Drifts 430 units down over 2.2 s while fading over 2 s; the object is destroyed when
			// the move ends.
			GoTween moveTween = scoreInstance.transform.localPositionTo(2.2f,new Vector3(scoreInstance.transform.position.x,scoreInstance.transform.position.y - 430,-5));
			GoTween alphaTween = scoreText.Fade(2f,0);
			Go.addTween(alphaTween);
			moveTween.setOnCompleteHandler((tween) => {
				Destroy(scoreInstance);
			});
			Go.addTween(moveTween);
		}

		void OnDestroy () {
            Go.killAllTweensWithTarget(this);
		}
		
		private void PlayCollectSound(GemInfo gem){
			switch (gem.Type) {
			case GEM_TYPE.TIME_FREEZE: 		SoundManager.sharedManager().playEffect(timeFrozen);break;
			case GEM_TYPE.SMALL_ASTEROID:// or big asteroid
			case GEM_TYPE.BIG_ASTEROID:     SoundManager.sharedManager().playEffect(asteroidSound);break;
			case GEM_TYPE.BIG_GEM:
			case GEM_TYPE.FLYING_SAUCER:	SoundManager.sharedManager().playEffect(gemBigSound);break;
			case GEM_TYPE.MEDIUM_GEM: 		SoundManager.sharedManager().playEffect(gemMediumSound);break;
			case GEM_TYPE.SMALL_GEM: 		SoundManager.sharedManager().playEffect(gemSmallSound);break;
			case GEM_TYPE.STRENGTH_POTION: 	SoundManager.sharedManager().playEffect(potionSound);break;
			}
		}
		
	}
}
