/*
 * Plays all game audio through one persistent instance: the player's effects on effectSource,
 * other ships' effects on otherEffectSource, and music on bgmSource. Each play swaps the clip on a
 * shared source, so a new sound cuts off whatever is still playing on that source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource otherEffectSource;
    public AudioSource effectSource;
    public AudioSource bgmSource;

    public AudioClip bgmClip;
    public AudioClip fightingBgmClip;

    public AudioClip btnClickClip;
    public AudioClip btnStartClip;

    public AudioClip hitClip;
    public AudioClip missileLaunchClip;
    public AudioClip stealthClip;
    public AudioClip deadClip;
    public AudioClip lockClip;

    public float lowPitch = 0.95f;
    public float highPitch = 1.05f;



    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Keeps the audio object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySingle(AudioClip clip, bool isPlayer = true)
    {
        if (isPlayer)
        {
            effectSource.clip = clip;
            effectSource.Play();
        }
        else
        {
            otherEffectSource.clip = clip;
            otherEffectSource.Play();
        }

    }

    public void PlayRandom(params AudioClip[] clips)
    {

        effectSource.clip = clips[Random.Range(0, clips.Length)];
        // The random pitch stays set on effectSource, so later PlaySingle calls on it keep that
        // pitch; with the defaults it lies between 0.95 and 1.05.
        effectSource.pitch = Random.Range(lowPitch, highPitch);
        effectSource.Play();
    }

    public void SwitchBgm(bool fighting)
    {
        if (fighting)
            bgmSource.clip = fightingBgmClip;
        else
            bgmSource.clip = bgmClip;
        // Each switch restarts the chosen track from its beginning.
        bgmSource.Play();
    }

    public void BtnClick()
    {
        PlaySingle(btnClickClip);
    }

    public void BtnStart()
    {
        PlaySingle(btnStartClip);
    }

    /// <summary>
    /// Passing false routes the sound to otherEffectSource, so it does not cut off the player's own
    /// effect.
    /// </summary>
    public void MissileLaunch(bool isPlayer = true)
    {
        PlaySingle(missileLaunchClip, isPlayer);
    }

    public void MissileHit(bool isPlayer = true)
    {
        PlaySingle(hitClip, isPlayer);
    }

    public void ShipLock(bool isPlayer = true)
    {
        PlaySingle(lockClip, isPlayer);
    }

    public void ShipDeath(bool isPlayer = true)
    {
        PlaySingle(deadClip, isPlayer);
    }

    public void Stealth(bool isPlayer = true)
    {
        PlaySingle(stealthClip, isPlayer);
    }
}
