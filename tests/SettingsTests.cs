/*
 * Checks settings widgets built directly on new GameObjects. Volume sliders keep their value and
 * mute on a click, and the quality slider applies its level only when it is disabled. Language
 * buttons mark the chosen language, the name selector stores a trimmed name, and the race selector
 * steps through the races. Clicks and scrolls are sent through UICamera.Notify, and the results
 * are read back from the widgets, prefs and helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SettingsTests : EngineTest
{
    [Theory]
    [InlineData(typeof(GenericVolumeSlider), "sound")]
    [InlineData(typeof(MusicVolumeSlider), "music")]
    public void AVolumeSliderKeepsItsValueAndItsButtonMutes(Type widget, string icon)
    {
        Music.Play(MusicTrackKind.Menu);
        // The menu track gives the scene an AudioSource whose volume and mute can be checked.
        AudioSource music = Object.FindObjectOfType<AudioSource>();
        var slider = new GameObject("Slider", typeof(UIProgressBar), typeof(UIButton), typeof(UISprite), widget);
        slider.GetComponent<UIProgressBar>().value = 0.3f;
        // A second slider of the same kind starts at 0.3, so the value is kept outside the widget.
        Assert.Equal(0.3f, new GameObject("Again", typeof(UIProgressBar), widget).GetComponent<UIProgressBar>().value);
        // Only the music slider changes the music source's volume; with the sound slider it stays
        // at 1.
        Assert.Equal(icon == "music" ? 0.3f : 1f, music.volume);

        // A click swaps the sprite to the -off icon and mutes the music only for the music slider;
        // a second click turns the icon back on.
        UICamera.Notify(slider, "OnClick", null);
        Assert.Equal(icon + "-off", slider.GetComponent<UISprite>().spriteName);
        Assert.Equal(icon == "music", music.mute);
        UICamera.Notify(slider, "OnClick", null);
        Assert.Equal(icon + "-on", slider.GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void QualitySliderAppliesTheChosenLevelWhenDisabledAndKeepsAutoDetect()
    {
        QualitySlider quality = Made<QualitySlider>(q =>
        {
            q.slider = q.gameObject.AddComponent<UIProgressBar>();
            q.AutoDetectCheckbox = q.gameObject.AddComponent<UIToggle>();
            q.QualityLabel = q.gameObject.AddComponent<UILabel>();
        });
        // A new quality slider sits at the middle of the bar and shows Good.
        Assert.Equal(0.5f, quality.slider.value);
        Assert.Equal("Good", quality.QualityLabel.text);
        quality.AutoDetectCheckbox.value = false;
        // Unticking auto-detect turns autotune off at once.
        Assert.False(QualityDetection.IsAutotuneQuality());

        quality.slider.value = 1f;
        Assert.Equal("Fantastic", quality.QualityLabel.text);
        // Moving the slider changes the label at once, but the stored quality changes only when
        // the object is disabled.
        Assert.Equal(Quality.Good, QualityDetection.GetQualityLevel());
        quality.gameObject.SetActive(false);
        Assert.Equal(Quality.Fantastic, QualityDetection.GetQualityLevel());
        quality.gameObject.SetActive(true);
        // The chosen level survives another enable and disable.
        quality.gameObject.SetActive(false);
        Assert.Equal(Quality.Fantastic, QualityDetection.GetQualityLevel());
    }

    [Fact]
    public void OnlyTheChosenLanguagesButtonIsMarked()
    {
        var buttons = new List<LanguageButton>();
        foreach (Language language in LanguageUtils.GetAllLanguages())
        {
            // One button is made for each language; its click calls SetLanguage, and the callback
            // refreshes every button's marker.
            LanguageButton button = new GameObject("Language", typeof(UIButton), typeof(UISprite), typeof(UILabel)).AddComponent<LanguageButton>();
            button.flag = button.GetComponent<UISprite>();
            button.label = button.GetComponent<UILabel>();
            button.selectedObject = new GameObject("Marker");
            EventDelegate.Set(button.GetComponent<UIButton>().onClick, button.SetLanguage);
            button.SetButtonLanguage(language, () => buttons.ForEach(b => b.UpdateButton()));
            buttons.Add(button);
        }

        UICamera.Notify(buttons[1].gameObject, "OnClick", null);
        // The second language in the list is Russian, and switching to it changes the race names
        // too.
        Assert.Equal(Language.Russian, The.languageSetup.CurrentLanguage);
        Assert.Equal("Кошки", Races.RaceString(Race.Cats));
        Assert.False(buttons[0].selectedObject.activeSelf);
        Assert.True(buttons[1].selectedObject.activeSelf);
    }

    [Fact]
    public void NameSelectorFillsADefaultNameAndKeepsATypedOneTrimmed()
    {
        NameSelector selector = Made<NameSelector>(n => n.input = n.gameObject.AddComponent<UIInput>());
        selector.SetPrefsKey("player_name");
        // SetPrefsKey fills in a non-empty default name and stores it under the key straight away.
        Assert.NotEqual(string.Empty, selector.GetName());
        Assert.Equal(selector.GetName(), new PrefsString("player_name", string.Empty));

        // Typing into the input stores the trimmed name and also updates the player's own friend
        // info.
        selector.input.value = "  Bob ";
        Assert.Equal("Bob", new PrefsString("player_name", string.Empty));
        Assert.Equal("Bob", Friends.GetMyInfo().GetFullName());
    }

    [Fact]
    public void RaceSelectorStepsRoundTheRacesAndKeepsTheChoice()
    {
        Sprite catImage = new Sprite();
        Sprite catIcon = new Sprite();
        PrefabConfig config = new GameObject("Config").AddComponent<PrefabConfig>();
        // Only the cat has a small versus image, so other races leave the unit texture empty.
        config.SmallVersusImages = new List<MonsterTextureAlternative> { new MonsterTextureAlternative { monster = MonsterKind.Cat, texture = catImage } };
        PrefabLibrary.Add(new List<PrefabConfig> { config });
        Func<RaceSelector> made = () => Made<RaceSelector>(r =>
        {
            r.list = r.gameObject.AddComponent<UIPopupList>();
            r.prevButton = new GameObject("Prev").AddComponent<UIButton>();
            r.nextButton = new GameObject("Next").AddComponent<UIButton>();
            r.texture = r.gameObject.AddComponent<UI2DSprite>();
            r.unitTexture = new GameObject("Unit").AddComponent<UI2DSprite>();
            r.raceName = r.gameObject.AddComponent<UILabel>();
            r.raceIcons = new List<RaceIcon> { new RaceIcon { race = Race.Cats, icon = catIcon } };
        });
        RaceSelector selector = made();
        selector.SetPrefsKey("race");
        // A fresh key holds no race yet.
        Assert.Equal(Race.None, selector.GetRace());

        UICamera.Notify(selector.prevButton.gameObject, "OnClick", null);
        // Prev from no choice gives Birds.
        Assert.Equal(Race.Birds, selector.GetRace());
        UICamera.Notify(selector.nextButton.gameObject, "OnScroll", -1f);
        UICamera.Notify(selector.nextButton.gameObject, "OnClick", null);
        // After a scroll and a click on Next, the selector shows Cats with both cat sprites.
        Assert.Equal("Cats", selector.raceName.text);
        Assert.Same(catIcon, selector.texture.sprite2D);
        Assert.Same(catImage, selector.unitTexture.sprite2D);

        selector.list.value = "RaceDogs";
        Assert.Equal(Race.Dogs, Races.GetRaceFromPrefs("race"));
        // Setting the popup list stores Dogs under the key, and with no dog image the unit texture
        // is cleared.
        Assert.Null(selector.unitTexture.sprite2D);

        // With only Birds and Cats allowed, the selector moves between those two; finally restores
        // the list from a new GlobalSetup.
        The.setup.AllowedRaces = new List<Race> { Race.Birds, Race.Cats };
        try
        {
            selector = made();
            selector.SetPrefsKey("few");
            UICamera.Notify(selector.nextButton.gameObject, "OnClick", null);
            // Next from no choice gives Birds here, and Prev after a scroll gives Cats, which is
            // saved under the new key.
            Assert.Equal(Race.Birds, selector.GetRace());
            UICamera.Notify(selector.prevButton.gameObject, "OnScroll", 1f);
            UICamera.Notify(selector.prevButton.gameObject, "OnClick", null);
            Assert.Equal(Race.Cats, selector.GetRace());
            Assert.Equal(Race.Cats, Races.GetRaceFromPrefs("few"));
        }
        finally
        {
            The.setup.AllowedRaces = new GlobalSetup().AllowedRaces;
        }
    }
}
