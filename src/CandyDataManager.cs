using UnityEngine;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// The candy list from StreamingAssets/Candy.xml (name, price in mission points, break effect
/// under Effect/CandyBreak/). Owned and selected state is kept in PlayerPrefs; the first candy of
/// the list is owned and selected until another one is chosen.
/// </summary>
public class CandyDataManager : MonoBehaviour
{
	public static CandyDataManager Instance;

	private const string OWNED_KEY = "CANDY_OWNED_";
	private const string SELECT_KEY = "CANDY_SELECTED";
	private string xmlName = "Candy.xml";

	private List<string> _names = new List<string> ();
	private Dictionary<string, int> _prices = new Dictionary<string, int> ();
	private Dictionary<string, string> _effects = new Dictionary<string, string> ();

	void Awake ()
	{
		Instance = this;

		XElement xmlContent = XElement.Parse (File.ReadAllText (Path.Combine (Application.streamingAssetsPath, xmlName)));
		foreach (XElement candy in xmlContent.Elements ()) {
			string candyName = (string)candy.Attribute ("name");
			_names.Add (candyName);
			_prices [candyName] = (int)candy.Attribute ("price");
			_effects [candyName] = (string)candy.Attribute ("effect");
		}
	}

	public bool CheckStatusOfCandy (string candyName)
	{
		return candyName == _names [0] || PlayerPrefs.GetInt (OWNED_KEY + candyName) == 1;
	}

	public bool CheckSelectOfCandy (string candyName)
	{
		return candyName == GetCurrentSelectCandy ();
	}

	public void UpdateDataWhenBuy (string candyName)
	{
		PlayerPrefs.SetInt (OWNED_KEY + candyName, 1);
	}

	public void UpdateDataWhenSelect (string candyName)
	{
		PlayerPrefs.SetString (SELECT_KEY, candyName);
	}

	public int GetPriceOfCandy (string candyName)
	{
		int price;
		return _prices.TryGetValue (candyName, out price) ? price : 0;
	}

	public string GetCurrentSelectCandy ()
	{
		if (PlayerPrefs.HasKey (SELECT_KEY) && _names.Contains (PlayerPrefs.GetString (SELECT_KEY))) {
			return PlayerPrefs.GetString (SELECT_KEY);
		}
		return _names [0];
	}

	public string GetCurrentEffect (string candyName)
	{
		string effect;
		return _effects.TryGetValue (candyName, out effect) ? effect : _effects [_names [0]];
	}
}
