/*
 * Runs one level's HUD, timers and menus. Start activates the character chosen in saved prefs, and
 * each frame Update counts elapsed and remaining level time, lights health warnings, ramps the
 * blood effect after death and polls the reward-ad flag. Pause, level-clear and game-over hide
 * GameObjectsToOff, slow the Chronos enemy clock and set Time.timeScale to 0, while the inventory
 * only slows the enemy and sound clocks. Every menu button that leaves sets Time.timeScale back to
 * 1, because scaled waits and Invoke calls stall until it does.
 */
using Chronos;
using CinemaDirector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System.Collections;

public class GameController : MonoBehaviour {


	public string LevelLoadName;
	public GameObject[] Characters;
	public GameObject[] Inventory;
	/// <summary>
	/// Index into Characters, Inventory and HealthGlow alike, so all three arrays must be ordered
	/// the same way.
	/// </summary>
	private int chracterNum;
	private GameObject CurrentCharcater;

	public Text text;
	public float LevelTimer;
	public Text infoText;
	public vSimpleDoor Door;
	public GameObject AimCanvas;

	/// <summary>
	/// Static so other scripts can count kills; it outlives scene loads, which is why Start resets
	/// it.
	/// </summary>
	public static int zombieKill;

	public Text LevelClearText;
	/// <summary>
	/// Seconds since the level began, advanced by LevelTimerIncrease on the Timeline clock.
	/// </summary>
	private float LevelClearTimer;

	public Text LevelClearShowText;
	public Text LevelClearZombieKillText;
	public bool RpgTimeOver =true;


	
	public GameObject[] GameObjectsToOff;
	public GameObject levelClearMenu;
	public GameObject GameOverMenu;
	public GameObject PauseMenu;
	public GameObject Camera;
	public GameObject GameOverCam;

	private AsyncOperation ao; // allow loading bar
	public GameObject LoadingScreen;
	public Slider ProgressBar;

	public Cutscene GameOverCutscene;

	[Header("==============Inventory==============")]
	public GameObject urDeadImage;
	public GameObject InventoryGlow;
	public GameObject [] HealthGlow;
	public GameObject tutorialDialogBox;

	/// <summary>
	/// Blend factor for the blood effect, growing 0.3 per scaled second once IsDead is set.
	/// </summary>
	float t;
	bool IsDead;
	/// <summary>
	/// Keeps the game-over cutscene from being started again on every frame the timer stays
	/// negative.
	/// </summary>
	bool gameoverOnce;

	/// <summary>
	/// While true, Update skips the countdown, health, blood and ad handling; CutsceneOff clears
	/// it.
	/// </summary>
	public bool cutscene;

	[Header("==============INAPP STUFFS==============")]
	public GameObject inappPanel;
	public Text RpgTimerText;
	/// <summary>
	/// Seconds left on the ad-granted RPG; ShowAd sets it to 30 and Update counts it down while it
	/// is positive.
	/// </summary>
	public float RpgTimer;
	public GameObject NoAdsAvailablePanel;

	[Header("==============Asset Bundle==============")]
	public AssetDownloader assetDownloader;

	void Awake () {
	
	}
	void Start () {

	
		// GetInt returns 0 when the key is missing, so the first character is the default; the
		// stored value must be a valid index into Characters.
		chracterNum = PlayerPrefs.GetInt ("Chracter");

		zombieKill = 0;
		CurrentCharcater=Characters [chracterNum];
		Characters [chracterNum].SetActive (true);
		AimCanvas.SetActive (true);




		
	}
	
	// Update is called once per frame
	void Update () {
		



		// Runs outside the cutscene check, so the clear time keeps counting during cutscenes too.
		LevelTimerIncrease (LevelClearTimer);

		

		if (!cutscene) {
			// Once the countdown passes zero the display stops updating and the game-over cutscene
			// plays a single time.
			if (LevelTimer < 0) {
				if(!gameoverOnce){
				
					GameOverCutscene.Play();
					gameoverOnce=true;
				}
			

			} else {
				UpdateLevelTimer (LevelTimer);
			}


			// Below 40 health the inventory glow and this character's health glow turn on;
			// HealthPack turns the inventory glow off again.
			if (CurrentCharcater.GetComponent<vThirdPersonController> ().currentHealth < 40f) {
				InventoryGlow.SetActive(true);
				HealthGlow[chracterNum].SetActive(true);
			}


			if (IsDead) {
			
				// Time.deltaTime is scaled, so this stops growing once Time.timeScale is 0. After
				// 1 s, t is 0.3 and the effect is 0.8 + 0.3 × 0.8 = 1.04; Lerp clamps t at 1, so
				// the effect reaches 1.6 after about 3.3 s.
				t += 0.3f * Time.deltaTime;
				Camera.GetComponent<CameraFilterPack_AAA_BloodOnScreen> ().Blood_On_Screen = Mathf.Lerp (0.8f,1.6f, t);
				GameOverCam.GetComponent<CameraFilterPack_AAA_BloodOnScreen> ().Blood_On_Screen = Mathf.Lerp (0.8f,1.6f, t);
				
			}



			if(RpgTimer>0)
			{

				RpgTimerDecrement(RpgTimer);
				RpgTimeOver=false;
			}

			// The RewardAd pref is read every frame: 1 grants the timed RPG, 2 shows the no-ads
			// panel, and each is reset to 0 so it is handled only once.
			if (PlayerPrefs.GetInt ("RewardAd") == 1)
			{


			

				ShowAd();

				PlayerPrefs.SetInt("RewardAd",0);
			}

			if (PlayerPrefs.GetInt ("RewardAd") == 2) {

				NoAdsAvailablePanel.SetActive(true);
			
				
				PlayerPrefs.SetInt("RewardAd",0);
			}


		}












	}
	
	
	public void CutsceneOff() {

		cutscene = false;
	}
	
	#region BUTTONS
	
	/// <summary>
	/// Opens this character's inventory, hides the HUD objects and slows the enemy and sound clocks
	/// to 0.3 rather than pausing; InventoryClose undoes each step.
	/// </summary>
	public void InventoryButton()
	{
		Inventory[chracterNum].SetActive (true);
		foreach(GameObject gameobject in GameObjectsToOff)
		{
			gameobject.SetActive (false);
		}
		Timekeeper.instance.Clock ("enemy").localTimeScale = 0.3f;
		Timekeeper.instance.Clock ("sound").localTimeScale = 0.3f;

		
	}
	
	
	public void InventoryClose()
	{
		Inventory[chracterNum].SetActive (false);
		foreach(GameObject gameobject in GameObjectsToOff)
		{
			gameobject.SetActive (true);
		}
		Timekeeper.instance.Clock ("enemy").localTimeScale = 1f;
		Timekeeper.instance.Clock ("sound").localTimeScale = 1f;
	}
	
	
	/// <summary>
	/// Formats the value passed in and only then decrements LevelTimer, so the text shows the time
	/// from before this frame's step. For 119.6 s, minutes is 1 and seconds rounds to 60, which
	/// rolls over to read 02:00.
	/// </summary>
	public void UpdateLevelTimer(float totalSeconds) {

		int minutes = Mathf.FloorToInt(totalSeconds / 60f);
		int seconds = Mathf.RoundToInt(totalSeconds % 60f);
		
		if (seconds == 60) {
			seconds = 0;
			minutes += 1;
		}
		// Uses the Chronos Timeline on this object, so the countdown follows that timeline's time
		// scale.
		LevelTimer -= GetComponent<Timeline> ().deltaTime;
		text.text = "TIME LEFT " + minutes.ToString("00")+":"+ seconds.ToString("00");
	
	}

	/// <summary>
	/// Same formatting and rollover as UpdateLevelTimer, but counts LevelClearTimer upward.
	/// </summary>
	public void LevelTimerIncrease(float totalSeconds) {
		
		int minutes = Mathf.FloorToInt(totalSeconds / 60f);
		int seconds = Mathf.RoundToInt(totalSeconds % 60f);
		
		if (seconds == 60) {
			seconds = 0;
			minutes += 1;
		}
		LevelClearTimer += GetComponent<Timeline> ().deltaTime;
		LevelClearText.text = minutes.ToString("00")+":"+ seconds.ToString("00");
		
	}

	public void RpgBuyPanel(){
		inappPanel.SetActive (true);


	}

	/// <summary>
	/// Records the purchase in PlayerPrefs and equips the RPG through the current character's
	/// WeaponInventory.
	/// </summary>
	public void RPGBUYButton() {
		

		PlayerPrefs.SetInt("RpgBought",1);


	
		inappPanel.SetActive (false);
		CurrentCharcater.GetComponent<WeaponInventory>().RPGEquipButton ();
		
	}

	public void watchAd(){
		AdsManager.ShowRewardAd ();

	}

	/// <summary>
	/// Sets the RpgAd and RpgOnTillTimer prefs, shows the RPG timer text and starts a 30 second
	/// countdown that Update runs down through RpgTimerDecrement.
	/// </summary>
	void ShowAd()
	{
		PlayerPrefs.SetInt("RpgAd",1);

		PlayerPrefs.SetInt ("RpgOnTillTimer", 1);
		RpgTimerText.gameObject.SetActive(true);
		inappPanel.SetActive (false);
		RpgTimer = 30f;

	}




	/// <summary>
	/// Same format and rollover as the level timers; 30 s reads RPG TIME 00:30.
	/// </summary>
	public void RpgTimerDecrement(float totalSeconds) {
		
		int minutes = Mathf.FloorToInt(totalSeconds / 60f);
		int seconds = Mathf.RoundToInt(totalSeconds % 60f);
		
		if (seconds == 60) {
			seconds = 0;
			minutes += 1;
		}
		RpgTimer -= GetComponent<Timeline> ().deltaTime;
		RpgTimerText.text = "RPG TIME " + minutes.ToString("00")+":"+ seconds.ToString("00");
		
	}




	public void OpenDoor(){

		Door.OpenOnButton ();
		

	}


	//LEVEL CLEAR===============================

	public void LevelClearWithDelay(){

		// Invoke uses scaled time, so this fires after 2 s only while Time.timeScale is above
		// zero.
		Invoke ("LevelClear", 2f);
	}

	public void LevelClear(){

		levelClearMenu.SetActive (true);
		foreach (GameObject gameobject in GameObjectsToOff) {
			gameobject.SetActive(false);
		}

		// Copies the elapsed time already shown on the HUD and the kill count into the level-clear
		// menu.
		LevelClearShowText.text = LevelClearText.text;
		LevelClearZombieKillText.text = zombieKill.ToString();
	

		Camera.GetComponent<BlurOptimized> ().enabled = true;
		// A near-zero scale all but stops the enemy clock, alongside the global freeze below.
		Timekeeper.instance.Clock ("enemy").localTimeScale = 0.00000001f;
		PlayerPrefs.SetInt ("TutorialCleard", 1);


		AdsManager.ShowAd ();
		// Freezing time comes last; anything that waits on scaled time stalls until a menu button
		// sets it back to 1.
		Time.timeScale = 0;




	}

	public void GameOver(){
		StartCoroutine (GameOverFunc ());

	}


	/// <summary>
	/// Hides the HUD, waits 5 s to show the dead image and another 5 s to show the menu, then blurs
	/// the view and freezes time. The waits use scaled time, so they stretch if Time.timeScale
	/// drops meanwhile.
	/// </summary>
	public IEnumerator GameOverFunc(){
		IsDead = true;

		foreach(GameObject gameobject in GameObjectsToOff)
		{
			gameobject.SetActive (false);
		}


		yield return new WaitForSeconds( 5 );
		urDeadImage.SetActive (true);

		yield return new WaitForSeconds( 5 );
		GameOverMenu.SetActive (true);
		AdsManager.ShowAd ();
		Camera.GetComponent<BlurOptimized> ().enabled = true;
		Time.timeScale = 0;
		Timekeeper.instance.Clock ("enemy").localTimeScale = 0.00000001f;


	}

	/// <summary>
	/// Unlike the inventory, this pauses audio and sets Time.timeScale to 0; PauseButtons case 0
	/// reverses each change.
	/// </summary>
	public void Pause()
	{
		PauseMenu.SetActive (true);
		foreach(GameObject gameobject in GameObjectsToOff)
		{
			gameobject.SetActive (false);
		}
		Camera.GetComponent<BlurOptimized> ().enabled = true;
		AudioListener.pause = true;
		Timekeeper.instance.Clock ("enemy").localTimeScale = 0.00000001f;
		AdsManager.ShowAd ();

		Time.timeScale = 0;
		
	}
	
	
	/// <summary>
	/// The load coroutine begins with a 1 s scaled wait, so Time.timeScale must be restored to 1 in
	/// this same call or that wait would never end.
	/// </summary>
	public void NextLevelButton(string LevelName)
	{
		LoadingScreen.SetActive (true);
		ProgressBar.gameObject.SetActive (true);
		StartCoroutine (LoadlevelWithProgressName (LevelName));
		AudioListener.pause = false;
		if (assetDownloader != null) {
			assetDownloader.restart();
		}
		Time.timeScale = 1;
	}
	#region (LEVEL CLEAR MENU)

	/// <summary>
	/// 0 loads build index 0, 1 loads the scene named Level2, and 2 does nothing.
	/// </summary>
	public void levelClearButtons(int i){
		switch (i) {
		
		case(0):
			LoadingScreen.SetActive (true);
			ProgressBar.gameObject.SetActive (true);
			StartCoroutine (LoadlevelWithProgress (0));
			AudioListener.pause = false;
			if (assetDownloader != null) {
				assetDownloader.restart();
			}
			Time.timeScale = 1;

			break;


		case(1):
			LoadingScreen.SetActive (true);

			ProgressBar.gameObject.SetActive (true);
		
			StartCoroutine (LoadlevelWithProgressName ("Level2"));
			AudioListener.pause = false;
			if (assetDownloader != null) {
				assetDownloader.restart();
			}
			Time.timeScale = 1;
			break;

		case(2):



			break;


		}
	}
	#endregion

	#region (GAME OVER MENU)
	/// <summary>
	/// 0 reloads the current scene, 1 loads build index 0 with the progress bar, and 2 does
	/// nothing.
	/// </summary>
	public void GameOverButtons(int i){
		switch (i) {
		
		case(0):
			// LoadScene completes in the next frame, so the lines after it still run and reset
			// audio and time scale first.
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			AudioListener.pause = false;

			LoadingScreen.SetActive (true);
			if (assetDownloader != null) {
				assetDownloader.restart();
			}

				Time.timeScale = 1;
			break;


		case(1):

			LoadingScreen.SetActive (true);
			ProgressBar.gameObject.SetActive (true);
			StartCoroutine( LoadlevelWithProgress (0));
			AudioListener.pause = false;
			LoadingScreen.SetActive (true);
			if (assetDownloader != null) {
				assetDownloader.restart();
			}
			Time.timeScale = 1;


			break;

		case(2):
			
			
			break;
			
			
		}
	}
	#endregion


	#region (PAUSE MENU)
	/// <summary>
	/// 0 resumes play by undoing Pause, 1 reloads the current scene, and 2 loads build index 0.
	/// </summary>
	public void PauseButtons(int i){

		switch (i) {
			
		case(0):
			PauseMenu.SetActive (false);
			Timekeeper.instance.Clock ("enemy").localTimeScale = 1;

			foreach(GameObject gameobject in GameObjectsToOff)
			{
				gameobject.SetActive (true);
			}

			Time.timeScale = 1;
			Camera.GetComponent<BlurOptimized>().enabled=false;
			AudioListener.pause = false;
			break;
			
			
		case(1):
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			Timekeeper.instance.Clock ("enemy").localTimeScale = 1;
			AudioListener.pause = false;

		
			LoadingScreen.SetActive (true);
			if (assetDownloader != null) {
				assetDownloader.restart();
			}
			Time.timeScale = 1;
			break;
		case(2):
			
	
			LoadingScreen.SetActive (true);
			ProgressBar.gameObject.SetActive (true);
			StartCoroutine (LoadlevelWithProgress (0));
			Timekeeper.instance.Clock ("enemy").localTimeScale = 1;
			AudioListener.pause = false;
			LoadingScreen.SetActive (true);

			if (assetDownloader != null) {
				assetDownloader.restart();
			}
			Time.timeScale = 1;
			break;


		}
	}
	//============================================================
	#endregion
	#endregion BUTTONS



	///INVENTORY



	public void HealthPack(GameObject button){

		// Refills health to max only when it is below max; either way the inventory closes, and
		// only a used pack hides its button.
		if (CurrentCharcater.GetComponent <vThirdPersonController>().currentHealth < CurrentCharcater.GetComponent <vThirdPersonController>().maxHealth) {
			CurrentCharcater.GetComponent <vThirdPersonController>().currentHealth = CurrentCharcater.GetComponent <vThirdPersonController>().maxHealth;
			button.SetActive (false);
			InventoryGlow.SetActive(false);
			InventoryClose();
		} else {
			infoText.text = "YOUR HEALTH IS ALREADY FULL";
			InventoryClose();
		}

	}
	///TUTORIAL
	public void dialogboxOn(){
		// After 3 s of scaled time, delay shows the tutorial dialog and hides the HUD objects.
		Invoke ("delay",3f);


	}

	private void delay(){
		tutorialDialogBox.SetActive (true);

		foreach (GameObject gameobject in GameObjectsToOff) {
			gameobject.SetActive (false);
		
		
		}
	}

	
	/// <summary>
	/// Loads with activation held back so the bar fills first; Unity's async progress stops at 0.9
	/// while activation is blocked, so reaching 0.9 is the cue to allow it, after which isDone
	/// becomes true and the loop ends.
	/// </summary>
	IEnumerator LoadlevelWithProgress(int levelIndex){
		yield return new WaitForSeconds (1f);
		ao = SceneManager.LoadSceneAsync(levelIndex);
		ao.allowSceneActivation = false;   // scene accivation 90% pe hoti hai
		while(!ao.isDone){
			
			ProgressBar.value = ao.progress;
			if(ao.progress == 0.9f){
				ao.allowSceneActivation = true;
			}
			print (ao.progress);
			
			yield return null;
		}
		
	}
	
	/// <summary>
	/// Same as LoadlevelWithProgress, but loads the scene by name.
	/// </summary>
	IEnumerator LoadlevelWithProgressName(string LevelName){
		yield return new WaitForSeconds (1f);

		ao = SceneManager.LoadSceneAsync(LevelName);
		ao.allowSceneActivation = false;   // scene accivation 90% pe hoti hai
		while(!ao.isDone){
			
			ProgressBar.value = ao.progress;
			if(ao.progress == 0.9f){
				ao.allowSceneActivation = true;
			}
			print (ao.progress);

			yield return null;
		}

	}
	


}
