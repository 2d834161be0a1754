/*
 * Animates a sprite material as a repeating sweep. _Fill climbs from 0 to 1 at _Speed per second,
 * then _MinX climbs the same way, and when _MinX reaches 1 both reset to 0.
 */
using UnityEngine;
using UnityEngine.Sprites;

public class EkgSpike : MonoBehaviour {

    [SerializeField] float _Speed = 1.0f;

    float fillRatio = 0.0f;
    float minX = 0.0f;
    Material material;

    void Start()
    {
        material = GetComponent<SpriteRenderer>().material;
    }


    void Update()
    {
        fillRatio += Time.deltaTime * _Speed;

        if (fillRatio >= 1.0f)
        {
            minX += Time.deltaTime * _Speed;

            if (minX >= 1.0f)
            {
                minX = 0.0f;
                fillRatio = 0.0f;
            }
        }
        material.SetFloat("_Fill", fillRatio);
        material.SetFloat("_MinX", minX);
    }
}
