/*
 * Hide handler for the remove-ads panel: it parks the child pane, clears hideRemoveAds, and
 * restores ManageUI's scroll view and buttons; buying only asks ManageUI to close it.
 */
using UnityEngine;

public class RemoveAdsManager : MonoBehaviour {

	public void eventRemoveAdsAnimation(){
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		GetComponent<Animator> ().SetBool ("hideRemoveAds", false);
		gameObject.SetActive (false);
		ManageUI.Instance._scrollRect.SetActive (true);
		ManageUI.Instance._panelButtonBtn.SetActive (true);
	}
	public void BuyRemoveAds(){
		ManageUI.Instance.CloseRemoveAds ();
	}
}
