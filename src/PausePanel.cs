/*
 * Drives a pause overlay built from three sliding child panes: child 0 is the main pane, and
 * children 1 and 2 are confirmation panes that rest at x=800 until slid to x=0 while the main pane
 * moves to -800. The sound and music buttons flip the mute flag on the shared SoundBase and
 * MusicBase audio sources and swap their sprite, with index 0 meaning unmuted and 1 muted. Tweens
 * use SetUpdate(true) so they still play while Time.timeScale is 0. Confirming snaps every pane
 * off to x=800, raises hidePausePanel, sets timeScale back to 1 and hands off to Main or
 * UIObjectManager; eventPausePanelAnimation then clears the flag and deactivates the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class PausePanel : MonoBehaviour
{


	public Button sound;
	public Sprite[] _soundSprite;
	public Button music ;
	public Sprite[] _musicSprite;
	/// <summary>
	/// Runs on every show, so the sprites match whatever mute state the settings screen may have
	/// set in the meantime.
	/// </summary>
	void OnEnable (){
		if (SoundBase.Instance.GetComponent<AudioSource> ().mute) {
			sound.image.sprite = _soundSprite [1];
		} else {
			sound.image.sprite = _soundSprite [0];
		}
		if (MusicBase.Instance.GetComponent<AudioSource> ().mute) {
			music.image.sprite = _musicSprite [1];
		} else {
			music.image.sprite = _musicSprite [0];
		}
	}
	/// <summary>
	/// Takes effect at once but writes nothing to PlayerPrefs, so the change is kept only until
	/// SettingManager next loads the saved values.
	/// </summary>
	public void controlMusic ()
	{
	     if (MusicBase.Instance.GetComponent<AudioSource> ().mute) {
			MusicBase.Instance.GetComponent<AudioSource> ().mute= false;
			music.image.sprite = _musicSprite [0];
		} else {
			MusicBase.Instance.GetComponent<AudioSource> ().mute = true;
			music.image.sprite = _musicSprite [1];
		}
	}

	public void controlSound ()
	{
		if (SoundBase.Instance.GetComponent<AudioSource> ().mute) {
			SoundBase.Instance.GetComponent<AudioSource> ().mute=false;
			sound.image.sprite = _soundSprite [0];
		} else {
			SoundBase.Instance.GetComponent<AudioSource> ().mute = true;
			sound.image.sprite = _soundSprite [1];
		}
	}

	/// <summary>
	/// Both tweens take 0.5 s: the main pane leaves to x=-800 while the restart pane (child 1)
	/// arrives at x=0.
	/// </summary>
	public void DisplayRestart ()
	{
		transform.GetChild (0).DOLocalMoveX (-800f, 0.5f).SetUpdate(true);
		transform.GetChild (1).DOLocalMoveX (0, 0.5f).SetUpdate(true);
	}

	/// <summary>
	/// Exact reverse of DisplayRestart, returning child 1 to its resting x of 800.
	/// </summary>
	public void CancelRestart ()
	{
		transform.GetChild (0).DOLocalMoveX (0f, 0.5f).SetUpdate(true);
		transform.GetChild (1).DOLocalMoveX (800, 0.5f).SetUpdate(true);
	}

	/// <summary>
	/// Same swap as DisplayRestart but for the back pane, child 2.
	/// </summary>
	public void DisplayConfirmBack ()
	{
		transform.GetChild (0).DOLocalMoveX (-800f, 0.5f).SetUpdate(true);
		transform.GetChild (2).DOLocalMoveX (0, 0.5f).SetUpdate(true);
	}

	public void CancelConfirmBack ()
	{
		transform.GetChild (0).DOLocalMoveX (0f, 0.5f).SetUpdate(true);
		transform.GetChild (2).DOLocalMoveX (800, 0.5f).SetUpdate(true);
	}
	/// <summary>
	/// Positions are set directly rather than tweened, so all three panes are off at x=800 before
	/// the hide animation starts; y and z are kept as they are.
	/// </summary>
	public void ConfirmBack(){
		transform.GetChild (0).transform.localPosition = new Vector3 (800, transform.GetChild (0).transform.localPosition.y, transform.GetChild (0).transform.localPosition.z);
		transform.GetChild (1).transform.localPosition = new Vector3 (800, transform.GetChild (1).transform.localPosition.y, transform.GetChild (1).transform.localPosition.z);
		transform.GetChild (2).transform.localPosition = new Vector3 (800, transform.GetChild (2).transform.localPosition.y, transform.GetChild (2).transform.localPosition.z);
		ManageUI.Instance._pausePanel.GetComponent<Animator> ().SetBool ("hidePausePanel", true);
		// Restores normal time before leaving, because the tweens above were the only thing
		// running on unscaled time.
		Time.timeScale = 1;
		Main.Instance.initObj = false;
		UIObjectManager.Instance.OnOverGame ();
	}
	public void ConfirmRestart(){
		transform.GetChild (0).transform.localPosition = new Vector3 (800, transform.GetChild (0).transform.localPosition.y, transform.GetChild (0).transform.localPosition.z);
		transform.GetChild (1).transform.localPosition = new Vector3 (800, transform.GetChild (1).transform.localPosition.y, transform.GetChild (1).transform.localPosition.z);
		transform.GetChild (2).transform.localPosition = new Vector3 (800, transform.GetChild (2).transform.localPosition.y, transform.GetChild (2).transform.localPosition.z);
		ManageUI.Instance._pausePanel.GetComponent<Animator> ().SetBool ("hidePausePanel", true);
		Time.timeScale = 1;
		Main.Instance.initObj = false;
		Main.Instance.RestartGame ();
	}
	/// <summary>
	/// Resets the anchored positions, clears the bool raised by ConfirmBack or ConfirmRestart so
	/// the next show does not start hidden, and then deactivates the panel.
	/// </summary>
	public void eventPausePanelAnimation(){
		gameObject.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (800, 0);
		gameObject.transform.GetChild (1).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (800, 0);
		gameObject.transform.GetChild (2).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (800, 0);
		GetComponent<Animator> ().SetBool ("hidePausePanel", false);
		gameObject.SetActive (false);

	}
}
