/*
 * Holds one decal's texture, icon and price; ApplyDecal puts the texture into a material's
 * _DecalTex slot.
 */
using UnityEngine;

[System.Serializable]
public class Decal
{
	public Texture DecalTexture;
	public Sprite DecalIcon;

	public int Price;

	public void ApplyDecal(Material material)
	{
		material.SetTexture("_DecalTex", DecalTexture);
	}

	public void ChangeIcon(SpriteRenderer sprite)
	{
		sprite.sprite = DecalIcon;
	}
}
