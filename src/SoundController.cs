/*
 * Plays music and sound effects through InAudio and keeps the sound on/off choice in the
 * PlayerPrefs key sound, which defaults to on. One switch mutes both music groups and sets the
 * effects folder to volume 0 or 1. currentMusic tracks whether the day or night group is playing,
 * so pausing and switching act on the right one.
 */
using DG.Tweening;
using UnityEngine;

public class SoundController : MonoBehaviour {

    [SerializeField]
    private InAudioNode soundNode;
    [SerializeField]
    private InMusicGroup music;
    [SerializeField]
    private InMusicGroup nightMusic;

    InMusicGroup currentMusic;
    GameObject cam;

    private void Start()
    {
        cam = Camera.main.gameObject;
        bool sound = PlayerPrefs.GetInt("sound", 1) == 1 ? true : false;
        MusicToggle(sound);
        SoundToggle(sound);
        PlayMusic();
    }

    public void ToggleSound(bool log = true)
    {
        bool sound = PlayerPrefs.GetInt("sound", 1) == 1 ? true : false;
        sound = !sound;
        if (log) MyAnalytics.LogClick("Turning sound " + (!sound ? "OFF" : "ON"), "Click");
        PlayerPrefs.SetInt("sound", sound ? 1 : 0);
        MusicToggle(sound);
        SoundToggle(sound);
    }

    public bool SoundOn
    {
        get
        {
            // Reads the day music's mute state, which Start and ToggleSound set together with the
            // effects volume.
            return !InAudio.Music.IsMuted(music);
        }
    }

    public void PlaySfx(SFX sfx)
    {
        // The SFX value indexes soundNode's children, so their order must match the enum.
        InAudio.Play(cam, soundNode._getChildren[(int)sfx], null);
    }

    public void PauseMusic(bool pause)
    {
        if (pause)
            InAudio.Music.Stop(currentMusic);
        else
            InAudio.Music.Play(currentMusic);
    }

    public void PlayClick()
    {
        PlaySfx(SFX.click);
    }


    void MusicToggle(bool on)
    {
        InAudio.Music.Mute(music, !on);
        InAudio.Music.Mute(nightMusic, !on);
    }
    void SoundToggle(bool on)
    {
        InAudio.SetVolumeForAudioFolder(soundNode, on ? 1 : 0);
    }

    public void PlayMusic()
    {
        currentMusic = music;
        InAudio.Music.PlayWithFadeIn(music, .5f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
    }

    public void PauseAndResumeCurrentMusic()
    {
        InAudio.Music.FadeAndStop(currentMusic, .25f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
        // PlayMusic restarts the day music after 3 seconds, even if night music was the one faded.
        Invoke("PlayMusic", 3f);
    }

    public void NightTimeMusic(bool night)
    {
        // Crossfades over one second only on a real change; repeating the current setting does
        // nothing.
        if (night && currentMusic != nightMusic)
        {
            SwitchMusic(music, nightMusic);
            currentMusic = nightMusic;
        }
        else if (!night && currentMusic != music)
        {
            SwitchMusic(nightMusic, music);
            currentMusic = music;
        }
    }

    void SwitchMusic(InMusicGroup from, InMusicGroup to)
    {
        InAudio.Music.FadeAndStop(from, 1f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
        InAudio.Music.PlayWithFadeIn(to, 1f, InAudioLeanTween.LeanTweenType.easeInOutQuad);
    }

}
