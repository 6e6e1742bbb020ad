/*
 * Fetches the global top scores and shows up to ten rows plus the player's own rank, name and
 * score. Enabling subscribes ReceiveData to HTTPControllerScript.OnReceived, loads the row prefab
 * once, blanks the player texts and any existing rows, then starts the request; disabling
 * unsubscribes. ReceiveData reads the shared HTTPControllerScript.data, parses its "data" array,
 * and fills rows by each entry's rank, creating a row under the grid the first time that rank
 * appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;



// global leaderboard
public class GlobalLBManager : MonoBehaviour
{

    public Transform _grid;
    public Text _meNameText,  _meScoreText, _meRankText;
    private UnityEngine.Object _itemLB;
    private GameObject _tempItem;

    /// <summary>
    /// The slot index is rank minus one; rows persist across enables and are only reset, not
    /// recreated.
    /// </summary>
    private GlobalLBItem[] _item = new GlobalLBItem[10];

    void OnEnable()
    {
        HTTPControllerScript.OnReceived += new HTTPControllerScript.ReceivedAction(ReceiveData);

        // load item
        if(_itemLB == null){
			Debug.Log (@"Load item leaderboard");
            _itemLB = Resources.Load("Prefabs/LeaderBoard/Global/GlobalLBItem");
        }

        _meNameText.text = string.Empty;
        _meScoreText.text = string.Empty;
        _meRankText.text = string.Empty;
        for(int i = 0; i < _item.Length; i++){
            if(_item[i] != null){
                _item[i].ResetData();
            }
        }

		Debug.Log (@"Load data");
		StartCoroutine(HTTPControllerScript.getTopScore(true));
    }

    public void OnDisable()
    {
        HTTPControllerScript.OnReceived -= new HTTPControllerScript.ReceivedAction(ReceiveData);
    }

    // data been received
    void ReceiveData()
    {
		string strData = HTTPControllerScript.data;
		// Drops the first character, then the second-to-last one, keeping the final character
		// before parsing.
		strData = strData.Remove(0, 1);		// remove characters from data string
		strData = strData.Remove ((strData.Length - 2), 1);
		JSONNode o = JSONNode.Parse (strData);
		JSONArray _array = o["data"].AsArray;
		foreach (JSONNode _item in _array.Childs) {
			int stt = _item["stt"].AsInt;
			if(_item["me"].AsBool == true){
				_meRankText.text = _item["stt"].Value;
				_meNameText.text = _item["name"].Value.Trim();
				_meScoreText.text = _item["score"].Value;

				int temp = int.Parse(_item["score"].Value);
				// The stored best score only rises: it is overwritten only when the server score
				// is larger.
				if(temp > PlayerPrefs.GetInt (@"BEST_SCORE")){
					PlayerPrefs.SetInt("BEST_SCORE", temp);
				}

			}

			// Ranks above ten are skipped; rank 10 fills slot 9.
			if(stt <= this._item.Length){
				if(this._item[stt-1] == null){
					_tempItem = (GameObject)GameObject.Instantiate(_itemLB);
					_tempItem.transform.SetParent(_grid);
					_tempItem.GetComponent <RectTransform>().localScale = new Vector3 (1, 1, 1); 
					this._item[stt-1] = _tempItem.GetComponent<GlobalLBItem>();
					this._item[(stt-1)].SetUpDisplay(stt-1);
				}
				this._item[(stt-1)].SetData(_item["name"].Value, _item["score"].Value, _item["stt"].Value);
			}
		}
    }
}
