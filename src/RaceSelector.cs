/*
 * Lets the player choose a race from a popup list, previous and next buttons or the scroll wheel,
 * all of which lead into SetRace. SetPrefsKey builds the allowed list as None followed by the
 * setup's allowed races, fills the popup, and restores the race whose index is stored in the int
 * preference. SetRace updates the icon, the saved index, the popup, the name label and the unit
 * image, then raises OnChange. The static helpers show a race's unit image without a selector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RaceIcon
{
    public Race race;
    public Sprite icon;
}


public class RaceSelector : MonoBehaviour
{
    public UIPopupList list;
    public UIButton prevButton;
    public UIButton nextButton;
    public UI2DSprite texture;
    public UI2DSprite unitTexture;
    public UILabel raceName;

    public List<RaceIcon> raceIcons;

    Race currentRace;

    public Action<Race> OnChange;

    PrefsInt PrefsData;

    /// <summary>
    /// Built once in Awake from raceIcons; Dictionary.Add throws if two entries share a race.
    /// </summary>
    Dictionary<Race, RaceIcon> dictRaceIcons = new Dictionary<Race, RaceIcon>();
    List<Race> allowedRaces = new List<Race>();
    /// <summary>
    /// Maps each popup key back to its race. SetPrefsKey is expected to run once per instance,
    /// because this map is never cleared and Add throws on a key already present.
    /// </summary>
    Dictionary<string, Race> racesDics = new Dictionary<string, Race>();
    void Awake()
    {
        dictRaceIcons.Clear();
        foreach (RaceIcon raceIcon in raceIcons)
        {
            dictRaceIcons.Add(raceIcon.race, raceIcon);
        }

        EventDelegate.Set(prevButton.onClick, PrevRace);
        EventDelegate.Set(nextButton.onClick, NextRace);
        EventDelegate.Set(list.onChange, ChangeList);
        // Scrolling over the popup or either button also steps through the races.
        UIEventListener.Get(list.gameObject).onScroll = Scroll;
        UIEventListener.Get(prevButton.gameObject).onScroll = Scroll;
        UIEventListener.Get(nextButton.gameObject).onScroll = Scroll;
    }

    void Scroll(GameObject go, float delta)
    {
        // A positive delta steps back; any other delta, zero included, steps forward.
        if (delta > 0f)
        {
            PrevRace();
        }
        else
        {
            NextRace();
        }
    }

    void ChangeList()
    {
        string selectedRaceStr = UIPopupList.current.value;
        SetRace(racesDics[selectedRaceStr]);
    }

    internal Race GetRace()
    {
        return currentRace;
    }

    /// <summary>
    /// Steps to the next race in allowedRaces, by its place in the list.
    /// </summary>
    void NextRace()
    {
        // Wraps around: with four races, index 3 steps to 0. If the current race is not in the
        // list, IndexOf returns -1 and the step lands on index 0.
        int id = allowedRaces.IndexOf(currentRace);
        int nextId = id + 1;

        if (nextId >= allowedRaces.Count)
        {
            nextId = 0;
        }

        SetRace(allowedRaces[nextId]);
    }

    void PrevRace()
    {
        int id = allowedRaces.IndexOf(currentRace);
        int nextId = id - 1;

        // From index 0, or from -1 when the race is missing, this wraps to the last race.
        if (nextId < 0)
        {
            nextId = allowedRaces.Count - 1;
        }

        SetRace(allowedRaces[nextId]);
    }

    void SetTextureForRace(Race race)
    {
        if (dictRaceIcons.ContainsKey(race))
        {
            texture.sprite2D = dictRaceIcons[race].icon;
        }
        else
        {
            Debug.Log("Image for race not found");
        }
    }

    void SetRace(Race race)
    {
        SetTextureForRace(race);

        currentRace = race;
        // Saves the race's index in allowedRaces, read back by SetAllowedRaces and
        // Races.GetRaceFromPrefs; a race not in the list is stored as index 0.
        PrefsData.SetValue(Mathf.Clamp(allowedRaces.IndexOf(race), 0, allowedRaces.Count - 1));

        string raceKey = Races.RaceKey(currentRace);
        // Skips the write when the popup already shows this race, which is the case when the
        // change came from the popup itself.
        if (list.value != raceKey)
        {
            list.value = raceKey;
        }

        raceName.text = Races.RaceString(race);

        SetUnitTexture();

        if (OnChange != null)
        {
            OnChange(race);
        }
    }

    void SetUnitTexture()
    {
        if (unitTexture != null)
        {
            SetUnitTexture(unitTexture, GetMonster());
        }
    }

    public static void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        // Resetting the tween to its start and playing it forward replays the unit's slide each
        // time the image changes.
        TweenPosition tweenPosition = unitTexture.GetComponent<TweenPosition>();
        if (tweenPosition != null)
        {
            tweenPosition.tweenFactor = 0f;
            tweenPosition.PlayForward();
            tweenPosition.enabled = true;
        }
    }

    public MonsterKind GetMonster()
    {
        return Races.RaceMonster(currentRace);
    }

    internal void SetPrefsKey(string newPrefKey, bool useSessionPlayer = false)
    {
        List<Race> raceWithNones;

        // None always sits at index 0, so a stored index of 0 restores None.
        List<Race> raceWithNone = new List<Race>() { Race.None };
        raceWithNones = raceWithNone;

        raceWithNones.AddRange(The.setup.AllowedRaces);

        PrefsData = new PrefsInt(newPrefKey, 0);
        SetAllowedRaces(raceWithNones, useSessionPlayer);
    }

    void SetAllowedRaces(List<Race> races, bool useSessionPlayer = false)
    {
        allowedRaces = races;

        List<string> raceNames = new List<string>();
        foreach (Race race in allowedRaces)
        {
            string raceKey = Races.RaceKey(race);
            raceNames.Add(raceKey);
            racesDics.Add(raceKey, race);
        }

        list.items = raceNames;

        // PrefsData converts to its stored int here; an index past the end is only logged, leaving
        // currentRace as it was.
        if (allowedRaces.Count > PrefsData)
        {
            currentRace = allowedRaces[PrefsData];

            SetRace(currentRace);
        }
        else
        {
            Debug.Log("Current race not found:" + PrefsData);
        }
    }

    public static void GetPrefsTexture(UI2DSprite leftUnit, string newPrefKey, bool useSessionPlayer = false, int maxHeight = 0)
    {
        Race savedRace = Races.GetRaceFromPrefs(newPrefKey);

        MonsterKind savedMosnterKind = Races.RaceMonster(savedRace);
        SetUnitTexture(leftUnit, savedMosnterKind);
    }
}
