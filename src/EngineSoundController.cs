/*
 * Wraps the Fabric sound pack engine calls for the single event V8 behind a singleton that Awake
 * sets. Callers drive the engine audio through its RPM, load and volume.
 */
using UnityEngine;

public class EngineSoundController : MonoBehaviour
{
    public static EngineSoundController instance;
    private const string eventName = "V8";
    
    void Awake()
    {
        instance = this;
    }

    public void SetVolume(float soundVolume)
    {
        Fabric.SoundPack.Engine.SetVolume(eventName, soundVolume);
    }

    /// <summary>
    /// Starts the event, then sets RPM and a light 0.1 load; ResumeEngine calls Start alone,
    /// without setting RPM or load.
    /// </summary>
    public void StartEngine(float RPM)
    {
        Fabric.SoundPack.Engine.Start(eventName);
        Fabric.SoundPack.Engine.SetRPM(eventName, RPM);
        Fabric.SoundPack.Engine.SetLoad(eventName, 0.1f);
    }
    
    public void StopEngine()
    {
        Fabric.SoundPack.Engine.Stop(eventName);
    }

    public void ResumeEngine()
    {
        Fabric.SoundPack.Engine.Start(eventName);
    }

    public void SetRPM(float RPM)
    {
        Fabric.SoundPack.Engine.SetRPM(eventName, RPM);
    }

    public void SetLoad(float loadValue)
    {
        Fabric.SoundPack.Engine.SetLoad(eventName, loadValue);
    }
}
