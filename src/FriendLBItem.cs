/*
 * One row of the friend leaderboard shows a name, score and rank and keeps a friend id. It loads
 * the avatar by id through a coroutine from FBController. SetUpDisplay chooses the row background
 * by position.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FriendLBItem : MonoBehaviour
{
    public string nameProf = string.Empty;
    private string newName = string.Empty;

    public Sprite[] _backgroundItem;

    public Image pictureProfile;
    public Text _nameText;
    public Text _scoreText;
    public Text _rank;

    public string idFriend;

    public void ResetData()
    {
        _nameText.text = string.Empty;
        _scoreText.text = string.Empty;
        _rank.text = string.Empty;
    }

    public void SetData(string name, string score, string rank)
    {
        _nameText.text = name;
        _scoreText.text = score;
        _rank.text = rank;
    }

    public void SetId(string id)
    {
        idFriend = id;
    }

    public void SetAvatar(string id)
    {
        StartCoroutine(FBController.LoadPictureEnumeratorByID(id, pictureProfile));
    }

    /// <summary>
    /// _number is the zero-based position: 0, 1 and 2 take _backgroundItem[0..2] and hide the rank,
    /// any value above 2 takes _backgroundItem[3] and shows it, and a negative value changes
    /// nothing. _backgroundItem needs at least four sprites.
    /// </summary>
    public void SetUpDisplay(int _number)
    {
        if (_number > 2)
        {
            _rank.gameObject.SetActive(true);
            this.GetComponent<Image>().sprite = _backgroundItem[3];

        }
        else if (_number == 2)
        {
            _rank.gameObject.SetActive(false);
            this.GetComponent<Image>().sprite = _backgroundItem[2];

        }
        else if (_number == 1)
        {
            _rank.gameObject.SetActive(false);
            this.GetComponent<Image>().sprite = _backgroundItem[1];

        }
        else if (_number == 0)
        {
            _rank.gameObject.SetActive(false);
            this.GetComponent<Image>().sprite = _backgroundItem[0];


        }
    }
}
