/*
 * Closes the application on request, and its hide handler parks the child pane, clears
 * hideQuitPanel, deactivates itself and re-shows ManageUI's scroll view and button bar.
 */
using UnityEngine;
using DG.Tweening;
public class QuitGame : MonoBehaviour {

	public void ApplyQuitGame(){
		Application.Quit ();
	}
	public void eventQuitAnimation(){
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		GetComponent<Animator> ().SetBool ("hideQuitPanel", false);
		gameObject.SetActive (false);
		ManageUI.Instance._scrollRect.SetActive (true);
		ManageUI.Instance._panelButtonBtn.SetActive (true);
	}
}
