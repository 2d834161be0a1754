using UnityEngine;

/// <summary>
/// The same labels and Lock switching as UpgradeButton, built on GameButton.
/// </summary>
public class UpgradeButton3d : GameButton
{
	public TextMesh priceText;
	public TextMesh levelText;

	public GameObject[] lockObjects;
	public GameObject[] unlockObjects;

	public void Lock(bool value)
	{
		for (int i = 0; i < lockObjects.Length; i++)
		{
			lockObjects[i].SetActive(value);
		}
		
		for (int i = 0; i < unlockObjects.Length; i++)
		{
			unlockObjects[i].SetActive(!value);
		}
	}
	
}
