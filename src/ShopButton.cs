/*
 * Store button that shows the price and reward for its purchase type and starts that purchase when
 * released.
 */
using UnityEngine;
using System;

public class ShopButton : Touchable
{
	public ShopManager.PurchaseType purchaseType;
	public TextMesh priceText;
	public TextMesh purchaseText;
	public Vector2 posTextFlagOnOff;
	public Vector2 posIconFlagOnOff;
	public GameObject Icon;
	

	void OnEnable()
	{
		// Refreshed on every enable, so texts follow price changes between openings.
		priceText.text = ShopManager.instance.GetPrice(purchaseType);
		if(purchaseText != null)
		{
			purchaseText.text = ShopManager.instance.GetReward(purchaseType).StringAmount;
		}
	}

	public override void OnTouchUp()
	{
		ShopManager.instance.Buy (purchaseType);
	}

	public void RefreshButton(string name)
	{
		// Only an exact enum member name switches the type; any other name keeps the current type,
		// but the texts are still refreshed.
		if (Enum.IsDefined (typeof(ShopManager.PurchaseType), name)) 
		{
			purchaseType = (ShopManager.PurchaseType)(Enum.Parse(typeof(ShopManager.PurchaseType), name));
		}
		
		priceText.text = ShopManager.instance.GetPrice(purchaseType);
		if(purchaseText != null)
		{
			purchaseText.text = ShopManager.instance.GetReward(purchaseType).StringAmount;
		}
	}

	public void SetTextPosition(bool isFlagOn)
	{
		// Without an icon nothing moves; purchaseText must be set when Icon is.
		if (Icon == null) 
		{
			return;
		}

		Vector3 posText = purchaseText.gameObject.transform.localPosition;
		Vector3 posIcon = Icon.transform.localPosition;
		if(isFlagOn)
		{
			// Each Vector2 holds two x positions, x for the flag on and y for the flag off; only
			// the local x changes.
			purchaseText.gameObject.transform.localPosition = new Vector3(posTextFlagOnOff.x, posText.y, posText.z);
			Icon.transform.localPosition = new Vector3(posIconFlagOnOff.x, posIcon.y, posIcon.z);
		}
		else
		{
			purchaseText.gameObject.transform.localPosition = new Vector3(posTextFlagOnOff.y, posText.y, posText.z);
			Icon.transform.localPosition = new Vector3(posIconFlagOnOff.y, posIcon.y, posIcon.z);
		}
	}
}
