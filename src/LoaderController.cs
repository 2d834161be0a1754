/*
 * Spins a loading wheel 45 degrees every 0.1 seconds and animates the loading text with a
 * repeating cycle of zero to three trailing dots.
 */
using System.Collections;
using UnityEngine;

public class LoaderController : MonoBehaviour
{
    //FIELDS: *************************************************************************************
    public GameObject loadingObject;
    public TextMesh loadingText;
    private float speed = 200.0f;
    private int counter = 0;
    private float delay = DOT_DELAY;
    private string dots = string.Empty;
    [SerializeField]
    private string LOADING = "Updating leaderboard";
    public static readonly float DOT_DELAY = 0.5f;

    //UNITY METHODS: ******************************************************************************
    void Start()
    {
        StartCoroutine(RotateWheel());
    }

    private void Update()
    {
        // Without a text mesh, only the wheel animates.
        if (loadingText == null)
            return;
        

        delay -= Time.deltaTime;
        // Comparing with Epsilon catches the delay reaching or passing zero.
        if (delay < Mathf.Epsilon)
        {
            // Every 0.5 seconds the count goes 1, 2, 3, 0, so LOADING gains one, two, three and
            // then no dots.
            counter++;
            if (counter > 3)
            {
                counter = 0;
            }
            dots = string.Empty;
            for (var i = 0; i < counter; ++i)
            {
                dots += ".";
            }

            loadingText.text = LOADING + dots;
            delay = DOT_DELAY;
        }
        
    }

    IEnumerator RotateWheel()
    {
        while (true)
        {
            Vector3 eulers = loadingObject.transform.localEulerAngles;
            eulers.z -= 45;
            loadingObject.transform.localEulerAngles = eulers;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
