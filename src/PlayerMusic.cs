/*
 * Asks an Android Java plugin, through Unity's Android bridge, whether music is currently playing.
 */
using UnityEngine;

public class PlayerMusic : MonoBehaviour
{
    public static bool IsMusicActive()
    {
        AndroidJavaClass sender = new AndroidJavaClass("com.mivefen.ismusicactive.UnityPlugin");
        return sender.CallStatic<bool>("isMusicActive", new object[0]);
    }
}
