/*
 * Plays the game's music and sound effects from one persistent object that other code reaches
 * through a static instance. Start adds one AudioSource per clip to this object. Each source's
 * volume is a global music or sound level, read from PlayerPrefs, times a multiplier set in the
 * inspector. The play methods use those sources directly, so they work only after Start has run.
 * The overtake, sharp-turn and gameplay-music methods rotate through clip arrays, using counters
 * kept between calls.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    private const string eventName = "V8";

    /// <summary>
    /// Set in Awake to whichever component awoke most recently; other code reaches the manager
    /// through it.
    /// </summary>
    public static SoundManager instance;

    public AudioClip menuMusic;
    public AudioClip buttonSound;
    public AudioClip hornSound;
    public AudioClip collisionSound;
    public AudioClip crashSound;
    public AudioClip doubleHornSound;
    public AudioClip policeSound;
    public AudioClip coinSound;
    public AudioClip coin2Sound;
    public AudioClip wheelSpinSound;
    public AudioClip crashLandingSound;
    public AudioClip[] gamePlayMusicAudioClips;
    public AudioClip[] overtakeSounds;
    public AudioClip[] sharpTurnSounds;

    /// <summary>
    /// When true, Update reapplies the inspector multipliers every frame, so edits made in play
    /// mode are heard at once.
    /// </summary>
    public bool changeValues;

    /// <summary>
    /// Multiplier on the global music or sound level; for example, a sound level of 0.5 and a
    /// multiplier of 1.6 give a source volume of 0.8.
    /// </summary>
    [Range(0, 2)]
    public float menuVolume;
    [Range(0, 2)]
    public float buttonVolume;
    [Range(0, 2)]
    public float hornVolume;
    [Range(0, 2)]
    public float collisionVolume;
    [Range(0, 2)]
    public float crashVolume;
    [Range(0, 2)]
    public float doubleHornVolume;
    [Range(0, 2)]
    public float coinVolume;
    [Range(0, 2)]
    public float gamePlayVolume;
    [Range(0, 2)]
    public float overtakeVolume;
    [Range(0, 2)]
    public float sharpTurnVolume;
    [Range(0, 2)]
    public float coin2Volume;
    [Range(0, 2)]
    public float wheelSpinVolume;
    [Range(0, 2)]
    public float crashLandingVolume;

    private AudioSource menuMusicSource;
    private AudioSource buttonSoundSource;
    private AudioSource hornAudioSource;
    private AudioSource collisionAudioSource;
    private AudioSource crashAudioSource;
    private AudioSource doubleHornAudioSource;
    private AudioSource overtakeAudioSource;
    private AudioSource sharpTurnAudioSource;
    private AudioSource coinAudioSource;
    private AudioSource gameMusicSource;
    private AudioSource coin2AudioSource;
    private AudioSource wheelSpinSource;
    private AudioSource crashLandingSource;

    /// <summary>
    /// Starting at -1 makes the first pre-incremented overtake or sharp-turn index 0; Start
    /// replaces the gameplay music index.
    /// </summary>
    private int gamePlayMusicIndex = -1;
    private int overtakeSoundIndex = -1;
    private int sharpTurnSoundIndex = -1;

    private float musicVolume;
    private float soundVolume;

    void Awake() {
        instance = this;
        // Keeps this object, and every AudioSource that Start adds to it, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        // Both levels default to 0.5 when nothing has been saved under these keys.
        musicVolume = PlayerPrefs.GetFloat("musicValue", 0.5f);
        soundVolume = PlayerPrefs.GetFloat("soundValue", 0.5f);

        // Each source is added to this same object and given its clip once; only the two music
        // sources and the horn loop.
        menuMusicSource = gameObject.AddComponent<AudioSource>();
        menuMusicSource.clip = menuMusic;
        menuMusicSource.loop = true;

        buttonSoundSource = gameObject.AddComponent<AudioSource>();
        buttonSoundSource.clip = buttonSound;
        buttonSoundSource.loop = false;

        hornAudioSource = gameObject.AddComponent<AudioSource>();
        hornAudioSource.clip = hornSound;
        hornAudioSource.loop = true;

        collisionAudioSource = gameObject.AddComponent<AudioSource>();
        collisionAudioSource.clip = collisionSound;
        collisionAudioSource.loop = false;

        crashAudioSource = gameObject.AddComponent<AudioSource>();
        crashAudioSource.clip = crashSound;
        crashAudioSource.loop = false;

        doubleHornAudioSource = gameObject.AddComponent<AudioSource>();
        doubleHornAudioSource.clip = doubleHornSound;
        doubleHornAudioSource.loop = false;

        overtakeAudioSource = gameObject.AddComponent<AudioSource>();
        // Element 0 must exist in the overtake, sharp-turn and gameplay arrays, or Start throws
        // before the later sources are created.
        overtakeAudioSource.clip = overtakeSounds[0];
        overtakeAudioSource.loop = false;

        sharpTurnAudioSource = gameObject.AddComponent<AudioSource>();
        sharpTurnAudioSource.clip = sharpTurnSounds[0];
        sharpTurnAudioSource.loop = false;

        coinAudioSource = gameObject.AddComponent<AudioSource>();
        coinAudioSource.clip = coinSound;
        coinAudioSource.loop = false;

        coin2AudioSource = gameObject.AddComponent<AudioSource>();
        coin2AudioSource.clip = coin2Sound;
        coin2AudioSource.loop = false;

        // The integer overload returns 0 up to Length minus one, so the first PlayGamePlayMusic
        // call starts at a random track.
        gamePlayMusicIndex = Random.Range(0, gamePlayMusicAudioClips.Length);
        gameMusicSource = gameObject.AddComponent<AudioSource>();
        gameMusicSource.clip = gamePlayMusicAudioClips[0];
        gameMusicSource.loop = true;

        wheelSpinSource = gameObject.AddComponent<AudioSource>();
        wheelSpinSource.clip = wheelSpinSound;
        wheelSpinSource.loop = false;

        crashLandingSource = gameObject.AddComponent<AudioSource>();
        crashLandingSource.clip = crashLandingSound;
        crashLandingSource.loop = false;

        // Volumes are applied last because both setters write to sources that must already exist.
        SetMusicVolume(PlayerPrefs.GetFloat("musicValue", 0.5f));
        SetSoundVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));
    }

    /// <summary>
    /// Stores the global effects level and multiplies it into each effect source; calling this
    /// before Start throws, since the sources are not yet created.
    /// </summary>
    public void SetSoundVolume(float volume)
    {
        soundVolume = volume;
        buttonSoundSource.volume = soundVolume * buttonVolume;
        hornAudioSource.volume = soundVolume * hornVolume;
        collisionAudioSource.volume = soundVolume *  collisionVolume;
        crashAudioSource.volume = soundVolume * crashVolume;
        doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
        overtakeAudioSource.volume = soundVolume * overtakeVolume;
        sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
        coinAudioSource.volume = soundVolume * coinVolume;
        coin2AudioSource.volume = soundVolume * coin2Volume;
        wheelSpinSource.volume = soundVolume * wheelSpinVolume;
        crashLandingSource.volume = soundVolume * crashLandingVolume;
    }

    public void SetMusicVolume(float volume)
    {
        musicVolume = volume;
        menuMusicSource.volume = musicVolume * menuVolume;           
        gameMusicSource.volume = musicVolume * gamePlayVolume;
    }

    void Update() {
        // Applies the same products as the two setters, so the stored levels stay the base values.
        if (changeValues) {
            menuMusicSource.volume = musicVolume * menuVolume;
            buttonSoundSource.volume = soundVolume * buttonVolume;
            hornAudioSource.volume = soundVolume * hornVolume;
            collisionAudioSource.volume = soundVolume * collisionVolume;
            crashAudioSource.volume = soundVolume * crashVolume;
            doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
            overtakeAudioSource.volume = soundVolume * overtakeVolume;
            sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
            coinAudioSource.volume = soundVolume * coinVolume;
            gameMusicSource.volume = musicVolume * gamePlayVolume;
            coin2AudioSource.volume = soundVolume * coin2Volume;
            crashLandingSource.volume = soundVolume * crashLandingVolume;
        }
    }

    public void PlayMenuMusic() {
        // The isPlaying check keeps a repeated call from restarting the looping track.
        if (!menuMusicSource.isPlaying)
            menuMusicSource.Play();
    }

    public void StopMenuMusic() {
        menuMusicSource.Stop();
    }

    public void PlayGamePlayMusic() {
        // A new gameplay track starts only while menu music is silent.
        if (!menuMusicSource.isPlaying)
        {
            // Post-increment uses the current index and then advances it; with three clips and a
            // start of 2, successive calls play clips 2, 0, 1.
            gameMusicSource.clip = gamePlayMusicAudioClips[(gamePlayMusicIndex++) % gamePlayMusicAudioClips.Length];
            gameMusicSource.Play();
        }
    }

    public void StopGamePlayMusic() {
        gameMusicSource.Stop();
    }

    public void PlayButtonSound() {
        buttonSoundSource.Play();
    }

    public void PlayCollisionSound() {
        collisionAudioSource.Play();
    }

    public void PlayCrashLandingSound() {
        crashLandingSource.Play();
    }

    public void PlayHornSound() {
        // Outside daily race mode this only stops the horn source; in daily race it swaps in the
        // police clip and restarts it from zero, where it loops until StopHornSound.
        if (Global.playModeType != Global.PlayModeType.daily_race) {
            hornAudioSource.Stop();
        } else
        {
            hornAudioSource.clip = policeSound;
            hornAudioSource.time = 0;
            hornAudioSource.Play();
        }
    }

    public void StopHornSound() {
        hornAudioSource.Stop();
    }

    public void PlayCrashSound() { 
        crashAudioSource.Play();
    }

    public void PlayDoubleHornSound() {
        doubleHornAudioSource.Play();
    }

    public void PlayOvertakeSound() {
        // Pre-increment from -1 makes the first index 0; with three clips, successive calls play
        // 0, 1, 2, 0 and restart the source each time.
        overtakeAudioSource.clip = overtakeSounds[(overtakeSoundIndex += 1) % overtakeSounds.Length];
        overtakeAudioSource.Play();
    }

    public void PlaySharpTurnSound() {
        // Unlike overtakes, a new sharp-turn clip is chosen only after the previous one has
        // finished, so rapid calls do not advance the rotation.
        if (!sharpTurnAudioSource.isPlaying)
        {
            sharpTurnAudioSource.clip = sharpTurnSounds[(sharpTurnSoundIndex += 1) % sharpTurnSounds.Length];
            sharpTurnAudioSource.Play();
        }
    }

    public void PlayCoinSound() {
        coinAudioSource.Play();
    }

    public void PlayCoin2Sound() {
        coin2AudioSource.Play();
    }

    public float GetCoinSoundLength() {
        // Duration in seconds, read from the clip rather than from its source.
        return coinSound.length;
    }

    public void PlayWheelSpinSound() {
        wheelSpinSource.Play();
    }

    public void PlayBrakeSound()
    {
        // Shares the sharp-turn source and always uses its second clip without touching the
        // rotation counter, so it needs at least two clips and cuts off any turn sound.
        sharpTurnAudioSource.clip = sharpTurnSounds[1];
        sharpTurnAudioSource.Play();
    }
}
