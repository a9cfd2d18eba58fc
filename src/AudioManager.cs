/*
 * A persistent singleton that plays the game's sound effects and background music through several
 * AudioSources. The soundOn and musicOn flags gate the sounds and are loaded from and saved to
 * PlayerPrefs. Effect methods pick a clip, often at random from an array, and play it on a shared
 * source, so a new sound on that source cuts off the one before it. Music is muted through
 * soundtrack volume (0 or 0.2) rather than stopped, and Update starts a random new track whenever
 * the last one ends. startSlow and endSlow work as a pair: the first starts the looping
 * slow-motion sound and the second stops it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public static AudioManager instance;

    public bool soundOn;
    public bool musicOn;
    public AudioClip buttonClip;
    public AudioClip scrollClip;
    public AudioClip menuClip;
    public AudioClip gameClip;
    public AudioClip bossMusic;
    public AudioClip startingClip;
    public AudioClip endingClip;
    public AudioClip shieldClip;
    public AudioClip lightningClip;
    public AudioClip slowClip;
    public AudioClip slowEnd;
    public AudioClip slowContinuedClip;
    public AudioClip[] axeHitClips;
    public AudioClip[] swordHitClips;
    public AudioClip[] unarmedHitClips;
    public AudioClip[] clawHitClips;
    public AudioClip[] daggerHitClips;
    public AudioClip[] polearmHitClips;
    public AudioClip[] thugScreamClips;
    public AudioClip[] blinkerScreamClips;
    public AudioClip[] bruteScreamClips;
    public AudioClip[] swingClips;
    public AudioClip[] weaponFireClips;
    public AudioClip[] weaponShockClips;
    public AudioClip[] soundtrackList;
    public int currentSoundtrackIndex;
    /// <summary>
    /// Set by Initialize from this object's own AudioSource; button and scroll sounds play through
    /// it.
    /// </summary>
    private AudioSource audioSource;
    public AudioSource hitSource;
    public AudioSource swingSource;
    public AudioSource weaponEffectSource;
    public AudioSource soundtrackSource;
    public AudioSource effect1Source;
    public AudioSource effect2Source;

    private string activeSoundTrack;
    /// <summary>
    /// Set by startSlow and endSlow even when sound is off.
    /// </summary>
    public bool isSlowOn;

	// Use this for initialization
    void Awake()
    {
        // A duplicate destroys itself, so only the first instance runs Initialize.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            Initialize();
        }
    }

    /// <summary>
    /// Flips the flag, saves it as 1 or 0, and returns the new state. It only affects sounds
    /// started after the call.
    /// </summary>
    public bool toggleSound()
    {
        soundOn = !soundOn;

        if (soundOn)
        {
            PlayerPrefs.SetInt("soundOn", 1);
        }
        else
        {
            PlayerPrefs.SetInt("soundOn", 0);
        }

        return soundOn;
    }

    public bool toggleMusic()
    {
        musicOn = !musicOn;

        if (musicOn)
        {

            // 0.2 is the music volume used whenever music is on, here and in Initialize.
            soundtrackSource.volume = 0.2f;
            PlayerPrefs.SetInt("musicOn", 1);

        }
        else
        {
            soundtrackSource.volume = 0f;
            PlayerPrefs.SetInt("musicOn", 0);
        }
        return musicOn;
    }

    public void Initialize()
    {
        // This must run before playButtonSound or playScrollSound, because it fills audioSource.
        audioSource = this.GetComponent<AudioSource>();

        // Missing keys default to 1, so sound and music both start on.
        soundOn = PlayerPrefs.GetInt("soundOn", 1) == 1;
        musicOn = PlayerPrefs.GetInt("musicOn", 1) == 1;

        if (musicOn)
        {
            soundtrackSource.volume = 0.2f;
        }
        else
        {
            soundtrackSource.volume = 0f;
        }
    }

    public void playButtonSound()
    {
        if (soundOn)
        {
            audioSource.clip = buttonClip;
            audioSource.Play();
        }
    }

    public void playScrollSound()
    {
        if (soundOn)
        {
            audioSource.clip = scrollClip;
            audioSource.Play();
        }
    }

    public void playSwingSound(int weaponType)
    {
        if (soundOn)
        {
            swingSource.clip = swingClips[Random.Range(0, swingClips.Length)];
            swingSource.Play();
        }
    }

    public void PlaySwing()
    {
        if (soundOn)
        {
            swingSource.clip = swingClips[Random.Range(0, swingClips.Length)];
            swingSource.Play();
        }
    }

    public void playHitSound()
    {
        if (soundOn)
        {
            // The hit sounds depend on the item equipped in category 0. Its subCategory picks the
            // array, for example 2 gives swordHitClips. Subcategory 0 gives claw sounds for any
            // item except "fist1", and any subcategory outside 0 to 4 keeps the unarmed sounds.
            SetupManager.Item item = SetupManager.items[(string)SetupManager.data.itemCategories[0].equippedItemId];
            int subCategoryId = item.subCategory;
            bool fist = item.id == "fist1";
            AudioClip[] hitClips = unarmedHitClips;
            switch (subCategoryId)
            {
                case 0:     // switch case for unarmed category
                    if (!fist)
                    {
                        hitClips = clawHitClips;
                    }
                    break;

                case 1:
                    hitClips = daggerHitClips;
                    break;

                case 2:
                    hitClips = swordHitClips;
                    break;

                case 3:
                    hitClips = axeHitClips;
                    break;

                case 4:
                    hitClips = polearmHitClips;
                    break;
            }

            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length-1; the chosen array must not be empty.
            hitSource.clip = hitClips[Random.Range(0, hitClips.Length)];

            hitSource.Play();
        }
    }

    public void playGotHitSound()
    {
        if (soundOn)
        {
            // The impact plays on hitSource and the scream on swingSource, so both can be heard at
            // once.
            hitSource.clip = unarmedHitClips[Random.Range(0, unarmedHitClips.Length)];

            hitSource.Play();

            swingSource.clip = thugScreamClips[Random.Range(0, thugScreamClips.Length)];
            swingSource.Play();
        }
    }

    /// <summary>
    /// The scream methods play on the caller's source, so several enemies can scream at the same
    /// time without cutting each other off.
    /// </summary>
    public void PlayThugScream(AudioSource source)
    {
        if (soundOn)
        {
            source.clip = thugScreamClips[Random.Range(0, thugScreamClips.Length)];

            source.Play();
        }
    }

    public void PlayBlinkerScream(AudioSource source)
    {
        if (soundOn)
        {
            source.clip = blinkerScreamClips[Random.Range(0, blinkerScreamClips.Length)];

            source.Play();
        }
    }

    public void PlayBruteScream(AudioSource source)
    {
        if (soundOn)
        {
            source.clip = bruteScreamClips[Random.Range(0, bruteScreamClips.Length)];

            source.Play();
        }
    }

    public void playStarting()
    {
        if (soundOn)
        {

            // effect1Source is shared by starting, ending, block, lightning and slow sounds; each
            // one interrupts the one before.
            effect1Source.clip = startingClip;
            effect1Source.Play();
        }
    }

    public void playEnding()
    {
        if (soundOn)
        {
            effect1Source.clip = endingClip;
            effect1Source.Play();
        }
    }


    void Update()
    {
        if (soundOn)
        {
            // Pitch follows Time.timeScale, so hits and swings slow down with slow motion; a
            // timeScale of 0.5 plays them an octave lower.
            hitSource.pitch = Time.timeScale;
            swingSource.pitch = Time.timeScale;
        }

        if (musicOn)
        {
            // A new track is chosen only after the current one has finished.
            if (!soundtrackSource.isPlaying)
            {
                if (NpcManager.instance != null)
                {
                    // The track range moves up with NPC speed: with speed 1, Random.Range(3, 6)
                    // picks index 3, 4 or 5, so soundtrackList needs at least speed+5 entries.
                    // Without an NpcManager, the track comes from indices 0 to 2.
                    soundtrackSource.clip = soundtrackList[Random.Range((int)(NpcManager.instance.speed + 2), (int)(NpcManager.instance.speed + 5))];
                }
                else
                {
                    soundtrackSource.clip = soundtrackList[Random.Range(0, 3)];
                }

                soundtrackSource.Play();
            }
        }
    }

    public void playGruntSound()
    {
        if (soundOn)
        {
            // This replays whatever clip swingSource last held.
            swingSource.Play();
        }
    }

    public void playBlock()
    {
        if (soundOn)
        {
            effect1Source.clip = shieldClip;
            effect1Source.Play();
        }
    }

    public void playLightning()
    {
        if (soundOn)
        {
            effect1Source.clip = lightningClip;
            effect1Source.Play();
        }
    }

    public void startSlow()
    {
        isSlowOn = true;
        if (soundOn)
        {
            // The continuing clip loops on effect2Source while the one-shot start clip plays on
            // effect1Source.
            effect2Source.clip = slowContinuedClip;
            effect2Source.loop = true;
            effect2Source.Play();
            effect1Source.clip = slowClip;
            effect1Source.Play();

        }
    }

    public void endSlow()
    {
        isSlowOn = false;
        // The loop is stopped whether or not sound is on, so a loop started with sound on still
        // ends if sound was turned off during the slow-down.
        effect2Source.loop = false;
        effect2Source.Stop();
        if (soundOn)
        {
            effect1Source.clip = slowEnd;
            effect1Source.Play();

        }
    }
}
