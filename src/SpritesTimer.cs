/*
 * Swaps a sprite renderer between two inspector-assigned sprites, writing the sprite only when it
 * differs from the current one.
 */
using UnityEngine;

public class SpritesTimer : MonoBehaviour
{
    [SerializeField]
    private Sprite red = null;
    [SerializeField]
    private Sprite green = null;
    [SerializeField]
    private SpriteRenderer renderer;

    public void ChangeToRed()
    {
        if (renderer.sprite != red) { renderer.sprite = red; }
    }
    public void ChangeToGreen()
    {
        if (renderer.sprite != green) { renderer.sprite = green; }
    }
}
