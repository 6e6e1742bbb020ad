/*
 * Drives the treasure panel: a rewarded-video button shown only when an AdBuddiz video is ready,
 * in-app pack purchases through OpenIAB, and gem grants per pack. Purchase results arrive through
 * the static idPack, which LateUpdate applies and then resets.
 */
using UnityEngine;
using OnePF;
using UnityEngine.UI;

public class TreasureManager : MonoBehaviour
{
	public Button watchVideoBtn;

	public static TreasureManager Instance { get; private set; }
	public static int idPack = 0;
	private void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		if (AdBuddizBinding.RewardedVideo.IsReadyToShow ()) {
			watchVideoBtn.gameObject.SetActive (true);
		} else {
			watchVideoBtn.gameObject.SetActive (false);
		}
	}

	void LateUpdate() {
		// 0 is the idle value, so an idPack of 0 grants nothing here; for example, idPack 3 adds
		// 1100 gems once and is then reset.
		if (idPack != 0) {
			BuyItemSuccessed (idPack);
			idPack = 0;
		}
	}

	public void WatchVideoToCoin ()
	{
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		if (AdBuddizBinding.RewardedVideo.IsReadyToShow ()) {
			AdsBuddizController.instance.ShowVideoWard ();
		}
	}

	public void BuyItem (int idPack)
	{
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
		// Product ids are the pack number plus "_coins", so pack 2 becomes "2_coins".
		OpenIAB.purchaseProduct (idPack + "_coins", "");
	}

	public void BuyItemSuccessed (int idPack)
	{
		GoogleAnalystics.instance.LogScreen ("Buy Inapp pack " + idPack);
		switch (idPack) {
		case 0:
			InitScript.Instance.AddGem (0);
			break;
		case 1:
			InitScript.Instance.AddGem (200);
			break;
		case 2:
			InitScript.Instance.AddGem (525);
			break;
		case 3:
			InitScript.Instance.AddGem (1100);
			break;
		case 4:
			InitScript.Instance.AddGem (1725);
			break;
		// Unknown pack ids grant nothing and log an error.
		default:
			Debug.LogError ("Không rõ package id: " + idPack);
			break;
		}
	}

	public void eventTreasureManagerAnimation ()
	{
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000, 0);
		GetComponent<Animator>().SetBool("hideTreasurePanel", false);
		gameObject.SetActive(false);
		ManageUI.Instance._scrollRect.SetActive(true);
		ManageUI.Instance._panelButtonBtn.SetActive(true);
	}
}
