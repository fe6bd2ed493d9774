/*
 * Runs all game audio from one component: background music on BgSource and a set of effect
 * sources, each one gated by persisted sound and music flags that Awake loads. Most effect methods
 * call Play only when their source is idle, so repeated calls do not restart a sound. Gather, slot
 * and BigShoot stop through coroutines that ramp volume down over half a second. Music changes go
 * through PlayBGMusic, which records the requested track in PreBgID and either starts it with a
 * fade in or arms a fade out that FixedUpdate then advances. StopBGM clears PreBgID so that its
 * own fade coroutine can tell whether a new track was requested meanwhile.
 */
using System.Collections;
using UnityEngine;


public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// SoundState gates every effect method and MusicState gates the music methods; Awake fills
    /// both from SaveData, where 1 means on.
    /// </summary>
    private bool SoundState;
    private bool MusicState;

    /// <summary>
    /// Id of the last requested track, or -1 for none; PlayBGMusic uses it to ignore a repeat
    /// request for the same track.
    /// </summary>
    private int PreBgID = -1;
    public AudioClip perfectClips;
    public AudioClip BonusClips;

    public AudioClip bgm_main;
    public AudioClip bgm_game;
    public AudioClip bgm_game1;
    public AudioSource BgSource;
    /// <summary>
    /// Fade state shared by PlayBGMusic, which arms it, and UpdateBgmFade, which advances it;
    /// m_NextSoundClip is the clip swapped in when a fade out ends.
    /// </summary>
    private FadeMode m_fadeMode;
    private float m_fadeOutTime;
    private float m_fadeOutTimer;
    private float m_fadeInTime;
    private float m_fadeInTimer;
    private AudioClip m_NextSoundClip;

    public AudioSource FireSource;


    private int counter;
    public AudioSource bonusSource;

    public AudioSource button;

    public AudioSource coinget;

    public AudioSource slot;

    public AudioSource Failure;

    public AudioSource Success;

    public AudioSource bomb;

    public AudioSource unlock;

    public AudioSource hitBorder;

    public AudioSource Gather;

    public AudioSource BigShoot;

    public AudioSource CoinRain;

    protected override void Awake()
    {
        base.Awake();
        // With quality disabled, all three saved settings are forced to 0 before being read back,
        // so both flags start false.
        if (!QualityManager.IsQualityEnabled)
        {
            SaveData.SetMusicState(0);
            SaveData.SetSoundState(0);
            SaveData.SetVibrateState(0);
        }

        SoundState = SaveData.GetSoundState() == 1;
        MusicState = SaveData.GetMusicState() == 1;
    }

    /// <summary>
    /// Time.deltaTime read inside FixedUpdate is the fixed timestep, so fades advance once per
    /// physics step.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateBgmFade();
    }

    public void ResumeCoinRain()
    {
        if (SoundState && !CoinRain.isPlaying)
        {
            CoinRain.Play();
        }
    }

    /// <summary>
    /// With a 0.5 s fade and a 0.02 s step, volume drops 0.04 per step; after about 25 steps the
    /// clip is swapped, playback restarts at volume 0, and the fade in climbs at the same rate back
    /// to 1.
    /// </summary>
    private void UpdateBgmFade()
    {
        if (m_fadeMode == FadeMode.FadeOut)
        {
            // Near-zero durations return before the division, leaving the mode unchanged.
            if (Mathf.Abs(m_fadeOutTime) < 0.001f)
            {
                return;
            }

            m_fadeOutTimer += Time.deltaTime;
            BgSource.volume = 1f - m_fadeOutTimer / m_fadeOutTime;
            if (m_fadeOutTimer >= m_fadeOutTime)
            {
                BgSource.clip = m_NextSoundClip;
                // With no fade in, the new clip starts at once without a volume ramp.
                if (m_fadeInTime > 0)
                {
                    m_fadeMode = FadeMode.FadeIn;
                    // m_fadeInTimer needs no reset here because PlayBGMusic already zeroed it when
                    // arming the fade out.
                    m_fadeOutTimer = 0;
                    BgSource.volume = 0;
                }
                else
                {
                    m_fadeMode = FadeMode.None;
                }

                BgSource.Play();
            }
        }
        else if (m_fadeMode == FadeMode.FadeIn)
        {
            if (Mathf.Abs(m_fadeInTime) < 0.001f)
            {
                return;
            }

            m_fadeInTimer += Time.deltaTime;
            // With a 0.5 s fade in, a timer of 0.25 gives volume 0.5.
            BgSource.volume = m_fadeInTimer / m_fadeInTime;
            if (m_fadeInTimer >= m_fadeInTime)
            {
                m_fadeMode = FadeMode.None;
                m_fadeInTimer = 0;

                BgSource.volume = 1f;
            }
        }
    }

    public void StartCoinRain()
    {
        if (SoundState && !CoinRain.isPlaying)
        {
            CoinRain.Play();
        }
    }

    public void ResumeSuccess()
    {
        if (SoundState && !Success.isPlaying)
        {
            Success.Play();
        }
    }

    /// <summary>
    /// Same check as PlaySuccessSound: it starts Success only if sound is on and it is not already
    /// playing.
    /// </summary>
    public void PlaySuccessOnce()
    {
        if (SoundState && !Success.isPlaying)
        {
            Success.Play();
        }
    }

    /// <summary>
    /// PlayOneShot lets overlapping bonus sounds layer at 0.8 volume, unlike the Play-based methods
    /// that skip while busy.
    /// </summary>
    public void PlayBonusSound()
    {
        if (SoundState)
        {
            bonusSource.PlayOneShot(BonusClips,0.8f);
        }
    }

    public void StopGatherSound()
    {
        if (SoundState)
        {
            // When sound is off the coroutine is not started, so Gather is left as it is.
            StartCoroutine(StopGatherWithFade());
        }
    }

    private IEnumerator StopGatherWithFade()
    {
        if (Gather != null)
        {
            if (Gather.isPlaying)
            {
                // Linear ramp from volume 1 to 0 over 0.5 s of frames; volume is not restored
                // here, PlayGatherSound sets it back to 1.
                float currentTime = 0.5f;
                while (currentTime > 0)
                {
                    Gather.volume = currentTime / 0.5f;
                    currentTime -= Time.deltaTime;
                    yield return null;
                }

                Gather.Stop();
            }
        }
    }

    public void PlayGatherSound()
    {
        if (SoundState)
        {
            if (!Gather.isPlaying)
            {
                Gather.Play();
            }

            // Restores full volume in case an earlier fade lowered it.
            Gather.volume = 1;
        }
    }


    public void StopSlotSound()
    {
        if (SoundState)
        {
            StartCoroutine(StopSlotWithFade());
        }
    }


    private IEnumerator StopSlotWithFade()
    {
        if (slot != null)
        {
            if (slot.isPlaying)
            {
                float currentTime =  0.5f;
                while (currentTime > 0)
                {
                    slot.volume = currentTime / 0.5f;
                    currentTime -= Time.deltaTime;
                    yield return null;
                }

                slot.Stop();
            }
        }
    }


    public void PlaySlotSound(float value)
    {
        if (SoundState)
        {
            if (!slot.isPlaying)
            {
                slot.Play();
            }
            // value becomes the volume directly; a stop fade that is already running keeps writing
            // volume each frame and then stops the source.
            slot.volume = value;
        }
    }

    public void PlayCoinRain()
    {
        if (SoundState)
        {
            if (!CoinRain.isPlaying)
            {
                CoinRain.Play();
            }
        }
    }

    public void StopBGM(float fadeTime = 0.5f)
    {
        // Clearing PreBgID lets the same track be requested again and tells StopBGMWithFade to
        // stop the source; setting the mode to None drops any pending crossfade, so its clip swap
        // never happens.
        PreBgID = -1;
        m_fadeMode = FadeMode.None;
        if (MusicState)
        {
            StartCoroutine(StopBGMWithFade(fadeTime));
        }
    }

    /// <summary>
    /// yield return null waits one frame, so with _fadeTime 0.5 the volume reaches 0 after about
    /// half a second of frames.
    /// </summary>
    private IEnumerator StopBGMWithFade(float _fadeTime)
    {
        if (BgSource != null)
        {
            if (BgSource.isPlaying)
            {
                float currentTime = _fadeTime;

                while (currentTime > 0)
                {
                    BgSource.volume = currentTime / _fadeTime;
                    currentTime -= Time.deltaTime;
                    yield return null;
                }

                // The source is stopped unless PlayBGMusic asked for a track during the fade.
                if (PreBgID == -1)
                {
                    BgSource.Stop();
                }
            }
        }
    }

    public void PlayGameMusic()
    {
        // Even levels use the Game track and odd levels use Game1; for example, level 4 gives Game
        // and level 5 gives Game1.
        if (SaveData.GetCurLevel() % 2 == 0)
        {
            PlayBGMusic((int)BgmScene.Game);
        }
        else
        {
            PlayBGMusic((int)BgmScene.Game1);
        }
    }

    public void PlayBGMusic(int soundId, float _fadeoutTime = 0.5f, float _fadeInTime = 0.5f)
    {
        if (!MusicState)
        {
            return;
        }

        // A repeat request is ignored even while a fade toward that track is still in progress.
        if (PreBgID == soundId)
        {
            return;
        }

        // Recorded before the clip lookup, so an unknown id is remembered even though nothing
        // plays.
        PreBgID = soundId;

        AudioClip curClip = null;
        if (soundId == (int) BgmScene.Menu)
        {
            curClip = bgm_main;
        }
        else if(soundId == (int) BgmScene.Game)
        {
            curClip = bgm_game;
        }
        else if (soundId == (int)BgmScene.Game1)
        {
            curClip = bgm_game1;
        }


        if (curClip == null)
        {
            return;
        }

        // If music is playing, only a fade out is armed and UpdateBgmFade installs the new clip;
        // otherwise the clip starts at volume 0 and fades straight in.
        if (BgSource.isPlaying)
        {
            m_fadeOutTime = _fadeoutTime;
            m_fadeInTime = _fadeInTime;
            m_fadeOutTimer = 0;
            m_fadeInTimer = 0;
            m_NextSoundClip = curClip;
            m_fadeMode = FadeMode.FadeOut;
        }
        else
        {
            m_fadeInTime = _fadeInTime;
            m_fadeInTimer = 0;
            BgSource.clip = curClip;
            BgSource.volume = 0;
            BgSource.Play();
            m_fadeMode = FadeMode.FadeIn;
        }
    }

    public void SetMusicState(bool value)
    {
        if (value)
        {
            // The flag is set first because PlayBGMusic returns early while music is off.
            MusicState = value;
            SaveData.SetMusicState(1);
            // Turning music back on always returns to the menu track.
            PlayBGMusic((int)BgmScene.Menu);
        }
        else
        {
            // StopBGM runs while MusicState is still true, since with the flag already cleared it
            // would not start its fade.
            StopBGM();
            MusicState = value;
            SaveData.SetMusicState(0);
        }
    }


    public void SetSoundState(bool value)
    {
        if (value)
        {
            SoundState = value ;
            SaveData.SetSoundState(1);
        }
        else
        {
            SoundState = value;
            SaveData.SetSoundState(0);
        }
    }


    public void PlayUnlockSound()
    {
        if (SoundState)
        {
            if (!unlock.isPlaying)
            {
                unlock.Play();
            }
        }
    }

    public void PlayHitBorderSound()
    {
        if (SoundState)
        {
            if (!hitBorder.isPlaying)
            {
                hitBorder.Play();
            }
        }
    }

    public void PlayBombSound()
    {
        if (SoundState)
        {
            if (!bomb.isPlaying)
            {
                bomb.Play();
            }
        }
    }

    public void PlayCoinSound()
    {
        if (SoundState)
        {
            if (!coinget.isPlaying)
            {
                coinget.Play();
            }
        }
    }

    public void PlayFireSound(int _comboid)
    {
        if (SoundState)
        {
            // Pitch rises 0.1 per combo step: combo 1 gives 1.0, combo 6 gives 1.5, and combo 11
            // or more is capped at 2.0. The pitch stays set on FireSource for later one-shots.
            float curValue = 1 + (_comboid - 1) * 0.1f;


            if (curValue > 2.0f)
            {
                curValue = 2.0f;
            }

            FireSource.pitch = curValue;
            FireSource.PlayOneShot(perfectClips, 0.8f);
        }
    }

    public void PlayButtonSound()
    {
        if (SoundState)
        {
            if (!button.isPlaying)
            {
                button.Play();
            }
        }
    }

    public void PlaySuccessSound()
    {
        if (SoundState)
        {
            if (!Success.isPlaying)
            {
                Success.Play();
            }
        }
    }

    public void PlayFailureSound()
    {
        if (SoundState)
        {
            if (!Failure.isPlaying)
            {
                Failure.Play();
            }
        }
    }

    public void StopFailureSound()
    {
        if (SoundState)
        {
            // Stops immediately, with no fade, and only while sound is on.
            if (Failure.isPlaying)
            {
                Failure.Stop();
            }
        }
    }

    public void PlayBigShootSound()
    {
        if (SoundState)
        {
            if (!BigShoot.isPlaying)
            {
                BigShoot.Play();
            }

            // Resets volume after any earlier StopBigShootWithFade lowered it.
            BigShoot.volume = 1;
        }
    }

    public void StopBigShoot()
    {
        if (SoundState)
        {
            // Unlike the Gather and slot stops, this checks isPlaying before starting the
            // coroutine.
            if (BigShoot.isPlaying)
            {
                StartCoroutine(StopBigShootWithFade());
            }
        }
    }

    private IEnumerator StopBigShootWithFade()
    {
        if (BigShoot != null)
        {
            if (BigShoot.isPlaying)
            {
                float currentTime = 0.5f;
                while (currentTime > 0)
                {
                    BigShoot.volume = currentTime / 0.5f;
                    currentTime -= Time.deltaTime;
                    yield return null;
                }

                BigShoot.Stop();
            }
        }
    }

    /// <summary>
    /// None is the default value, so no fade runs until PlayBGMusic arms one.
    /// </summary>
    private enum FadeMode
    {
        None = 0,
        FadeIn = 1,
        FadeOut = 2
    }

    /// <summary>
    /// Passed to PlayBGMusic as an int soundId; ids outside these three map to no clip.
    /// </summary>
    public enum BgmScene
    {
        Menu = 0,
        Game = 1,
        Game1 = 2
    }
}
