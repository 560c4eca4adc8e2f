/*
 * Plays one music track through a single AudioSource, swapping between the clips named BGM and
 * FIGHT loaded from DataCache and starting or stopping it to match the player's two music
 * switches. Awake publishes the instance in the static control field, sets the base volume and
 * disables the source on the Linux player. Every play call ends in RefreshAudioState, so a clip
 * change is heard only when its matching setting is on.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    private const float audioVolume = 0.3f;
    public static SoundControl control;

    public AudioSource audiosource;

    void Awake()
    {
        control = this;

        audiosource.volume = audioVolume;

        // On the Linux player the source is disabled and RefreshAudioState returns early, so no
        // music plays there.
        if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            audiosource.enabled = false;
        }
        else
        {
            audiosource.enabled = true;
        }

        RefreshAudioState();
    }

    public void PlayBGM()
    {
        // audiosource.clip must already be assigned, since its name is read before any load; when
        // the clip already matches, nothing is reloaded and playback continues.
        if (!audiosource.clip.name.Equals("BGM"))
        {
            audiosource.clip = DataCache.loadSound("BGM");
        }

        RefreshAudioState();
    }

    public void PlayFIGHT()
    {
        if (!audiosource.clip.name.Equals("FIGHT"))
        {
            audiosource.clip = DataCache.loadSound("FIGHT");
        }

        RefreshAudioState();
    }
    
    /// <summary>
    /// 根据玩家配置更新声音状态
    /// </summary>
    public void RefreshAudioState()
    {
        if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            return;
        }

        // Each branch checks the clip name, so isBGMOn governs only the BGM clip and isMusicOn
        // only the FIGHT clip; a clip with any other name is left as it is.
        if (PlayerSelf.Instance.isBGMOn)
        {
            if (audiosource.clip.name.Equals("BGM") && !audiosource.isPlaying)
            {
                audiosource.Play();
            }
        }
        else
        {
            if (audiosource.clip.name.Equals("BGM") && audiosource.isPlaying)
            {
                audiosource.Stop();
            }
        }
        if (PlayerSelf.Instance.isMusicOn)
        {
            if (audiosource.clip.name.Equals("FIGHT") && !audiosource.isPlaying)
            {
                audiosource.Play();
            }
        }
        else
        {
            if (audiosource.clip.name.Equals("FIGHT") && audiosource.isPlaying)
            {
                audiosource.Stop();
            }
        }
    }


    /// <summary>
    /// 静音/修改静音的值
    /// </summary>
    public void SetMute(bool mute)
    {
        // Muting sets the volume to 0 instead of stopping the source, so the track keeps its
        // position, and unmuting restores 0.3.
        if (mute)
        {
            audiosource.volume = 0;
        }
        else
        {
            audiosource.volume = audioVolume;
        }
    }

    /// <summary>
    /// 在游戏退出的时候恢复音量
    /// </summary>
    public void Reset()
    {
        audiosource.volume = audioVolume;
    }

}
