/*
 * Runs a play session. The singleton holds the game state, score and counters, and its GameStatus
 * setter swaps between menu and in-game scenery and music. PlayGame, PlayTutorial and RestartGame
 * reset the counters and bump the play count in PlayerPrefs; InitGameObject then spawns the
 * selected candy and monster once, and the OnRespawnCandy event brings new ones through
 * RespawnCandy. FollowCandy scrolls three background children down and ResetCamera recycles those
 * that left the view. Start must run before GameStatus is read, since the getter goes through
 * Instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Main : MonoBehaviour {

	public bool spinning = false;
	public GameObject _candyPreb;
	public GameObject _monsterPreb;
	public GameObject _currentCandy;
	public GameObject _currenMonster;
	public GameObject _backgroundInGame1;
	public GameObject _backgroundInGame2;
	public GameObject _objectInGame;
	public GameObject _groundInGame;
	public GameObject _backgroundMainMenu;
	public ParticleSystem _starEffect;
	public bool rightSide = true;
	private int stepColor = 2;
	public int perfectCount = 0;
	public int shootCount = 0;
	public bool getNewHightScore = false;
	public bool getPerfectInRow = false;
	public bool getMinScoreEachGame = false;
	public System.DateTime _startTimePlay;
	private ArrayList _listMonster = new ArrayList();

	public int targetScore;
	public bool initObj = false;
	private const string COUNT_TIME_PLAY="COUNT_TIME_PLAY";
	private const string TOTAL_SCORE="TOTAL_SCORE";
	
	public static Main Instance;
	[SerializeField]
	private GameState gameStatus;

	public bool respawn = false;
	
	public GameObject _TutorialText;
	public bool HowToPlay = false;



	/// <summary>
	/// Acts only when the state changes. Playing and MainPlay each set visibility and restart the
	/// music loop; any other state is just stored. The check reads Instance while the write goes to
	/// this object, so the two agree only once Start has set Instance.
	/// </summary>
	public GameState GameStatus{
		
		get{
			
			return Instance.gameStatus;
			
		}
		set{

			if (Instance.gameStatus != value) {
				
				gameStatus = value;
				
				
				if(value == GameState.Playing){
					
				
					
					GameManager.ShowAds(true, false, false);
					_backgroundInGame1.SetActive(true);
					
					// Playing always starts from the first background, ground and grass sprites.
					_backgroundInGame1.GetComponent<Image>().sprite = ManageUI.Instance._bgImage[0];
					ManageUI.Instance._ground.GetComponent<Image>().sprite = ManageUI.Instance._groundImage[0];
					ManageUI.Instance._grass1.GetComponent<Image>().sprite = ManageUI.Instance._grassImage[0];
					ManageUI.Instance._grass2.GetComponent<Image>().sprite = ManageUI.Instance._grassImage[0];
					
					_objectInGame.SetActive(true);
					_groundInGame.SetActive(true);
					_backgroundMainMenu.SetActive(false);
					
					value = GameState.Playing;
					gameStatus = value;

					MusicBase.Instance._musicBase.Stop();
					MusicBase.Instance._musicBase.loop = true;
					MusicBase.Instance._musicBase.clip = MusicBase.Instance.gamePlay;
					MusicBase.Instance._musicBase.Play();
				
				}else if(value == GameState.MainPlay){
					_backgroundInGame1.SetActive(false);
					_backgroundInGame2.SetActive(false);
					
					_objectInGame.SetActive(false);
					_groundInGame.SetActive(false);
					
					_backgroundMainMenu.SetActive(true);
					
					value = GameState.MainPlay;
					gameStatus = value;

					MusicBase.Instance._musicBase.Stop();
					MusicBase.Instance._musicBase.loop = true;
					MusicBase.Instance._musicBase.clip = MusicBase.Instance.menuSound;
					MusicBase.Instance._musicBase.Play();
				}

			}
		}
	}

	/// <summary>
	/// Static, so one score is shared by every Main; each start or restart sets it back to 0.
	/// </summary>
	private static int score;
	public static int Score
	{
		set {
				score = value;
		}
		get{
			return score;
		}
	}	                             
	
	void Awake(){
		// DOTween is initialised in Awake so it is ready before any tween in Start or later.
		Application.targetFrameRate = 300;
		DOTween.Init ();
	}

	
	private float countTime;
	#region Unity Interface

	void Start () {
		if (!PlayerPrefs.HasKey ("username")) {
			PlayerPrefs.SetString("username","Guest");
		}
		this.RegisterListener (EvenID.OnRespawnCandy, (sender, param) =>
		{
			RespawnCandy();
		});

		Instance = this;

		// Creates both counters with 0 when absent, so the first GetInt+1 stores 1.
		if(!PlayerPrefs.HasKey(COUNT_TIME_PLAY)){
			PlayerPrefs.SetInt(COUNT_TIME_PLAY,0);
		}

		if(!PlayerPrefs.HasKey(TOTAL_SCORE)){
			PlayerPrefs.SetInt(TOTAL_SCORE,0);
		}

		Score = 0;
		targetScore = 10;
	}
	void OnEnable(){
		if (!HowToPlay) {
			_TutorialText.SetActive(false);
		}
	}

	public void InitGameObject(){
		// initObj lets the body run only once; nothing here sets it back to false.
		if (!initObj) {
			initObj = true;
			ManageUI.Instance._QuestMissionText.SetActive (false);
			ManageUI.Instance._WarningMissionText.SetActive (false);
			ManageUI.Instance._MissionProgress.SetActive (false);
			ManageUI.Instance._MissionCompetedText.SetActive (false);
			ManageUI.Instance.DisplayDiamondCountPanel ();
			ManageUI.Instance.DisplayPauseBtn ();
			Quest.RestartEachPlayTime();
			Quest._timePlayed = 0;
			_startTimePlay = System.DateTime.Now;

			Quest.AddGameplayCount ();
			Quest._gameCountInASession++;
			string _candyName=CandyDataManager.Instance.GetCurrentSelectCandy();
			string _monsterName=MonsterDataManager.Instance.GetCurrentSelectMonster();
			// LIST_MONSTER holds names, each followed by a space. With "Blue " stored and Red
			// selected, Red is missing from the list, so the pet count rises and the string
			// becomes "Blue Red ".
			if(!PlayerPrefs.HasKey("LIST_MONSTER") ){
				PlayerPrefs.SetString("LIST_MONSTER",_monsterName+" ");
				Quest.AddPlayWithMorePet();
			}else{
				LoadListPetPlayed();
				Debug.Log(PlayerPrefs.GetString("LIST_MONSTER"));
				Debug.Log("list monster "+_listMonster.Count);
				if(_listMonster.Count > 0){
					if(!_listMonster.Contains(_monsterName)){
						Debug.Log("add pet");
						Quest.AddPlayWithMorePet();
						PlayerPrefs.SetString("LIST_MONSTER",PlayerPrefs.GetString("LIST_MONSTER")+_monsterName+" ");
					}
				}
			}

			Debug.Log ("number pet " + Quest._playWithMorePets);
			_candyPreb =Resources.Load("Prefabs/Candy/"+_candyName) as GameObject;			
			_monsterPreb = Resources.Load("Prefabs/Monster/"+_monsterName) as GameObject;
			
			_currentCandy = (GameObject) Instantiate(_candyPreb, InitScript.startPos, Quaternion.identity);
			// Spawns at the top edge, with x picked between 30 and Screen.width-40 pixels, 10
			// units in front of the camera.
			Vector3 monsterPos = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(30, Screen.width-40), Screen.height, 10) );
			_currenMonster = (GameObject) Instantiate(_monsterPreb, monsterPos, Quaternion.identity);
			_currenMonster.transform.position =monsterPos;
			if(PlayerPrefs.GetInt ("haveQuestUncomplete") == 1){
				ManageUI.Instance.DisplayorHideMissionProgressTextPanel();
			}
		}
	}

	public void PlayGame(){
		
		ManageUI.Instance.displayMissionProgress = false;
		ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._progressBtnState [0];
		
		ManageUI.Instance._DisplayMissionProgressBtn.SetActive (false);
		// A duration of 0 moves the mission panels off-screen at once.
		ManageUI.Instance._MissionProgress.transform.DOLocalMoveY (-1000, 0);
		ManageUI.Instance._MissionCompetedText.transform.DOLocalMoveY (-1000, 0);
		ManageUI.Instance._WarningMissionText.transform.DOLocalMoveY (-1000, 0);
		ManageUI.Instance._QuestMissionText.transform.DOLocalMoveY (-1000, 0);
		// Random.Range with ints excludes 100, so it gives 0..99, and <=30 matches 31 of those
		// values, about a 31% chance.
		int randomNumber = Random.Range(0,100);
		if(randomNumber <= 30){
			GameManager.ShowAds(false,true,false);
		}
		targetScore = 10;
		Score = 0;
		perfectCount = 0;
		shootCount = 0;
		getNewHightScore = false;
		getMinScoreEachGame = false;

		PlayerPrefs.SetInt(COUNT_TIME_PLAY,PlayerPrefs.GetInt(COUNT_TIME_PLAY)+1);
		
		this.PostEvent(EvenID.OnStartGame);
		

		// The state changes only from MainPlay, so calling this while already Playing doesn't
		// rerun the setter.
		if (GameStatus == GameState.MainPlay) {

			GameStatus = GameState.Playing;
		}

		// New missions are loaded only when no quest is left uncompleted.
		if(PlayerPrefs.GetInt ("haveQuestUncomplete") == 0){
			StartCoroutine(QuestManager.Instance.LoadNewMissions());
		}
		
		StartCoroutine(ManageUI.Instance.DisplayMissionTextPanel ());
	}
	/// <summary>
	/// Same counter reset and event as PlayGame, without the ad or mission panels, and it spawns
	/// directly without setting initObj.
	/// </summary>
	public void PlayTutorial(){
		HowToPlay = true;

		_TutorialText.SetActive(true);

		targetScore = 10;
		Score = 0;
		perfectCount = 0;
		shootCount = 0;
		getNewHightScore = false;
		
		PlayerPrefs.SetInt(COUNT_TIME_PLAY,PlayerPrefs.GetInt(COUNT_TIME_PLAY)+1);
		

		this.PostEvent(EvenID.OnStartGame);
		
		if (GameStatus == GameState.MainPlay) {

			GameStatus = GameState.Playing;
		}

		ManageUI.Instance._diamondCountPanel.transform.DOLocalMoveX (-240, 0.3f);
		ManageUI.Instance._missionCountPanel.transform.DOLocalMoveX (-240, 0.3f);
		ManageUI.Instance._pauseButton.transform.DOLocalMoveX (320, 0.3f);

		string _candyName = CandyDataManager.Instance.GetCurrentSelectCandy ();
		string _monsterName = MonsterDataManager.Instance.GetCurrentSelectMonster ();
		_candyPreb = Resources.Load ("Prefabs/Candy/" + _candyName) as GameObject;			
		_monsterPreb = Resources.Load ("Prefabs/Monster/" + _monsterName) as GameObject;
		
		_currentCandy = (GameObject)Instantiate (_candyPreb, InitScript.startPos, Quaternion.identity);
		// The monster starts past the top-right corner, 50 pixels off-screen on both axes.
		_currenMonster = (GameObject)Instantiate (_monsterPreb, Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width + 50f, Screen.height + 50f, 10)), Quaternion.identity);

	}

	/// <summary>
	/// Only removes the current candy and monster and resets counters; nothing here spawns new ones
	/// or changes GameStatus.
	/// </summary>
	public void RestartGame(){
		Destroy(_currentCandy);
		Destroy(_currenMonster);
		targetScore = 10;
		Score = 0;
		perfectCount = 0;
		shootCount = 0;
		getNewHightScore = false;
		PlayerPrefs.SetInt(COUNT_TIME_PLAY,PlayerPrefs.GetInt(COUNT_TIME_PLAY)+1);
		
		StartCoroutine(ManageUI.Instance.DisplayMissionTextPanel ());	
	}
	
	void Update () {

		// Both timers count from _startTimePlay, which InitGameObject sets, so they wait for
		// initObj.
		if(GameStatus == GameState.Playing && initObj){
                        try{
                            // Convert.ToInt32 rounds to nearest, so 90.6 s gives 91; on overflow
                            // the exception is logged and the previous value stays.
                            Quest._timePlayed = System.Convert.ToInt32((System.DateTime.Now - Main.Instance._startTimePlay).TotalSeconds);
                        }catch(System.OverflowException exOver){
                             Debug.Log(exOver.ToString());
                        }
			try{
				// Minutes round the same way, with ties going to the even number: 90 s is 1.5
				// minutes and gives 2.
				Quest._timePlayInASession = System.Convert.ToInt32 ((System.DateTime.Now - Main.Instance._startTimePlay).TotalMinutes);
			}catch(System.OverflowException exOver){
				Debug.Log(exOver.ToString());
			}
		}
	}

	
	void RespawnCandy() {
		// Clearing respawn allows one spawn each time the flag is set, even if the event fires
		// again.
		if (respawn && GameStatus == GameState.Playing)
		{
			// ResetCamera runs first so the backgrounds are restacked before the new candy
			// appears.
			ResetCamera();

			respawn = false;
			Instantiate (Resources.Load("Effect/DisplayNova"), InitScript.startPos, Quaternion.identity);
			_currentCandy = (GameObject) Instantiate(_candyPreb, InitScript.startPos, Quaternion.identity);
			
			Vector3 monsterPos = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(30, Screen.width-40), Screen.height, 10) );
			_currenMonster = (GameObject) Instantiate(_monsterPreb, monsterPos, Quaternion.identity);
		}
	}
	
	
	void LoadListPetPlayed(){
		_listMonster.Clear ();
		// Trim drops the trailing space so Split yields no empty last entry: "Blue Red " gives
		// Blue and Red.
		string cloneString = PlayerPrefs.GetString ("LIST_MONSTER").Trim();
		string[] tempStr = cloneString.Split (' ');
		foreach (string s in tempStr) {
			_listMonster.Add(s);
		}
	}

	/// <summary>
	/// Each of the first three children of _objectInGame moves 800 units down from its current
	/// position over 0.4 seconds.
	/// </summary>
	public void FollowCandy () {
		_objectInGame.transform.GetChild (0).transform.DOLocalMoveY (_objectInGame.transform.GetChild (0).transform.localPosition.y - 800, 0.4f);
		_objectInGame.transform.GetChild (1).transform.DOLocalMoveY (_objectInGame.transform.GetChild (1).transform.localPosition.y - 800, 0.4f);
		_objectInGame.transform.GetChild (2).transform.DOLocalMoveY (_objectInGame.transform.GetChild (2).transform.localPosition.y - 800, 0.4f);

	}

	public void ResetCamera () {
		// The children form a loop: one that falls below minus its own height is stacked on top of
		// the one before it (0 on 2, 1 on 0, 2 on 1). With heights of 800, child 0 at -900 and
		// child 2 at 700, child 0 moves to 1500. The order matters, since child 1 uses child 0's
		// already moved position.
		if (_objectInGame.transform.GetChild (0).transform.localPosition.y < -_objectInGame.transform.GetChild (0).GetComponent<RectTransform>().rect.height) {
			_objectInGame.transform.GetChild (0).transform.localPosition = new Vector3 (_objectInGame.transform.GetChild (0).transform.localPosition.x, _objectInGame.transform.GetChild (2).transform.localPosition.y + _objectInGame.transform.GetChild (2).GetComponent<RectTransform>().rect.height, _objectInGame.transform.GetChild (0).transform.localPosition.z);
		}

		if (_objectInGame.transform.GetChild (1).transform.localPosition.y < -_objectInGame.transform.GetChild (1).GetComponent<RectTransform>().rect.height) {
			_objectInGame.transform.GetChild (1).transform.localPosition = new Vector3 (_objectInGame.transform.GetChild (1).transform.localPosition.x, _objectInGame.transform.GetChild (0).transform.localPosition.y + _objectInGame.transform.GetChild (0).GetComponent<RectTransform>().rect.height, _objectInGame.transform.GetChild (1).transform.localPosition.z);
		}

		if (_objectInGame.transform.GetChild (2).transform.localPosition.y < -_objectInGame.transform.GetChild (2).GetComponent<RectTransform>().rect.height) {
			_objectInGame.transform.GetChild (2).transform.localPosition = new Vector3 (_objectInGame.transform.GetChild (2).transform.localPosition.x, _objectInGame.transform.GetChild (1).transform.localPosition.y + _objectInGame.transform.GetChild (1).GetComponent<RectTransform>().rect.height, _objectInGame.transform.GetChild (2).transform.localPosition.z);
		}
	}
	#endregion
}
