/// <summary>
/// The candy list from StreamingAssets/Candy.xml (name, price in mission points, break effect
/// under Effect/CandyBreak/).
/// </summary>
public class CandyDataManager : ShopDataManager
{
	public static CandyDataManager Instance;

	void Awake ()
	{
		Instance = this;
		Load ("Candy.xml", "CANDY");
	}

	public bool CheckStatusOfCandy (string candyName)
	{
		return IsOwned (candyName);
	}

	public bool CheckSelectOfCandy (string candyName)
	{
		return candyName == GetSelected ();
	}

	public int GetPriceOfCandy (string candyName)
	{
		return GetPrice (candyName);
	}

	public string GetCurrentSelectCandy ()
	{
		return GetSelected ();
	}

	public string GetCurrentEffect (string candyName)
	{
		return GetAttribute (candyName, "effect");
	}
}
