/*
 * Binds a sound-effects volume slider and a mute toggle button to SoundUtils. Awake fills missing
 * references from the same GameObject, wires both controls, then calls Sync. Every change and
 * every OnEnable runs Sync again, which redraws the toggle sprite and moves the slider to the
 * stored volume, so the widgets follow SoundUtils rather than their own state.
 */
using UnityEngine;

public class GenericVolumeSlider : MonoBehaviour
{
    public UIProgressBar slider;
    public UIButton soundToggleButton;

    /// <summary>
    /// Only fills references left empty in the inspector, so ones assigned there are kept.
    /// </summary>
    internal void DefaultFill()
    {
        if (slider == null)
        {
            slider = GetComponent<UIProgressBar>();
        }

        if (soundToggleButton == null)
        {
            soundToggleButton = GetComponent<UIButton>();
        }
    }

    void Awake()
    {
        DefaultFill();

        if (soundToggleButton != null)
        {
            // EventDelegate.Set replaces any handlers already on the list, so wiring again never
            // stacks duplicates.
            EventDelegate.Set(soundToggleButton.onClick, () => {
                SoundUtils.ToggleSound();
                Sync();
            });
        }

        if (slider != null)
        {
            EventDelegate.Set(slider.onChange, OnGenericVolumeChange);
        }
        Sync();
    }

    private void SyncVisibility()
    {
    }

    internal void Sync()
    {
        SyncVisibility();
        SyncSoundIcon();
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
            slider.value = SoundUtils.GetSoundsVolume();
        }
    }

    public void SyncSoundIcon()
    {
        if (soundToggleButton != null)
        {
            if (!SoundUtils.IsSoundMuted())
            {
                SdUtils.SetSpriteName(soundToggleButton.transform, "sound-on");
            }
            else
            {
                SdUtils.SetSpriteName(soundToggleButton.transform, "sound-off");
            }
        }
    }

    void OnGenericVolumeChange()
    {
        float genericVolume = UIProgressBar.current.value;
        SoundUtils.SetSoundsVolume(genericVolume);
        Sync();
    }
}
