/*
 * Shows a 0–1 value as a percentage label and as a bar sized to that fraction of the test image's
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticBar : MonoBehaviour {

    public Image progressBar;
    public Image test;
    public TextMesh value;

    public void SetValue(float currentValue) {
        if (value != null)
        {
            // The cast truncates, so 0.456 shows "45".
            value.text = ((int)(currentValue * 100)).ToString();
        }

        float p = currentValue * test.rectTransform.sizeDelta.x;
        progressBar.rectTransform.sizeDelta = new Vector2(p, progressBar.rectTransform.sizeDelta.y);
    }

}
