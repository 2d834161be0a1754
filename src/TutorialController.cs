/*
 * Runs a step-by-step control tutorial for the acceleration and steering modes saved in
 * PlayerPrefs. StartTutorial asks ShowTutorial whether that pair of modes still needs teaching,
 * then turns off every control collider, blocks turning and sets showHint. Each frame Update picks
 * a Show step from hintIndex and the two modes; that step highlights one control and switches to
 * wait. The matching Wait step then polls that control and, once it is used, advances hintIndex
 * and returns to showHint. The last step calls EndTutorial, which restores the UI, starts the game
 * and saves a flag so this pair of modes is not taught again.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour {

	/// <summary>
	/// none means no step is pending, showHint makes Update start the step for hintIndex, and wait
	/// makes Update poll for the player's input on the current step.
	/// </summary>
	public enum TutorialMode
	{
		none,
		showHint,
		wait
	}

	/// <summary>
	/// Static, so it is shared by every instance; when it is true, OnDestroy closes the tutorial as
	/// finished.
	/// </summary>
	public static bool tutorialOn = false;


	//UI для туториала
	public GameObject throttleButton;
	public GameObject brakeButton;

	public GameObject leftArrowButton;
	public GameObject rightArrowButton;

	public GameObject bigButtonBrakeLeft;
	public GameObject bigButtonBrakeRight;

	public GameObject finger;
	public GameObject tiltHint;
	public GameObject hint;
	public GameObject secondHint;
	public GameObject tutorialInformation;
	public GameObject tutorialInfoBottomText;

	public TextMesh tutorialText;
	public TextMesh secondTutorialText;
	public TextMesh tutorialInfoTopText;
	/// <summary>
	/// Changed by Update, by the Show and Wait steps and by EndTutorial; it decides which branch
	/// Update runs each frame.
	/// </summary>
	private TutorialMode tutorialMode = TutorialMode.none;

	/// <summary>
	/// The meaning depends on accelerationMode. With manual acceleration the steps are 0 throttle,
	/// 1 brake, 2 steering, 3 right arrow. With auto acceleration the throttle step is skipped: 0
	/// brake, 1 steering, 2 right arrow.
	/// </summary>
	private int hintIndex = 0;

	/// <summary>
	/// Saved by StartTutorial, which turns autoAcceleration off for the lesson, so that EndTutorial
	/// can restore the player's setting.
	/// </summary>
	private bool wasAutoAccelerating = true;
	/// <summary>
	/// Cached copies of the PlayerPrefs values read in StartTutorial; Update's comments treat
	/// acceleration 1 as manual and steering 0, 1 and 2 as tilt, buttons and swipe.
	/// </summary>
	private int accelerationMode = 0;
	private int steeringMode = 0;

	public static bool steeringChosen = false; // если true, можно начинать обучение

	void Awake () 
	{
		// Reset on each Awake, so Update stays idle until ShowTutorial or the controls selection
		// sets it again.
		steeringChosen = false;
	}





	/// <summary>
	/// Closes the tutorial with finished set to true, so this path also starts the game and saves
	/// the completion flag.
	/// </summary>
	void OnDestroy()
	{
		if (tutorialOn)
		{
			EndTutorial (true);
		}
	}




	/// <summary>
	/// Returns true only when the saved pair of modes has no completion flag; for example,
	/// acceleration 1 with steering 2 and no tutorialNormalSwipe key returns true. Pairs outside
	/// 0–1 and 0–2 match no check and return false. When it returns false it also marks the game
	/// ready and unblocks turning, so the race can run without the tutorial.
	/// </summary>
	public static bool ShowTutorial() // если мы уже пройдем обучение, он пропустит
	{
		// если первый раз в жизни играем, то пусть выбор делает сначала
		if (Global.RacesPlayed == 1 && !steeringChosen) { // steeringChosen - если мы уже ранее выбрали - выше при рестарте можно выбрать снова
			// Leaving it false keeps Update idle while the controls selection panel is open.
			steeringChosen = false;

			GameInterface.instance.paneControllsSelect.SetActive (true);
		} else {
			steeringChosen = true;
		}


		//проверяем, играл ли пользователь до этого и какой способ управления был выбран
		int accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
		int steeringMode = PlayerPrefs.GetInt("steering", 0);
		if (accelerationMode == 0 && steeringMode == 0 && PlayerPrefs.GetInt("tutorialAutoTilt", 0) == 0)
			return true;
		if (accelerationMode == 0 && steeringMode == 1 && PlayerPrefs.GetInt("tutorialAutoButtons", 0) == 0)
			return true;
		if (accelerationMode == 0 && steeringMode == 2 && PlayerPrefs.GetInt("tutorialAutoSwipe", 0) == 0)
			return true;
		if (accelerationMode == 1 && steeringMode == 0 && PlayerPrefs.GetInt("tutorialNormalTilt", 0) == 0)
			return true;
		if (accelerationMode == 1 && steeringMode == 1 && PlayerPrefs.GetInt("tutorialNormalButtons", 0) == 0)
			return true;
		if (accelerationMode == 1 && steeringMode == 2 && PlayerPrefs.GetInt("tutorialNormalSwipe", 0) == 0)
			return true;
		GameController.instance.gameReady = true;
		GameController.instance.blockTurning = false;
		return false;
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Does nothing when ShowTutorial returns false; otherwise it resets the step to 0 and puts the
	/// controller into showHint for the next Update.
	/// </summary>
	public void StartTutorial()
	{
		//проверяем, нужно ли нам обучение
		if (!ShowTutorial())
			return;
		//тут отключаем пропадание ui
		GameInterface.instance.pauseButton.SetActive(false);

		//отключаем таймер на старте
		GameController.instance.gameReady = false;

		hintIndex = 0;
		// wasAutoAccelerating is taken from the saved mode before autoAcceleration is forced off.
		accelerationMode = PlayerPrefs.GetInt("acceleration", 0);
		wasAutoAccelerating = (accelerationMode == 0);
		GameController.instance.playerObj.autoAcceleration = false;
		steeringMode = PlayerPrefs.GetInt("steering", 0);


		// Makes the tutorial controls fully opaque; EndTutorial dims them to 0.5.
		SetAlpha(1f);

		// All control colliders are switched off so the player cannot touch them; each Show step
		// enables only the control it teaches.
		EnableButtons(false);
		GameController.instance.playerObj.turnValue = 0f;
		// Turning stays blocked until Update reaches the steering step.
		GameController.instance.blockTurning = true;
		GameController.instance.tutorial = true;
		tutorialMode = TutorialMode.showHint;
	}
	
	/// <summary>
	/// Polls once per frame until the interface reports that it is ready, then begins showing
	/// hints.
	/// </summary>
	IEnumerator WaitForInterface()
	{
		while (!GameInterface.instance.isInterfaceReady)
			yield return null;
		GameController.instance.tutorial = true;
		tutorialMode = TutorialMode.showHint;
	}

	/// <summary>
	/// Toggles the colliders of five interface buttons and the swipe controller. When enabling, it
	/// also stops any Pulsing left on the tutorial's button objects. It returns early if there is
	/// no GameInterface instance.
	/// </summary>
	public void EnableButtons(bool value)
	{
		if (GameInterface.instance == null)
			return;

		GameInterface.instance.throttleButton.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.brakeButton.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.leftArrow.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.rightArrow.GetComponent<BoxCollider>().enabled = value;
		GameInterface.instance.swipe.GetComponent<SwipeController>().enable = value;


		if (value)
		{
			if (throttleButton.GetComponent<Pulsing>() != null)
				throttleButton.GetComponent<Pulsing>().enabled = false;

			if (brakeButton.GetComponent<Pulsing>() != null)
				brakeButton.GetComponent<Pulsing>().enabled = false;

			if (bigButtonBrakeRight.GetComponent<Pulsing>() != null)
				bigButtonBrakeRight.GetComponent<Pulsing>().enabled = false;

			if (leftArrowButton.GetComponent<Pulsing>() != null)
				leftArrowButton.GetComponent<Pulsing>().enabled = false;

			if (rightArrowButton.GetComponent<Pulsing>() != null)
				rightArrowButton.GetComponent<Pulsing>().enabled = false;
		}
	}

	/// <summary>
	/// Sets only the alpha channel and keeps each RGB value. The throttle and brake buttons are
	/// sprites, while the arrows are changed through their material colour.
	/// </summary>
	void SetAlpha(float alpha)
	{
		Color tempColor = throttleButton.GetComponent<SpriteRenderer>().color;
		tempColor.a = alpha;
		throttleButton.GetComponent<SpriteRenderer>().color = tempColor;
		
		tempColor = brakeButton.GetComponent<SpriteRenderer>().color;
		tempColor.a = alpha;
		brakeButton.GetComponent<SpriteRenderer>().color = tempColor;

		tempColor = leftArrowButton.GetComponent<Renderer>().material.color;
		tempColor.a = alpha;
		leftArrowButton.GetComponent<Renderer>().material.color = tempColor;

		tempColor = rightArrowButton.GetComponent<Renderer>().material.color;
		tempColor.a = alpha;
		rightArrowButton.GetComponent<Renderer>().material.color = tempColor;
	}














	/// <summary>
	/// With finished false it only hides the overlays and re-enables the controls, leaving the game
	/// unstarted and no flag saved. With true it also starts the game, saves the flag, restores
	/// auto acceleration, resets the start position and unblocks turning.
	/// </summary>
	public void EndTutorial(bool finished = true)
	{
		GameInterface.instance.pauseButton.SetActive(true);

		hint.SetActive (false);
		secondHint.SetActive (false);
		tiltHint.SetActive (false);
		secondHint.SetActive (false);

		bigButtonBrakeLeft.SetActive (false);
		bigButtonBrakeRight.SetActive (false);

		finger.SetActive (false);
		
		tutorialInformation.SetActive(false);

		tutorialInfoBottomText.SetActive (false);
		
		tutorialMode = TutorialMode.none;
		
		EnableButtons(true);


		if (!finished) // чтобы не запускать сразу gamecontroller - по кнопке выбора Tutorial
			return;
		
		// Dims the tutorial controls back to half opacity.
		SetAlpha(0.5f);
		
		// After StartGame, a flag is saved under the same key that ShowTutorial checks for this
		// pair of modes, so later calls return false for it.
		if (GameController.instance != null)
		{
			GameController.instance.StartGame();
		}
		//чтобы туториал исчез, когда закончим обучение

		if (accelerationMode == 0 && steeringMode == 0)
			PlayerPrefs.SetInt("tutorialAutoTilt", 1);
		else if (accelerationMode == 0 && steeringMode == 1)
			PlayerPrefs.SetInt("tutorialAutoButtons", 1);
		else if (accelerationMode == 0 && steeringMode == 2)
			PlayerPrefs.SetInt("tutorialAutoSwipe", 1);
		else if (accelerationMode == 1 && steeringMode == 0)
			PlayerPrefs.SetInt("tutorialNormalTilt", 1);
		else if (accelerationMode == 1 && steeringMode == 1)
			PlayerPrefs.SetInt("tutorialNormalButtons", 1);
		else if (accelerationMode == 1 && steeringMode == 2)
			PlayerPrefs.SetInt("tutorialNormalSwipe", 1);

		GameController.instance.playerObj.autoAcceleration = wasAutoAccelerating;
		
		// Runs after StartGame and puts the player back at the start after any movement made while
		// practising.
		GameController.instance.SetStartPosition();
		GameController.instance.blockTurning = false;

	}
	
	
	
	void ShowAcceleration()
	{
		StartCoroutine("ShowingAcceleration");
	}
	/// <summary>
	/// Enables the throttle collider, makes the throttle pulse at 1.5 times its size and places the
	/// hint above it. The hint's y is the button's y plus half the renderer height plus 100; a
	/// button at y 200 with height 80 gives 340. Only when the coroutine finishes does the mode
	/// become wait, so Update stays in none until then.
	/// </summary>
	IEnumerator ShowingAcceleration()
	{
		yield return null; // чтобы значек в туториале пропал
		
		GameInterface.instance.throttleButton.GetComponent<BoxCollider>().enabled = true;
		
		Pulsing pulsing = throttleButton.GetComponent<Pulsing>();
		if (pulsing == null)
			pulsing = throttleButton.gameObject.AddComponent<Pulsing>();
		pulsing.enabled = true;
		
		pulsing.sizeMultiplier = 1.5f;
		
		Vector3 hintPos = throttleButton.transform.position;
		hintPos.y += throttleButton.GetComponent<Renderer>().bounds.size.y / 2f + 100f;
		hint.transform.position = hintPos;
		
		tutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_acc");
		
		tutorialMode = TutorialMode.wait;
	}
	
	/// <summary>
	/// On a press it advances the step. It also sets the scale back to Pulsing's minSize so the
	/// button does not stay stuck mid-pulse.
	/// </summary>
	void WaitAcceleration()
	{
		if (GameInterface.instance.throttleButton.isPressed)
		{
			hintIndex++;
			throttleButton.transform.localScale = throttleButton.GetComponent<Pulsing>().minSize;
			throttleButton.gameObject.GetComponent<Pulsing>().enabled = false;
			tutorialInformation.SetActive(false);
			tutorialMode = TutorialMode.showHint;
		}
	}
	
	
	
	void ShowBrake()
	{
		StartCoroutine("ShowingBrake");
	}
	/// <summary>
	/// Waits for the interface to be ready instead of a single frame, then shifts the hint 50 units
	/// right of the brake.
	/// </summary>
	IEnumerator ShowingBrake()
	{
		while (!GameInterface.instance.isInterfaceReady)
			yield return null;
		
		GameInterface.instance.brakeButton.GetComponent<BoxCollider>().enabled = true;
		
		Pulsing pulsing = brakeButton.GetComponent<Pulsing>();
		if (pulsing == null)
			pulsing = brakeButton.gameObject.AddComponent<Pulsing>();
		pulsing.enabled = true;
		
		pulsing.sizeMultiplier = 1.5f;
		
		Vector3 hintPos = brakeButton.transform.position;
		hintPos.x += 50f;
		hintPos.y += brakeButton.GetComponent<Renderer>().bounds.size.y / 2f + 100f;
		hint.transform.position = hintPos;
		
		tutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_slowDown");
		
		tutorialMode = TutorialMode.wait;
	}
	
	
	/// <summary>
	/// Advances to the steering step once the brake is pressed.
	/// </summary>
	void WaitBrake()
	{
		if (GameInterface.instance.brakeButton.isPressed)
		{
			hintIndex++;
			brakeButton.transform.localScale = brakeButton.GetComponent<Pulsing>().minSize;
			brakeButton.gameObject.GetComponent<Pulsing>().enabled = false;
			tutorialMode = TutorialMode.showHint;
		}
	}
	
	
	
	
	
	
	void ShowBigBrake()
	{
		StartCoroutine("ShowingBigBrake");
	}
	/// <summary>
	/// Always highlights the right big-brake button. The left one, with its own second hint, is
	/// shown only when steering is not swipe; Update reaches this step only with button steering.
	/// </summary>
	IEnumerator ShowingBigBrake()
	{		
		yield return null; // чтобы значек в туториале пропал
		
		GameInterface.instance.bigBrakeButton.GetComponent<BoxCollider>().enabled = true;
		
		bigButtonBrakeRight.SetActive(true);
		Pulsing pulsing = bigButtonBrakeRight.GetComponent<Pulsing>();
		if (pulsing == null)
			pulsing = bigButtonBrakeRight.AddComponent<Pulsing>();
		pulsing.enabled = true;
		
		pulsing.sizeMultiplier = 1.5f;
		
		Vector3 hintPos = bigButtonBrakeRight.transform.position;
		hintPos.y += bigButtonBrakeRight.GetComponent<Renderer>().bounds.size.y / 2f + 100f;
		hint.transform.position = hintPos;
		
		tutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_slowDown");
		
		if (steeringMode != 2)
		{
			secondHint.SetActive(true);
			bigButtonBrakeLeft.SetActive(true);
			pulsing = bigButtonBrakeLeft.GetComponent<Pulsing>();
			if (pulsing == null)
				pulsing = bigButtonBrakeLeft.AddComponent<Pulsing>();
			pulsing.enabled = true;
			
			pulsing.sizeMultiplier = 1.5f;
			
			Vector3 secondHintPos = bigButtonBrakeLeft.transform.position;
			secondHintPos.y += bigButtonBrakeLeft.GetComponent<Renderer>().bounds.size.y / 2f + 100f;
			secondHint.transform.position = secondHintPos;
			
			secondTutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_slowDown");
		}
		
		tutorialMode = TutorialMode.wait;
	}
	
	
	/// <summary>
	/// Hides both big-brake buttons and the second hint before moving on to steering.
	/// </summary>
	void WaitBigBrake()
	{
		if (GameInterface.instance.bigBrakeButton.isPressed)
		{
			hintIndex++;
			
			bigButtonBrakeLeft.SetActive(false);
			bigButtonBrakeRight.SetActive(false);
			tutorialInformation.SetActive(false);
			secondHint.SetActive(false);
			
			tutorialMode = TutorialMode.showHint;
		}
	}
	
	
	
	
	
	
	
	
	/// <summary>
	/// Runs without a coroutine, so wait is set in the same frame; the arrow hint is swapped for
	/// the tilt hint.
	/// </summary>
	void ShowTilt()
	{
		tutorialInformation.SetActive(false);
		hint.SetActive(false);
		tiltHint.SetActive(true);
		
		tutorialMode = TutorialMode.wait;
	}
	
	/// <summary>
	/// Ends the tutorial once the absolute turn value is above 0.25; a turnValue of -0.3 counts, so
	/// tilting either way works.
	/// </summary>
	void WaitTilt()
	{
		if (Mathf.Abs(GameController.instance.playerObj.turnValue) > 0.25f)
			EndTutorial();
	}
	
	
	
	
	
	
	void ShowSwipe()
	{
		StartCoroutine("ShowingSwipe");
	}
	
	/// <summary>
	/// Waits one frame, then enables swiping and puts the hint 150 units above the swipe area and
	/// the finger 124 below it. The finger keeps its own z.
	/// </summary>
	IEnumerator ShowingSwipe()
	{
		yield return null; 
		
		GameInterface.instance.swipe.GetComponent<SwipeController>().enable = true;
		
		tutorialInformation.SetActive(false);
		
		Vector3 hintPos = GameInterface.instance.swipe.transform.position;
		hintPos.y += 150f;
		hint.transform.position = hintPos;
		
		tutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_swipeCar");
		
		Vector3 fingerPos = GameInterface.instance.swipe.transform.position;
		fingerPos.y -= 124f;
		fingerPos.z = finger.transform.position.z;
		
		finger.transform.position = fingerPos;
		finger.SetActive(true);
		
		tutorialMode = TutorialMode.wait;
	}
	
	/// <summary>
	/// Uses a lower threshold than tilt: an absolute turn value above 0.15 ends the tutorial.
	/// </summary>
	void WaitSwipe()
	{
		if (Mathf.Abs(GameController.instance.playerObj.turnValue) > 0.15f)
			EndTutorial();
	}
	
	
	
	
	
	/// <summary>
	/// Enables only the left arrow's collider and makes it pulse at twice its size, with the hint
	/// shifted 50 units right.
	/// </summary>
	void ShowLeftButton()
	{
		GameInterface.instance.leftArrow.GetComponent<BoxCollider>().enabled = true;
		
		tutorialInformation.SetActive(false);
		
		Pulsing pulsing = leftArrowButton.GetComponent<Pulsing>();
		if (pulsing == null)
			pulsing = leftArrowButton.gameObject.AddComponent<Pulsing>();
		pulsing.enabled = true;
		
		pulsing.sizeMultiplier = 2f;
		
		Vector3 hintPos = leftArrowButton.transform.position;
		hintPos.y += leftArrowButton.GetComponent<Renderer>().bounds.size.y / 2f + 100f;
		hintPos.x += 50f;
		hint.transform.position = hintPos;
		
		tutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_turnLeft");
		
		tutorialMode = TutorialMode.wait;
	}
	
	/// <summary>
	/// Reads the TurnButton state instead of an isPressed flag on the interface.
	/// </summary>
	void WaitLeftButton()
	{
		if (GameInterface.instance.leftArrow.GetComponent<TurnButton>().buttonPressed)
		{
			hintIndex++;
			leftArrowButton.transform.localScale = leftArrowButton.GetComponent<Pulsing>().minSize;
			leftArrowButton.GetComponent<Pulsing>().enabled = false;
			
			tutorialMode = TutorialMode.showHint;
		}
	}
	
	
	/// <summary>
	/// Mirrors the left-arrow step, with the hint shifted 50 units left.
	/// </summary>
	void ShowRightButton()
	{
		GameInterface.instance.rightArrow.GetComponent<BoxCollider>().enabled = true;
		
		Pulsing pulsing = rightArrowButton.GetComponent<Pulsing>();
		if (pulsing == null)
			pulsing = rightArrowButton.gameObject.AddComponent<Pulsing>();
		pulsing.enabled = true;
		
		pulsing.sizeMultiplier = 2f;
		
		Vector3 hintPos = rightArrowButton.transform.position;
		hintPos.y += rightArrowButton.GetComponent<Renderer>().bounds.size.y / 2f + 100f;
		hintPos.x += -50f;
		hint.transform.position = hintPos;
		
		tutorialText.text = MIVEFEN.Localization.LocalizationManager.GetText("tutorial_turnRight");

	
		tutorialMode = TutorialMode.wait;
	}
	
	/// <summary>
	/// This is the final step, so on a press it ends the tutorial instead of advancing hintIndex.
	/// </summary>
	void WaitRightButton()
	{
		if (GameInterface.instance.rightArrow.GetComponent<TurnButton>().buttonPressed)
		{
			rightArrowButton.transform.localScale = rightArrowButton.GetComponent<Pulsing>().minSize;
			rightArrowButton.GetComponent<Pulsing>().enabled = false;
			
			EndTutorial ();
		}
	}

	/// <summary>
	/// A state machine driven by tutorialMode and hintIndex. While paused, or before a steering
	/// choice is made, nothing advances.
	/// </summary>
	void Update() {
		if(GameController.instance.isPaused) return;
		if (!steeringChosen)
			return;
		{
			if (tutorialMode == TutorialMode.showHint)
			{
				hint.SetActive (true);
				// Each step is shown once; a step shown by a coroutine sets wait when it has run.
				tutorialMode = TutorialMode.none;
				// Manual acceleration starts with the throttle step, so its indices run one ahead
				// of auto mode.
				if (accelerationMode == 1) // ручное ускорение
				{
					if (hintIndex == 0) // если сейчас указательная стрелочка на ускорении
					{
						ShowAcceleration();
					}
					else if (hintIndex == 1)
					{
						ShowBrake();
					}
					else if (hintIndex == 2)
					{
						//if used tilt
						if (steeringMode == 0)
						{
							ShowTilt();
						}
						//if used buttons
						else if (steeringMode == 1)
						{
							ShowLeftButton();
						}
						//if used swipe
						else if (steeringMode == 2)
						{
							ShowSwipe();
						}
					}
					else if (hintIndex == 3)
					{
						ShowRightButton();
					}
				}
				//autoaccel
				else
				{
					// Auto acceleration skips the throttle; button steering teaches the big brake
					// buttons and the other modes teach the normal brake.
					if (hintIndex == 0)
					{
						if (steeringMode == 1)
							ShowBigBrake(); //если управление кнопками Left/Right
						else
							ShowBrake(); //если управление наклоном или свайпом
					}
					else if (hintIndex == 1)
					{
						//if used tilt
						if (steeringMode == 0)
						{
							ShowTilt();
						}
						//if used buttons
						else if (steeringMode == 1)
						{
							ShowLeftButton();
						}
						//if used swipe
						else if (steeringMode == 2)
						{
							ShowSwipe();
						}
					}
					else if (hintIndex == 2)
					{
						ShowRightButton();
					}
				}
			}
			else if (tutorialMode == TutorialMode.wait)
			{
				// Wait branches use the same index mapping as the Show branches above.
				if (accelerationMode == 1)
				{
					if (hintIndex == 0)
					{
						WaitAcceleration();
					}
					else if (hintIndex == 1)
					{
						WaitBrake();
					}
					else if (hintIndex == 2)
					{
						// Turning is unblocked every frame of the steering step, so the tilt and
						// swipe checks can see turnValue change.
						GameController.instance.blockTurning = false;
						//if used tilt
						if (steeringMode == 0)
						{
							WaitTilt();
						}
						//if used buttons
						else if (steeringMode == 1)
						{
							WaitLeftButton();
						}
						//if used swipe
						else if (steeringMode == 2)
						{
							WaitSwipe();
						}
					}
					else if (hintIndex == 3)
					{
						WaitRightButton();
					}
				}
				else
				{
					if (hintIndex == 0)
					{
						if (steeringMode == 1)
							WaitBigBrake();
						else
							WaitBrake();
					}
					else if (hintIndex == 1)
					{
						// Same unblock for the auto-acceleration steering step.
						GameController.instance.blockTurning = false;
						//if used tilt
						if (steeringMode == 0)
						{
							WaitTilt();
						}
						//if used buttons
						else if (steeringMode == 1)
						{
							WaitLeftButton();
						}
						//if used swipe
						else if (steeringMode == 2)
						{
							WaitSwipe();
						}
					}
					else if (hintIndex == 2)
					{
						WaitRightButton();
					}
				}
			}
		}
	}
}
