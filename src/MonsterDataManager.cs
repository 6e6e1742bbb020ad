using UnityEngine;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// The pet list from StreamingAssets/Monster.xml (name, price in diamonds). Owned and selected
/// state is kept in PlayerPrefs; the first pet of the list is owned and selected until another one
/// is chosen.
/// </summary>
public class MonsterDataManager : MonoBehaviour
{
	public static MonsterDataManager Instance;

	private const string OWNED_KEY = "MONSTER_OWNED_";
	private const string SELECT_KEY = "MONSTER_SELECTED";
	private string xmlName = "Monster.xml";

	private List<string> _names = new List<string> ();
	private Dictionary<string, int> _prices = new Dictionary<string, int> ();

	void Awake ()
	{
		Instance = this;

		XElement xmlContent = XElement.Parse (File.ReadAllText (Path.Combine (Application.streamingAssetsPath, xmlName)));
		foreach (XElement monster in xmlContent.Elements ()) {
			string monsterName = (string)monster.Attribute ("name");
			_names.Add (monsterName);
			_prices [monsterName] = (int)monster.Attribute ("price");
		}
	}

	public bool CheckStatusOfMonster (string monsterName)
	{
		return monsterName == _names [0] || PlayerPrefs.GetInt (OWNED_KEY + monsterName) == 1;
	}

	public bool CheckSelectOfMonster (string monsterName)
	{
		return monsterName == GetCurrentSelectMonster ();
	}

	public void UpdateDataWhenBuy (string monsterName)
	{
		PlayerPrefs.SetInt (OWNED_KEY + monsterName, 1);
	}

	public void UpdateDataWhenSelect (string monsterName)
	{
		PlayerPrefs.SetString (SELECT_KEY, monsterName);
	}

	public int GetPriceOfMonster (string monsterName)
	{
		int price;
		return _prices.TryGetValue (monsterName, out price) ? price : 0;
	}

	public string GetCurrentSelectMonster ()
	{
		if (PlayerPrefs.HasKey (SELECT_KEY) && _names.Contains (PlayerPrefs.GetString (SELECT_KEY))) {
			return PlayerPrefs.GetString (SELECT_KEY);
		}
		return _names [0];
	}
}
