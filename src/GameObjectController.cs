/*
 * Shows a list of objects one at a time on a schedule. All objects are hidden at start, and each
 * entry's time queues one switch. Each switch hides the previous object and shows the next, in
 * array order, whichever entry's delay fired it.
 */
using UnityEngine;

public class GameObjectController : MonoBehaviour
{
    public GameObjectWithTime[] GameObjectWithTime;
    int index;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < GameObjectWithTime.Length; i++)
            GameObjectWithTime[i].gameObject.SetActive(false);

        for (int i = 0; i < GameObjectWithTime.Length; i++)
            Invoke("SwitchObject", GameObjectWithTime[i].time);
    }

    void SwitchObject()
    {
        if (index > 0)
            GameObjectWithTime[index - 1].gameObject.SetActive(false);
        GameObjectWithTime[index].gameObject.SetActive(true);
        index++;
    }
}
