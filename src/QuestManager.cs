/*
 * Picks one mission from an XML list in StreamingAssets, or restores the saved one, and checks
 * each frame of play whether the player has met it. On startup Awake either loads a random new
 * mission or re-reads the one whose id is in PlayerPrefs; both paths fill the static missions
 * template and derive typeMission from the mission id. While a game is playing, Update refreshes
 * the progress label and then runs CheckMission, which compares the counters in Quest or in
 * PlayerPrefs with the mission targets. The PlayerPrefs flag haveQuestUncomplete links these
 * steps: loading sets it to 1, completion sets it to 0, and the next Awake reads it to choose
 * which loader runs.
 */
using System.Collections;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour
{



	/// <summary>
	/// Number of mission elements directly under the XML root, set by both loaders before they
	/// index into the list.
	/// </summary>
	public static int totalMissions = 0;
	/// <summary>
	/// Zero-based position of the randomly chosen mission among the root's children; it is set only
	/// by LoadNewMissions.
	/// </summary>
	public static int randomMissions;
	/// <summary>
	/// Targets of the active mission, shared statically so CheckMission and displayProgressMission
	/// read the same values the loaders wrote.
	/// </summary>
	public static QuestTemplate missions;
	/// <summary>
	/// Category of the active mission, derived from the mission id by getCurrentTypeMission; it
	/// selects which counter the per-frame switches compare.
	/// </summary>
	public static TypeMission typeMission;
	/// <summary>
	/// Backing field for Instance; Awake overwrites it with the live component.
	/// </summary>
	private static QuestManager instance;
	/// <summary>
	/// File name joined to Application.streamingAssetsPath by both loaders.
	/// </summary>
	private string xmlName = "Mission.xml";


	/// <summary>
	/// Singleton accessor that falls back to a scene search when Awake has not yet stored the
	/// instance.
	/// </summary>
	public static QuestManager Instance {
		get {
			// FindObjectOfType returns null if no QuestManager is in the scene, and the getter
			// then returns null too.
			if (instance == null) {
				instance = FindObjectOfType (typeof(QuestManager)) as QuestManager;
			}
			return instance;
		}
	}

	/// <summary>
	/// Unity's StartCoroutine runs a coroutine immediately up to its first yield, so on platforms
	/// with a plain file path the whole mission load finishes inside Awake, before Quest.InitData
	/// below.
	/// </summary>
	void Awake ()
	{
		instance = this;
		// Keeps the manager and its static mission state alive across scene loads, so Update keeps
		// checking the mission after a scene change.
		DontDestroyOnLoad (this.gameObject);
		// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch and a finished mission
		// both take the new-mission branch.
		if (!PlayerPrefs.HasKey ("haveQuestUncomplete") || PlayerPrefs.GetInt ("haveQuestUncomplete") == 0) {
			// Picks a fresh random mission and marks it as uncomplete.
			StartCoroutine (LoadNewMissions ());
		} else {
			// Restores the mission saved under currentMissionID, so an unfinished mission survives
			// a restart.
			StartCoroutine (GetCurrentMissionUnComplete ());
		}
		// Runs after the coroutine has started; with a plain file path it also runs after the
		// loader has already called Quest.ResetAll.
		Quest.InitData ();
	}

	/// <summary>
	/// Chooses a random mission from the XML, fills missions and typeMission, writes the
	/// description into two UI labels and saves the id with the uncomplete flag. In this file only
	/// Awake starts it.
	/// </summary>
	public IEnumerator LoadNewMissions ()
	{
		// Clears the Quest counters first, so progress toward the previous mission does not count
		// toward the new one.
		Quest.ResetAll ();
		string result = string.Empty;
		string filePath = System.IO.Path.Combine (Application.streamingAssetsPath, xmlName);
		Debug.Log ("path: " + filePath);
		// Paths with a URL scheme, such as StreamingAssets packed inside an archive, cannot be
		// opened with System.IO and must be fetched through WWW, which needs the yield below.
		if (filePath.Contains ("://")) {
			WWW www = new WWW (filePath);
			yield return www;

			// On a WWW error result stays an empty string and only the error is logged, so the
			// XElement.Parse below throws and the coroutine ends there.
			if (string.IsNullOrEmpty (www.error)) {
				result = www.text;
			} else {
				Debug.LogError ("Error reading file from path! " + www.error);
			}
		} else {
			// A plain file path is read synchronously, so this branch never yields.
			result = System.IO.File.ReadAllText (filePath);
		}

		// Each child of the root is one mission: an "id" attribute plus child elements read by
		// position 0 to 14, so their order in the file matters and their names are not checked.
		// int.Parse throws on any value that is not an integer.
		XElement xmlContent = XElement.Parse (result);

		var xmlElements = xmlContent.Elements ();
		totalMissions = xmlElements.Count ();
		// The integer overload of Random.Range excludes its upper bound, so with 49 missions the
		// index falls in 0 to 48.
		randomMissions = Random.Range (0, totalMissions);
		// Holds the chosen mission's child elements, indexed by position below.
		var xmlHelpElements = xmlElements.ElementAt (randomMissions).Elements ();
		missions = new QuestTemplate ();
		// The id is read from the attribute, not the position, and drives the type lookup and the
		// saved currentMissionID.
		missions._id = int.Parse (xmlElements.ElementAt (randomMissions).Attribute ("id").Value);
		missions._scoreCount = int.Parse (xmlHelpElements.ElementAt (0).Value);
		missions._perfectCount = int.Parse (xmlHelpElements.ElementAt (1).Value);
		missions._perfectInRow = int.Parse (xmlHelpElements.ElementAt (2).Value);
		missions._perfectStart = int.Parse (xmlHelpElements.ElementAt (3).Value);
		missions._gamePlayedCount = int.Parse (xmlHelpElements.ElementAt (4).Value);
		missions._timePlayed = int.Parse (xmlHelpElements.ElementAt (5).Value);
		missions._minScore = int.Parse (xmlHelpElements.ElementAt (6).Value);
		missions._mingamePlayed = int.Parse (xmlHelpElements.ElementAt (7).Value);
		missions._maxgamePlayed = int.Parse (xmlHelpElements.ElementAt (8).Value);
		missions._gameCountInASession = int.Parse (xmlHelpElements.ElementAt (9).Value);
		missions._timePlayInASession = int.Parse (xmlHelpElements.ElementAt (10).Value);
		missions._playWithMorePets = int.Parse (xmlHelpElements.ElementAt (11).Value);
		missions._scorePerSescond = int.Parse (xmlHelpElements.ElementAt (12).Value);
		missions._second = int.Parse (xmlHelpElements.ElementAt (13).Value);
		missions._description = xmlHelpElements.ElementAt (14).Value;



		// Must run after _id is set, since the mission type depends only on the id.
		typeMission = getCurrentTypeMission (missions._id);

		// Each label write is guarded separately, so a missing UI object or Text component is only
		// logged and the PlayerPrefs writes below still run.
		try {
			// The label shows "MISSION" on one line and the description, child element 14, on the
			// next.
			ManageUI.Instance._QuestMissionText.transform.GetChild (1).GetComponent<Text> ().text = "MISSION\n" + xmlHelpElements.ElementAt (14).Value;
		} catch (System.NullReferenceException e) {
			Debug.Log (e);
		}

		try {
			ManageUI.Instance._MissionProgress.transform.GetChild (0).GetComponent<Text> ().text = "MISSION\n" + xmlHelpElements.ElementAt (14).Value;
		} catch (System.NullReferenceException e) {
			Debug.Log (e);
		}
		// These two keys let the next Awake restore this same mission through
		// GetCurrentMissionUnComplete until CheckMission clears the flag.
		PlayerPrefs.SetInt ("currentMissionID", missions._id);
		PlayerPrefs.SetInt ("haveQuestUncomplete", 1);




	}

	/// <summary>
	/// Re-reads the XML and fills missions from the element whose id attribute equals the saved
	/// currentMissionID. It does not reset the Quest counters and does not touch the UI labels.
	/// </summary>
	public IEnumerator GetCurrentMissionUnComplete ()
	{
		string result = string.Empty;
		string filePath = System.IO.Path.Combine (Application.streamingAssetsPath, xmlName);
		Debug.Log ("path: " + filePath);
		if (filePath.Contains ("://")) {
			WWW www = new WWW (filePath);
			yield return www;

			if (string.IsNullOrEmpty (www.error)) {
				result = www.text;
			} else {
				Debug.LogError ("Error reading file from path! " + www.error);
			}
		} else {
			result = System.IO.File.ReadAllText (filePath);
		}

		XElement xmlContent = XElement.Parse (result);

		var xmlElements = xmlContent.Elements ();
		totalMissions = xmlElements.Count ();

		// A fresh template is made before the search, so if no id matches, missions keeps default
		// field values and typeMission keeps its previous value.
		missions = new QuestTemplate ();
		// The loop does not stop at the first match, so with duplicate ids the last matching
		// element is the one kept.
		for (int i = 0; i < totalMissions; i++) {
			// PlayerPrefs.GetInt returns 0 when currentMissionID is absent, so only an element
			// with id 0 would match in that case.
			if (int.Parse (xmlElements.ElementAt (i).Attribute ("id").Value) == PlayerPrefs.GetInt ("currentMissionID")) {
				var xmlHelpElements = xmlElements.ElementAt (i).Elements ();
				missions._id = int.Parse (xmlElements.ElementAt (i).Attribute ("id").Value);
				missions._scoreCount = int.Parse (xmlHelpElements.ElementAt (0).Value);
				missions._perfectCount = int.Parse (xmlHelpElements.ElementAt (1).Value);
				missions._perfectInRow = int.Parse (xmlHelpElements.ElementAt (2).Value);
				missions._perfectStart = int.Parse (xmlHelpElements.ElementAt (3).Value);
				missions._gamePlayedCount = int.Parse (xmlHelpElements.ElementAt (4).Value);
				missions._timePlayed = int.Parse (xmlHelpElements.ElementAt (5).Value);
				missions._minScore = int.Parse (xmlHelpElements.ElementAt (6).Value);
				missions._mingamePlayed = int.Parse (xmlHelpElements.ElementAt (7).Value);
				missions._maxgamePlayed = int.Parse (xmlHelpElements.ElementAt (8).Value);
				missions._gameCountInASession = int.Parse (xmlHelpElements.ElementAt (9).Value);
				missions._timePlayInASession = int.Parse (xmlHelpElements.ElementAt (10).Value);
				missions._playWithMorePets = int.Parse (xmlHelpElements.ElementAt (11).Value);
				missions._scorePerSescond = int.Parse (xmlHelpElements.ElementAt (12).Value);
				missions._second = int.Parse (xmlHelpElements.ElementAt (13).Value);
				missions._description = xmlHelpElements.ElementAt (14).Value;
				// typeMission is derived from the id the same way as in LoadNewMissions, so both
				// loaders leave the same state for CheckMission.
				typeMission = getCurrentTypeMission (missions._id);
				// Rewrites the same id and flag, which are already stored since this path runs
				// only when the flag was nonzero.
				PlayerPrefs.SetInt ("currentMissionID", missions._id);
				PlayerPrefs.SetInt ("haveQuestUncomplete", 1);


			}
		}

	}

	/// <summary>
	/// Drives the per-frame mission check; nothing is read or written outside active play.
	/// </summary>
	void Update ()
	{
		// Both conditions are required, so menus, pauses and the period before the game objects
		// are ready leave mission state untouched.
		if (Main.Instance.GameStatus == GameState.Playing && Main.Instance.initObj) {
			// The label is refreshed before the check, so on the frame a mission completes it is
			// written once more and then hidden.
			displayProgressMission ();
			CheckMission ();
		} 

	}

	/// <summary>
	/// Check xem mission da thanh cong hay chua.
	/// </summary>
	void CheckMission ()
	{
	
		// Once any case below sets the flag to 0, later frames skip the whole switch, so each
		// mission is awarded at most once. A new mission is picked only when LoadNewMissions runs
		// again. Every case follows the same pattern: compare a counter with the target, then
		// award, show the completed panel, clear the flag, hide progress and reset Quest.
		if (PlayerPrefs.GetInt ("haveQuestUncomplete") == 1) {
			switch (typeMission) {
			case TypeMission.GetScoreInOneGame:
				// Quest fields hold the running values of the current game or session, whereas the
				// PlayerPrefs keys used in other cases accumulate across launches.
				if (Quest._scoreCount >= missions._scoreCount) {	
					Debug.Log ("Mission complete!!");
					// Each completion awards 1 through InitScript before the UI is updated.
					InitScript.Instance.AddMission (1);			
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._scoreCount.ToString () + " / " + missions._scoreCount;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					// Clearing the flag is what makes the next Awake pick a new random mission
					// instead of restoring this one.
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					// Keeps the ManageUI toggle in step with the hidden panel and the button
					// sprite reset to state 0 just above.
					ManageUI.Instance.displayMissionProgress = false;
					// Resets the per-game counters so they start from zero toward the next
					// mission.
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetScoreTotal:
				// The total score comes from PlayerPrefs, so points earned in earlier launches
				// count toward this target.
				if (PlayerPrefs.GetInt ("totalScore") >= missions._scoreCount) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("totalScore").ToString () + " / " + missions._scoreCount;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetPerfectInOneGame:
				if (Quest._perfectCount >= missions._perfectCount) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._perfectCount.ToString () + " / " + missions._perfectCount;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetPerfectTotal:
			
				if (PlayerPrefs.GetInt ("totalPerfectCount") >= missions._perfectCount) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("totalPerfectCount").ToString () + " / " + missions._perfectCount;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetPerfectStart:
				// Uses the stored "perfectInStart" count, compared with the _perfectStart target.
				if (PlayerPrefs.GetInt ("perfectInStart") >= missions._perfectStart) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("perfectInStart").ToString () + " / " + missions._perfectStart;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetPerfectInARow:

				// Compared with Quest._perfectInRow, a value that changes during the game rather
				// than a stored total.
				if (Quest._perfectInRow >= missions._perfectInRow) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._perfectInRow.ToString () + " / " + missions._perfectInRow;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.PlayNumberGame:
				if (PlayerPrefs.GetInt ("gamePlayedCount") >= missions._gamePlayedCount) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("gamePlayedCount").ToString () + " / " + missions._gamePlayedCount;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.Play1GameInTime:
                // Uses Quest._timePlayed compared with the _timePlayed value read from child
                // element 5.
                if (Quest._timePlayed >= missions._timePlayed)
                {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._timePlayed.ToString () + " / " + missions._timePlayed;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetAtleastScoreInMoreGame:
				// All three conditions must hold. For example, with _minScore 100 and
				// _mingamePlayed 3 it needs a current Quest._minScore of at least 100, at least 3
				// games played and a stored totalMinScore of at least 300.
				if (Quest._minScore >= missions._minScore && PlayerPrefs.GetInt ("gamePlayedCount") >= missions._mingamePlayed && PlayerPrefs.GetInt ("totalMinScore") >= missions._minScore * missions._mingamePlayed) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					// Shows the qualifying game count as totalMinScore divided by _minScore with
					// integer division, so a total of 250 with a minimum of 100 shows "2 / 3".
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = (PlayerPrefs.GetInt ("totalMinScore") / missions._minScore).ToString () + " / " + missions._mingamePlayed;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.PlayMoreGameInSession:
				if (Quest._gameCountInASession >= missions._gameCountInASession) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._gameCountInASession.ToString () + " / " + missions._gameCountInASession;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.PlayMoreTimeInSession:
				if (Quest._timePlayInASession >= missions._timePlayInASession) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._timePlayInASession.ToString () + " / " + missions._timePlayInASession;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.PlayWithMorePet:
				// Needs the pet count and also the _mingamePlayed game threshold, though only the
				// pet count appears in the completion text.
				if (PlayerPrefs.GetInt ("playWithMorePet") >= missions._playWithMorePets && PlayerPrefs.GetInt ("gamePlayedCount") >= missions._mingamePlayed) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("playWithMorePet").ToString () + " / " + missions._playWithMorePets;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			case TypeMission.GetAtleastScoreInLesstime:
				// Passes when the score rate reaches its target and Quest._second is at or under
				// the time limit. Only the rate is shown in the completion text.
				if (Quest._scorePerSescond >= missions._scorePerSescond && Quest._second <= missions._second) {
					InitScript.Instance.AddMission (1);
					Debug.Log ("Mission complete!!");
					ManageUI.Instance._MissionCompetedText.transform.GetChild (0).GetComponent<Text> ().text = "Mission '' " + missions._description + " '' completed";
					ManageUI.Instance._MissionCompetedText.transform.GetChild (1).GetComponent<Text> ().text = Quest._scorePerSescond.ToString () + " / " + missions._scorePerSescond;
					StartCoroutine (ManageUI.Instance.DisplayMissionCompletedTextPanel ());
					PlayerPrefs.SetInt ("haveQuestUncomplete", 0);
					ManageUI.Instance._MissionProgress.SetActive (false);
					(ManageUI.Instance._DisplayMissionProgressBtn.GetComponent<Button> ()).image.sprite = ManageUI.Instance._progressBtnState [0];
					ManageUI.Instance.displayMissionProgress = false;
					Quest.ResetAll ();
				}
				break;
			}
		}
	}





	/// <summary>
	/// Writes "current / target" into the second child of the progress panel, using the same
	/// counter source per mission type as CheckMission.
	/// </summary>
	private void displayProgressMission ()
	{
		// Nothing is written once the mission is complete or when no flag is stored, since the
		// flag then reads as 0.
		if (PlayerPrefs.GetInt ("haveQuestUncomplete") == 1) {
			switch (typeMission) {
			case TypeMission.GetScoreInOneGame:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._scoreCount.ToString () + " / " + missions._scoreCount;
				break;
			case TypeMission.GetScoreTotal:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("totalScore").ToString () + " / " + missions._scoreCount;
				break;
			case TypeMission.GetPerfectInOneGame:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._perfectCount.ToString () + " / " + missions._perfectCount;
				break;
			case TypeMission.GetPerfectTotal:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("totalPerfectCount").ToString () + " / " + missions._perfectCount;
				break;
			case TypeMission.GetPerfectStart:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("perfectInStart").ToString () + " / " + missions._perfectStart;
				break;
			case TypeMission.GetPerfectInARow:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._perfectInRow.ToString () + " / " + missions._perfectInRow;
				break;
			case TypeMission.PlayNumberGame:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("gamePlayedCount").ToString () + " / " + missions._gamePlayedCount;
				break;
			case TypeMission.Play1GameInTime:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._timePlayed.ToString () + " / " + missions._timePlayed;
				break;
			case TypeMission.GetAtleastScoreInMoreGame:
				// Uses the same integer division as the completion text, so the count rises only
				// after each further _minScore points.
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = (PlayerPrefs.GetInt ("totalMinScore") / missions._minScore).ToString () + " / " + missions._mingamePlayed;
				break;
			case TypeMission.PlayMoreGameInSession:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._gameCountInASession.ToString () + " / " + missions._gameCountInASession;
				break;
			case TypeMission.PlayMoreTimeInSession:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._timePlayInASession.ToString () + " / " + missions._timePlayInASession;
				break;
			case TypeMission.PlayWithMorePet:
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = PlayerPrefs.GetInt ("playWithMorePet").ToString () + " / " + missions._playWithMorePets;
				break;
			case TypeMission.GetAtleastScoreInLesstime:
				// Shows only the score rate; the time limit checked in CheckMission is not
				// displayed.
				ManageUI.Instance._MissionProgress.transform.GetChild (1).GetComponent<Text> ().text = Quest._scorePerSescond.ToString () + " / " + missions._scorePerSescond;
				break;
			}
		}
	}

	/// <summary>
	/// Maps a mission id to its category by fixed id ranges tested in order, so the first matching
	/// range wins.
	/// </summary>
	TypeMission getCurrentTypeMission (int idMission)
	{
		// Ids outside every range stay None, and no case in CheckMission or displayProgressMission
		// handles None, so such a mission is neither shown nor completed.
		TypeMission type = TypeMission.None;
		// For example, id 12 fails the first three ranges and matches 11 to 15, giving
		// GetPerfectTotal.
		if (idMission >= 1 && idMission <= 3) {
			type = TypeMission.GetScoreInOneGame;
		} else if (idMission >= 4 && idMission <= 6) {
			type = TypeMission.GetScoreTotal;
		} else if (idMission >= 7 && idMission <= 10) {
			type = TypeMission.GetPerfectInOneGame;
		} else if (idMission >= 11 && idMission <= 15) {
			type = TypeMission.GetPerfectTotal;
		} else if (idMission >= 16 && idMission <= 20) {
			type = TypeMission.GetPerfectStart;
		} else if (idMission >= 21 && idMission <= 22) {
			type = TypeMission.GetPerfectInARow;
		} else if (idMission >= 23 && idMission <= 30) {
			type = TypeMission.PlayNumberGame;
		} else if (idMission >= 31 && idMission <= 33) {
			type = TypeMission.Play1GameInTime;
		} else if (idMission >= 34 && idMission <= 36) {
			type = TypeMission.GetAtleastScoreInMoreGame;
		} else if (idMission >= 36 && idMission <= 39) {
			type = TypeMission.PlayMoreGameInSession;
		} else if (idMission >= 40 && idMission <= 42) {
			type = TypeMission.PlayMoreTimeInSession;
		} else if (idMission >= 43 && idMission <= 44) {
			type = TypeMission.PlayWithMorePet;
		} else if (idMission >= 45 && idMission <= 49) {
			type = TypeMission.GetAtleastScoreInLesstime;
		}

		return type;
	}


}
