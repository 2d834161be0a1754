/*
 * StartShining shows the glint and runs the Shine coroutine, which sweeps it along x and then
 * waits, over and over, until StopShining stops it and hides it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A glint that sweeps across the rewarded-ad button while an ad is on offer.
/// </summary>
public class ShineAdButton : MonoBehaviour
{
    public Transform shine;
    public float fromX = -100f;
    public float toX = 100f;
    public float sweepTime = 0.5f;
    public float pause = 2f;

    public void StartShining()
    {
        shine.gameObject.SetActive(true);
        // Stopping first keeps a repeated call from running two sweeps at once.
        StopCoroutine("Shine");
        StartCoroutine("Shine");
    }

    public void StopShining()
    {
        StopCoroutine("Shine");
        shine.gameObject.SetActive(false);
    }

    IEnumerator Shine()
    {
        while (true)
        {
            for (float t = 0; t < sweepTime; t += Time.deltaTime)
            {
                Vector3 p = shine.localPosition;
                // With the defaults, t = 0.25 of 0.5 puts x at 0; the loop ends before t /
                // sweepTime reaches 1.
                p.x = Mathf.Lerp(fromX, toX, t / sweepTime);
                shine.localPosition = p;
                yield return null;
            }
            yield return new WaitForSeconds(pause);
        }
    }
}
