/*
 * Keeps one settings screen alive across scenes and ties its sliders and buttons to the shared
 * SoundBase and MusicBase audio sources, the Facebook login and the stored username. Start loads
 * the saved volumes and mute flags from PlayerPrefs, or writes defaults on first run, and only
 * then hooks up the slider listeners. Changes to sliders and mute buttons apply live;
 * ApplySoundSettingTab saves them, while CloseSoundSettingTab reloads the saved values and so
 * discards anything not applied. OnEnable puts the screen back on the tab list and refreshes the
 * login button and name field on each show.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Facebook.Unity;
public class SettingManager : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys itself, so this keeps pointing at
	/// the survivor.
	/// </summary>
	public static SettingManager Instance;
	public GameObject panelTab ;
	public GameObject panelSound;
	public GameObject panelChangename;
	public Button LoginFB;
	public Sprite[] _loginFBState;
	public Button musicControl;
	public Sprite[] _musicControlState ;
	public Button soundControl;
	public Sprite[] _soundControlState ;
	public InputField _myChangeName ;
	public Slider soundVolume, musicVolume;
	/// <summary>
	/// Latest slider values; they start at 1 for first run and reach PlayerPrefs only through
	/// ApplySoundSettingTab.
	/// </summary>
	public float soundValue =1, musicValue=1;
	void Awake(){
		if (Instance != null && Instance != this)  
      	{  
			Destroy (gameObject);  
			// Returning here keeps a duplicate from overwriting Instance before its destruction
			// takes effect.
			return;
		}

       	Instance = this;  

		DontDestroyOnLoad (gameObject);  
	}
	void Start () {

		// All four audio keys are written together in the else branch, so soundVolume alone serves
		// as the marker of a previous run.
		if(PlayerPrefs.HasKey("soundVolume") == true)
		{
			soundVolume.value = PlayerPrefs.GetFloat("soundVolume");
			musicVolume.value = PlayerPrefs.GetFloat("musicVolume");
			SoundBase.Instance.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("soundVolume");
			MusicBase.Instance.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("musicVolume");

			if (PlayerPrefs.GetInt ("muteMusic") == 0) {
				MusicBase.Instance.GetComponent<AudioSource> ().mute = false;
				musicControl.image.sprite = _musicControlState [0];
			} else {
				MusicBase.Instance.GetComponent<AudioSource> ().mute = true;
				musicControl.image.sprite = _musicControlState [1];
			}
			if (PlayerPrefs.GetInt ("muteSound") == 0) {
				SoundBase.Instance.GetComponent<AudioSource> ().mute = false;
				soundControl.image.sprite = _soundControlState [0];
			} else {
				SoundBase.Instance.GetComponent<AudioSource> ().mute = true;
				soundControl.image.sprite = _soundControlState [1];
			}
		}
		else
		{
			soundVolume.value = soundValue;
			musicVolume.value = musicValue;

			SoundBase.Instance.GetComponent<AudioSource>().volume = soundValue;
			MusicBase.Instance.GetComponent<AudioSource>().volume = musicValue;
			soundControl.image.sprite = _soundControlState [0];
			musicControl.image.sprite = _musicControlState [0];
			// First run saves full volume with both channels unmuted, matching the slider values
			// set just above.
			PlayerPrefs.SetFloat("soundVolume", 1);
			PlayerPrefs.SetFloat("musicVolume", 1);
			PlayerPrefs.SetInt("muteSound", 0);
			PlayerPrefs.SetInt("muteMusic", 0);
		}
		// Listeners are added after the initial values are set, so loading does not trigger
		// ValueSoundChange or ValueMusicChange.
		soundVolume.onValueChanged.AddListener(delegate {ValueSoundChange();});
		musicVolume.onValueChanged.AddListener(delegate {ValueMusicChange();});
	}
	void OnEnable(){
		panelTab.GetComponent<Animation>().Play("paneltabbtnDisplay");
		panelSound.SetActive( false);
		panelChangename.SetActive(false);
		// When logged in, the button is hidden and only given the logged-in sprite.
		if (FB.IsLoggedIn) {
			LoginFB.gameObject.SetActive (false);
			LoginFB.image.sprite = _loginFBState [1];
			if (!PlayerPrefs.HasKey ("username")) {
				// Asks the Graph API for the account name only if no username is stored yet, so a
				// name already chosen locally takes priority; the field keeps its old text until
				// the callback parses RawResult and saves the name.
				FB.API ("/me?fields=picture,id,name", HttpMethod.GET,
				                delegate(IGraphResult rsl) {
					var dict = JSON.Parse (rsl.RawResult);
					_myChangeName.text = dict ["name"].Value;
					PlayerPrefs.SetString ("username", dict ["name"].Value);
					Debug.Log (dict ["name"].Value);
				}
				                , null);
			} else {
				_myChangeName.text = PlayerPrefs.GetString ("username");
			}
		} else {
			LoginFB.gameObject.SetActive (true);
			LoginFB.image.sprite = _loginFBState [0];
			if (!PlayerPrefs.HasKey ("username")) {
				_myChangeName.text = "Guest";
			} else {
				_myChangeName.text = PlayerPrefs.GetString ("username");
			}
		}
	}
	/// <summary>
	/// Login goes through FBController; logout swaps the sprite back and falls back to the stored
	/// username, or "Guest" when none exists.
	/// </summary>
	public void LogInOutFb(){
		if (!FB.IsLoggedIn) {
			FBController.FBLoginReadBySetting();
		} else {
			FBController.FBLogout();
			LoginFB.image.sprite = _loginFBState [0];
			if (!PlayerPrefs.HasKey ("username")) {
				_myChangeName.text = "Guest";
			} else {
				_myChangeName.text = PlayerPrefs.GetString ("username");
			}
		}
	}
	/// <summary>
	/// Live preview only: the volume reaches PlayerPrefs when ApplySoundSettingTab runs.
	/// </summary>
	void ValueSoundChange()
	{
		soundValue = soundVolume.value;
		SoundBase.Instance.GetComponent<AudioSource>().volume = soundValue;
	}

	void ValueMusicChange()
	{

		musicValue = musicVolume.value;
		MusicBase.Instance.GetComponent<AudioSource>().volume = musicValue;
	}
	/// <summary>
	/// Saves the typed name, then starts a coroutine that submits the saved BEST_SCORE through
	/// HTTPControllerScript.
	/// </summary>
	public void ApplyChangeNameSetting(){
		PlayerPrefs.SetString ("username", _myChangeName.text);
		StartCoroutine (HTTPControllerScript.SubmitScore (PlayerPrefs.GetInt ("BEST_SCORE")));
		this.PostEvent (EvenID.OnGetNotification, "Change Name Successfully");
	}
	public void OpenNameSettingTab(){
		SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
		panelTab.GetComponent<Animation> ().Play ("paneltabbtnHide");
		panelChangename.SetActive (true);
		panelChangename.GetComponent<Animation> ().Play ("panelChangeNameDisplay");
	}
	/// <summary>
	/// Re-activates panelTab before playing its display clip.
	/// </summary>
	public void CloseNameSettingTab(){
		panelTab.SetActive (true);
		panelTab.GetComponent<Animation>().Play("paneltabbtnDisplay");
		panelChangename.GetComponent<Animation> ().Play ("panelChangeNameHide");
	}
	public void OpenSoundSettingTab(){
		SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
		panelTab.GetComponent<Animation>().Play("paneltabbtnHide");
		panelSound.SetActive( true);
		panelSound.GetComponent<Animation> ().Play ("panelsoundDisplay");
	}
	/// <summary>
	/// Like the slider, this is temporary until applied; CloseSoundSettingTab restores the saved
	/// flag.
	/// </summary>
	public void OnOffSound(){
		if (!SoundBase.Instance.GetComponent<AudioSource> ().mute) {
			SoundBase.Instance.GetComponent<AudioSource> ().mute = true;
			soundControl.image.sprite = _soundControlState [1];
		} else {
			SoundBase.Instance.GetComponent<AudioSource> ().mute = false;
			soundControl.image.sprite = _soundControlState [0];
		}
	}
	public void OnOffMusic(){
		if (!MusicBase.Instance.GetComponent<AudioSource> ().mute) {
			MusicBase.Instance.GetComponent<AudioSource> ().mute = true;
			musicControl.image.sprite = _musicControlState [1];
		} else {
			MusicBase.Instance.GetComponent<AudioSource> ().mute = false;
			musicControl.image.sprite = _musicControlState [0];
		}
	}
	/// <summary>
	/// Mute flags are stored as 0 or 1, the same encoding that Start and CloseSoundSettingTab read
	/// back.
	/// </summary>
	public void ApplySoundSettingTab(){
		PlayerPrefs.SetFloat("musicVolume", musicValue);
		if (!MusicBase.Instance.GetComponent<AudioSource> ().mute) {
			PlayerPrefs.SetInt ("muteMusic", 0);
		}
		else{
			PlayerPrefs.SetInt ("muteMusic", 1);
		}
		PlayerPrefs.SetFloat("soundVolume", soundValue);
		if (!SoundBase.Instance.GetComponent<AudioSource> ().mute) {
			PlayerPrefs.SetInt ("muteSound", 0);
		}
		else{
			PlayerPrefs.SetInt ("muteSound", 1);
		}
		this.PostEvent (EvenID.OnGetNotification, "Setting Successfully");
	}
	/// <summary>
	/// Opens the device mail client through a mailto URL.
	/// </summary>
	public void SendEmail(){
		SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
		Application.OpenURL("mailto:support@studio.example");
	}
	/// <summary>
	/// Setting the slider values here fires the listeners, which also reset soundValue and
	/// musicValue. For example, if 0.5 was saved and the slider was dragged to 0.2 without
	/// applying, the slider, soundValue and the audio volume all return to 0.5.
	/// </summary>
	public void CloseSoundSettingTab(){
		soundVolume.value = PlayerPrefs.GetFloat("soundVolume");
		musicVolume.value = PlayerPrefs.GetFloat("musicVolume");
		SoundBase.Instance.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("soundVolume");
		MusicBase.Instance.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("musicVolume");
		if (PlayerPrefs.GetInt ("muteMusic") == 0) {
			MusicBase.Instance.GetComponent<AudioSource> ().mute = false;
			musicControl.image.sprite = _musicControlState [0];
		} else {
			MusicBase.Instance.GetComponent<AudioSource> ().mute = true;
			musicControl.image.sprite = _musicControlState [1];
		}
		if (PlayerPrefs.GetInt ("muteSound") == 0) {
			SoundBase.Instance.GetComponent<AudioSource> ().mute = false;
			soundControl.image.sprite = _soundControlState [0];
		} else {
			SoundBase.Instance.GetComponent<AudioSource> ().mute = true;
			soundControl.image.sprite = _soundControlState [1];
		}
		panelTab.SetActive (true);
		panelTab.GetComponent<Animation> ().Play ("paneltabbtnDisplay");
		panelSound.GetComponent<Animation>().Play("panelsoundHide");
	}
	/// <summary>
	/// Parks the child pane at x=1000, clears hideSetting, deactivates the screen so OnEnable runs
	/// again next time, and restores ManageUI's scroll view and buttons.
	/// </summary>
	public void eventSettingAnimation(){
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		GetComponent<Animator> ().SetBool ("hideSetting", false);
		gameObject.SetActive (false);
		ManageUI.Instance._scrollRect.SetActive (true);
		ManageUI.Instance._panelButtonBtn.SetActive (true);
	}
	/// <summary>
	/// Plays the click sound, then leaves starting the tutorial to Main.
	/// </summary>
	public void OpenTutorial(){
		SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._button);
		Main.Instance.PlayTutorial ();
	}
}
