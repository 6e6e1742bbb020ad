using UnityEngine;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// A shop list from StreamingAssets (each item's name, price and any other attributes). Owned and
/// selected state is kept in PlayerPrefs under the list's key; the first item of the list is owned
/// and selected until another one is chosen.
/// </summary>
public class ShopDataManager : MonoBehaviour
{
	private string _ownedKey;
	private string _selectKey;
	private string _first;
	private Dictionary<string, XElement> _items = new Dictionary<string, XElement> ();

	protected void Load (string xmlName, string key)
	{
		_ownedKey = key + "_OWNED_";
		_selectKey = key + "_SELECTED";
		foreach (XElement item in XElement.Parse (File.ReadAllText (Path.Combine (Application.streamingAssetsPath, xmlName))).Elements ()) {
			string itemName = (string)item.Attribute ("name");
			_first = _first ?? itemName;
			_items [itemName] = item;
		}
	}

	protected bool IsOwned (string itemName)
	{
		return itemName == _first || PlayerPrefs.GetInt (_ownedKey + itemName) == 1;
	}

	public void UpdateDataWhenBuy (string itemName)
	{
		PlayerPrefs.SetInt (_ownedKey + itemName, 1);
	}

	public void UpdateDataWhenSelect (string itemName)
	{
		PlayerPrefs.SetString (_selectKey, itemName);
	}

	protected int GetPrice (string itemName)
	{
		XElement item;
		return _items.TryGetValue (itemName, out item) ? (int)item.Attribute ("price") : 0;
	}

	protected string GetSelected ()
	{
		string selected = PlayerPrefs.GetString (_selectKey);
		return _items.ContainsKey (selected) ? selected : _first;
	}

	// The item's attribute; the first item's for a name not in the list.
	protected string GetAttribute (string itemName, string attribute)
	{
		XElement item;
		return (string)(_items.TryGetValue (itemName, out item) ? item : _items [_first]).Attribute (attribute);
	}
}
