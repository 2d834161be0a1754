/*
 * Garage paint swatch: UpdateButton loads its price and colour for the selected car, and a touch
 * selects the colour when it is owned or free, otherwise starts buying it.
 */
using UnityEngine;

public class ColorButton : LockButton
{
	public GarageController garage;

	public SpriteRenderer color;

	public int id;

	public void UpdateButton()
	{
		if(TSVManager.instance == null)
		{
			return;
		}

		price = TSVManager.instance.GetColorPrice(GarageController.selectedCarIndex, id);
		priceText.text = price.ToString();



		// Weights paint 2 to 1 over specular, so red paint with white specular gives (1, 0.33,
		// 0.33).
		color.color = (2 * CarsData.instance.cars[GarageController.selectedCarIndex].paintColors[id] + 
        CarsData.instance.cars[GarageController.selectedCarIndex].specularColors[id]) / 3;
        SetAvailable(
			CarsData.carsInfo[GarageController.selectedCarIndex].colors[id] || price == 0
        );
	}

	public override void OnTouchUp()
	{
		if(available)
		{
			garage.SelectColor(this);	
		}
		else
		{
			garage.BuyColor(this);
		}
		
	}
	
}
