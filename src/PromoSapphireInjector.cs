/*
 * Shows a doubled sapphire offer until it has been used once, then shows the normal amount. Each
 * enable runs Activate, which reads the saved promo flag and calls Hide or Show. Show subscribes
 * to purchase events and Hide unsubscribes. A "sapphire4" purchase credits the base amount, saves
 * the flag and hides the offer.
 */
using UnityEngine;
using System.Collections;

public class PromoSapphireInjector : MonoBehaviour {
	
	/// <summary>
	/// Guards the purchase subscription so that repeated Show or Hide calls add or remove the
	/// handler only once.
	/// </summary>
	private bool registered = false;
	
	public UILabel value;
	public GameObject promo;
	
	void Start () {
	
	}

	void OnEnable ()
	{
		StartCoroutine(Activate());
	}
	
	void Show ()
	{
		promo.gameObject.SetActive(true);
		value.text = "" + ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4] * 2;
		RegisterPurchase ();
	}

	void Hide ()
	{
		promo.gameObject.SetActive(false);
		value.text = "" + ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4];
		Unregister ();
	}

	IEnumerator Activate ()
	{
		if (Data.LoadPromo2()) {
			Hide ();
		} else {
			// When the offer is still open, Show runs one frame after enabling.
			yield return null;
			Show ();
		}
	}

	void RegisterPurchase ()
	{
		if (!registered) {
			AzureIAP.ProductBought += HandleProductBought;
			registered = true;
		}
	}

	void Unregister ()
	{
		if (registered) {
			AzureIAP.ProductBought -= HandleProductBought;
			registered = false;
		}
	}

	void HandleProductBought (string id)
	{
		switch (id) {
		case "sapphire4":
			PlayerController.Instance.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4]);
			Data.SavePromo2 ();
			Hide ();
			break;
		}
	}
}
