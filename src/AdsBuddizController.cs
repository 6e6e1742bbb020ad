using UnityEngine;
using DG.Tweening;

public class AdsBuddizController : MonoBehaviour
{
	public static AdsBuddizController instance;

	private bool isShowVideoNow;

	void Awake ()
	{

		//Destroy singleton duplicates
		if (instance) {
			DestroyImmediate (gameObject);
		} else {
			//Assign singleton
			DontDestroyOnLoad (gameObject);
			instance = this;
			
		}



	}


	void Start ()
	{
    
		// Logs option : helps understanding how our Unity SDK is working.
		AdBuddizBinding.SetLogLevel (AdBuddizBinding.ABLogLevel.Info);
        
		// Mandatory : Set your PublisherKey (found in Google Play or specified in Installation guide.
		AdBuddizBinding.SetAndroidPublisherKey ("YOUR_ADBUDDIZ_PUBLISHER_KEY");

		// Get ready as soon as possible the video ads when it is possible
		AdBuddizBinding.RewardedVideo.Fetch ();
	}

	void OnEnable ()
	{

		// Add Listener for all events raised for rewardable video
		AdBuddizRewardedVideoManager.didFetch += DidFetch;
		AdBuddizRewardedVideoManager.didFail += DidFail;
		AdBuddizRewardedVideoManager.didComplete += DidComplete;
		AdBuddizRewardedVideoManager.didNotComplete += DidNotComplete;
        
	}
    
	void OnDisable ()
	{
		// Remove Listener for all events raised for rewardable video
		AdBuddizRewardedVideoManager.didFetch -= DidFetch;
		AdBuddizRewardedVideoManager.didFail -= DidFail;
		AdBuddizRewardedVideoManager.didComplete -= DidComplete;
		AdBuddizRewardedVideoManager.didNotComplete -= DidNotComplete;
        
	}
    
	// Available callbacks

	void DidFetch ()
	{
		Debug.Log ("Unity: DidFetch");
		if (isShowVideoNow) {
			isShowVideoNow = false;
			AdBuddizBinding.RewardedVideo.Show ();
		}
	}
    
	void DidFail (string adBuddizError)
	{
	}
    
	void DidComplete ()
	{
		AdBuddizBinding.RewardedVideo.Fetch ();

        if(ManageUI.Instance.skipMission)
        {
            ManageUI.Instance._DisplayMissionProgressBtn.SetActive(false);
            ManageUI.Instance.skipMission = false;

            PlayerPrefs.SetInt("haveQuestUncomplete", 0);

            
            ManageUI.Instance._WarningMissionText.transform.DOLocalMoveY(-800, 0.5f).OnComplete(Main.Instance.InitGameObject);
           
            
        }
        else
        {
            InitScript.Instance.AddGem(20);
        }


	}
    
	void DidNotComplete ()
	{
		AdBuddizBinding.RewardedVideo.Fetch ();

 

	}

	//function use for addbuduizz video reward
	internal void ShowVideoWard ()
	{
		Debug.Log ("show video addbuduizz");
		if (AdBuddizBinding.RewardedVideo.IsReadyToShow()) {

            
			AdBuddizBinding.RewardedVideo.Show ();
			Debug.Log ("show video addbuduizz thanh cong");
            
		} else {
			Debug.Log ("show video addbuduizz that bai");
			AdBuddizBinding.RewardedVideo.Fetch ();
			isShowVideoNow = true;
		}


	}
   
}
