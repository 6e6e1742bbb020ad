/*
 * One row of the global leaderboard shows name, score and rank text. SetUpDisplay picks the
 * background by zero-based position. Positions 0 to 2 use _backgroundItem[0..2] and hide the rank,
 * positions above 2 use _backgroundItem[3] and show it, and a negative position changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalLBItem : MonoBehaviour
{
    /// <summary>
    /// Needs at least four sprites, one for each top-three position and one for all later ranks.
    /// </summary>
    public Sprite[] _backgroundItem;

    public Text _nameText;
    public Text _scoreText;
    public Text _rank;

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
