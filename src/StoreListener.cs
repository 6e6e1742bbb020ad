using UnityEngine;
using OnePF;

/// <summary>
/// Hands a paid pack to TreasureManager: product id "N_coins" sets idPack to N.
/// </summary>
public class StoreListener : MonoBehaviour
{
	void OnEnable ()
	{
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
	}

	void OnDisable ()
	{
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
	}

	void OnPurchaseSucceeded (Purchase purchase)
	{
		TreasureManager.idPack = int.Parse (purchase.Sku.Substring (0, purchase.Sku.IndexOf ("_coins")));
	}
}
