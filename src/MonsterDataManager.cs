/// <summary>
/// The pet list from StreamingAssets/Monster.xml (name, price in diamonds).
/// </summary>
public class MonsterDataManager : ShopDataManager
{
	public static MonsterDataManager Instance;

	/// <summary>
	/// Awake loads Monster.xml under the key "MONSTER", so ownership and selection live in
	/// PlayerPrefs apart from the candy list.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		Load ("Monster.xml", "MONSTER");
	}

	public bool CheckStatusOfMonster (string monsterName)
	{
		return IsOwned (monsterName);
	}

	/// <summary>
	/// GetSelected falls back to the list's first pet, so that pet reads as selected until another
	/// is chosen.
	/// </summary>
	public bool CheckSelectOfMonster (string monsterName)
	{
		return monsterName == GetSelected ();
	}

	public int GetPriceOfMonster (string monsterName)
	{
		return GetPrice (monsterName);
	}

	public string GetCurrentSelectMonster ()
	{
		return GetSelected ();
	}
}
