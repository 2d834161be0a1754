/*
 * Init creates one GameObject that is kept across scene loads and carries this component; further
 * calls do nothing while it exists. Awake records the connection state, and Start then polls
 * reachability once a second for the object's lifetime.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Watches the connection and tells the ad manager when it comes or goes.
/// </summary>
public class NetworkChecker : MonoBehaviour
{
    private static NetworkChecker instance;
    private bool connected;

    public static void Init()
    {
        if (instance != null) return;
        GameObject go = new GameObject("NetworkChecker");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<NetworkChecker>();
    }

    void Awake()
    {
        connected = Application.internetReachability != NetworkReachability.NotReachable;
    }

    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            bool now = Application.internetReachability != NetworkReachability.NotReachable;
            if (now != connected)
            {
                connected = now;
                // Only a change is raised, so the state at startup is never sent.
                if (AdManager.NetworkStateChangedEvent != null) AdManager.NetworkStateChangedEvent(connected);
            }
        }
    }
}
