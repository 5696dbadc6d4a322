/*
 * Same pattern as the sound slider, but for music. References missing in the inspector are taken
 * from this GameObject, the toggle button flips music mute and the slider writes the music volume.
 * Each action, as well as Awake and OnEnable, ends with Sync, so the icon and slider position are
 * re-read from SoundUtils.
 */
using UnityEngine;

public class MusicVolumeSlider : MonoBehaviour
{
    public UIProgressBar slider;
    public UIButton musicToggleButton;


    internal void DefaultFill()
    {
        if (slider == null)
        {
            slider = GetComponent<UIProgressBar>();
        }

        if (musicToggleButton == null)
        {
            musicToggleButton = GetComponent<UIButton>();
        }
    }

    void Awake()
    {
        DefaultFill();

        if (musicToggleButton != null)
        {
            // Sync after toggling swaps the sprite between music-on and music-off to match the new
            // mute state.
            EventDelegate.Set(musicToggleButton.onClick, () => {
                SoundUtils.ToggleMusic();
                Sync();
            });
        }

        if (slider != null)
        {
            EventDelegate.Set(slider.onChange, OnMusicVolumeChange);
        }
        Sync();
    }

    private void SyncVisibility()
    {
    }

    internal void Sync()
    {
        SyncVisibility();
        SyncMusicIcon();
        SyncSliderValues();
    }

    void OnEnable()
    {
        Sync();
    }

    private void SyncSliderValues()
    {
        if (slider != null)
        {
            slider.value = SoundUtils.GetMusicVolume();
        }
    }

    public void SyncMusicIcon()
    {
        if (musicToggleButton != null)
        {
            if (!SoundUtils.IsMusicMuted())
            {
                SdUtils.SetSpriteName(musicToggleButton.transform, "music-on");
            }
            else
            {
                SdUtils.SetSpriteName(musicToggleButton.transform, "music-off");
            }
        }
    }

    void OnMusicVolumeChange()
    {
        // current holds the bar that fired onChange, so this reads the value the user just set.
        float MusicVolume = UIProgressBar.current.value;
        SoundUtils.SetMusicVolume(MusicVolume);
        Sync();
    }
}
