/*
 * Keeps the main menu in step with Facebook login and ad-removal state. On enable and every frame,
 * it sets the login button's visibility and sprite, and once REMOVE_ADS is 1 it disables the fifth
 * panel button. Enabling also fetches Facebook requests, logs the screen and opens the leaderboard
 * after a new high score. Each step swallows NullReferenceException, so a missing object skips
 * only that step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class MainScreen : MonoBehaviour {
	void OnEnable(){
		if (FB.IsLoggedIn) {
			try {
				ManageUI.Instance._loginFbBtn.SetActive(false);
				ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
			} catch (NullReferenceException) {}
		} else {
			try {
				ManageUI.Instance._loginFbBtn.SetActive(true);
				ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[0];
			} catch (NullReferenceException) {}
		}

		if (PlayerPrefs.GetInt(@"REMOVE_ADS") == 1) {
			try {
				ManageUI.Instance._panelButtonBtn.transform.GetChild(4).GetComponent<Button>().interactable = false;
			} catch (NullReferenceException) {}
		}
		try {
			FBController.GetMyRequest ();
		} catch (NullReferenceException) {
		}

		try {
			GoogleAnalystics.instance.LogScreen(@"Main Menu !");		
		} catch (NullReferenceException) {
		}
		try {
			if (Main.Instance.getNewHightScore) {
				ManageUI.Instance.OpenLeaderBoard();
			}
		} catch (NullReferenceException) {
		}

		}

	void Update(){
		if (FB.IsLoggedIn) {
			try {
				ManageUI.Instance._loginFbBtn.SetActive(false);
				ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[1];
			} catch (NullReferenceException) {}
		} else {
			try {
				// Only the sprite is set here and the button is not reactivated, so once hidden it
				// stays hidden until OnEnable runs while logged out.
				ManageUI.Instance._loginFbBtn.GetComponent<Button>().image.sprite = ManageUI.Instance._loginFbState[0];
			} catch (NullReferenceException) {}
		}

		if (PlayerPrefs.GetInt(@"REMOVE_ADS") == 1) {
			try {
				ManageUI.Instance._panelButtonBtn.transform.GetChild(4).GetComponent<Button>().interactable = false;
			} catch (NullReferenceException) {}
		}
	}
}
