/*
 * Fades a list of objects in one at a time on a schedule. Each object starts fading to alpha 0
 * over one second, and each entry's time queues a switch. A switch fades the previous object out
 * and the next in, in array order. GameObjectWithTime pairs an object with its delay in seconds
 * and also serves GameObjectController.
 */
using UnityEngine;

public class GameObjectFadeController : MonoBehaviour
{

    public GameObjectWithTime[] GameObjectWithTime;
    int index;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < GameObjectWithTime.Length; i++)
            iTween.FadeTo(GameObjectWithTime[i].gameObject, iTween.Hash("alpha", 0.0f, "time", 1f));

        for (int i = 0; i < GameObjectWithTime.Length; i++)
            Invoke("SwitchObject", GameObjectWithTime[i].time);
    }

    void SwitchObject()
    {
        if (index > 0)
            iTween.FadeTo(GameObjectWithTime[index - 1].gameObject, iTween.Hash("alpha", 0.0f, "time", 1f));
        iTween.FadeTo(GameObjectWithTime[index].gameObject, iTween.Hash("alpha", 1.0f, "time", 1f));
        index++;
    }
}

[System.Serializable]
public class GameObjectWithTime
{
    public GameObject gameObject;
    public float time;
}
