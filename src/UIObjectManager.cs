using UnityEngine;
using DG.Tweening;

/// <summary>
/// Ends a round and brings the menu back, either from the pause panel's Back or, after a miss,
/// when the pet's die animation posts OnCandyShootFall.
/// </summary>
public class UIObjectManager : MonoBehaviour
{
    public static UIObjectManager Instance;

    // Where the in-game counters and the pause button wait off screen; taken from the scene
    // before any round has slid them in.
    private float _diamondCountPanelX;
    private float _missionCountPanelX;
    private float _pauseButtonX;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _diamondCountPanelX = ManageUI.Instance._diamondCountPanel.transform.localPosition.x;
        _missionCountPanelX = ManageUI.Instance._missionCountPanel.transform.localPosition.x;
        _pauseButtonX = ManageUI.Instance._pauseButton.transform.localPosition.x;

        this.RegisterListener(EvenID.OnCandyShootFall, (sender, param) =>
        {
            OnOverGame();
        });
    }

    public void OnOverGame()
    {
        if (Main.Instance._currentCandy != null)
        {
            Destroy(Main.Instance._currentCandy);
        }
        if (Main.Instance._currenMonster != null)
        {
            Destroy(Main.Instance._currenMonster);
        }

        // A tutorial left through Back ends here; a missed tutorial shot is ended by the candy.
        if (Main.Instance.HowToPlay)
        {
            Main.Instance.HowToPlay = false;
            Main.Instance._TutorialText.SetActive(false);
        }

        // The reverse of ManageUI.DisplayDiamondCountPanel and DisplayPauseBtn.
        ManageUI.Instance._diamondCountPanel.transform.DOLocalMoveX(_diamondCountPanelX, 0.3f);
        ManageUI.Instance._missionCountPanel.transform.DOLocalMoveX(_missionCountPanelX, 0.3f);
        ManageUI.Instance._pauseButton.transform.DOLocalMoveX(_pauseButtonX, 0.3f);

        ManageUI.Instance._QuestMissionText.SetActive(false);
        ManageUI.Instance._WarningMissionText.SetActive(false);
        ManageUI.Instance._MissionProgress.SetActive(false);
        ManageUI.Instance._MissionCompetedText.SetActive(false);
        ManageUI.Instance._DisplayMissionProgressBtn.SetActive(false);
        ManageUI.Instance.displayMissionProgress = false;

        Main.Instance.GameStatus = GameState.MainPlay;
    }
}
