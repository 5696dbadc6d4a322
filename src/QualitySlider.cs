/*
 * Lets the player pick a graphics quality from the allowed levels on a stepped slider and toggle
 * auto-detection. Awake builds three lookups from the allowed list. Moving the slider only updates
 * selectedQualityLevel and the label. The choice is applied through QualityDetection.SetQuality
 * when the component is disabled or destroyed, and only if it differs from the current level. The
 * auto-detect toggle is written to QualityDetection immediately.
 */
using UnityEngine;

public class QualitySlider : MonoBehaviour
{
    public UIProgressBar slider;
    public UIToggle AutoDetectCheckbox;
    public UILabel QualityLabel;

    private int selectedQualityLevel;

    /// <summary>
    /// Keyed by the quality's int value, giving its localized name.
    /// </summary>
    private DictionaryFixed<int, string> qualityNames = new DictionaryFixed<int, string>();
    /// <summary>
    /// Maps a slider step index to a quality int; the map below goes from Quality back to the step
    /// index. Steps follow the order in which GetAllowedQualityLevels returns the levels.
    /// </summary>
    private DictionaryFixed<int, int> qualityNamesNumbToQualityMap = new DictionaryFixed<int, int>();
    private DictionaryFixed<Quality, int> qualityNamesQualityToNumbMap = new DictionaryFixed<Quality, int>();

    void Awake()
    {
        if (slider == null)
        {
            slider = GetComponent<UIProgressBar>();
        }

        if (slider == null)
        {
            Debug.LogError("No slider found!");
            return;
        }

        selectedQualityLevel = QualityDetection.GetLevel();

        int i = 0;

        foreach (Quality quality in QualityDetection.GetAllowedQualityLevels())
        {
            qualityNames.Add((int)quality, QualityDetection.Localize(quality));
            qualityNamesNumbToQualityMap.Add(i, (int)quality);
            qualityNamesQualityToNumbMap.Add(quality, i);
            i++;
        }

        int numberOfSteps = (int)qualityNames.Count;

        slider.numberOfSteps = numberOfSteps;

        // Expects the current level to be among the allowed ones, since its name is looked up by
        // that level.
        QualityLabel.text = string.Format(Localization.Get("QualityName"), qualityNames[QualityDetection.GetLevel()]);

        EventDelegate.Set(slider.onChange, OnQualityChange);

        EventDelegate.Set(AutoDetectCheckbox.onChange, ToggleAutoDetect);

        SetAutoddetectQualityValue();

        SetQualityValue();
    }

    void OnDisable()
    {
        Debug.Log("On destroy");
        ApplyQualityLevel();
    }

    void OnDestroy()
    {
        Debug.Log("On destroy");
        ApplyQualityLevel();
    }

    private void SetQualityValue()
    {
        slider.value = ConvertQualityIntoToSliderValue(QualityDetection.GetQualityLevel());
    }

    private void SetAutoddetectQualityValue()
    {
        bool autoDetect = QualityDetection.IsAutotuneQuality();
        AutoDetectCheckbox.value = autoDetect;
    }

    public void ToggleAutoDetect()
    {
        QualityDetection.SetAutotuneQuality(UIToggle.current.value);
    }

    public void OnQualityChange()
    {
        selectedQualityLevel = ConvertSliderValueToQualityInt(UIProgressBar.current.value);
        UpdateQualityLevelName();
    }


    private int ConvertSliderValueToQualityInt(float value)
    {
        int maxValue = qualityNames.Count - 1;
        // Turns a value in 0..1 into a step index: with three allowed levels maxValue is 2, so 0.5
        // gives RoundToInt(1.0) = 1 and the quality at step 1.
        int x = Mathf.RoundToInt(maxValue * value);
        return qualityNamesNumbToQualityMap[x];
    }

    private float ConvertQualityIntoToSliderValue(Quality value)
    {
        int maxValue = qualityNames.Count - 1;
        int numbInQualityNames = qualityNamesQualityToNumbMap[value];
        // Inverse of the conversion above: step 1 of three gives 1 / 2 = 0.5.
        return ((float)numbInQualityNames / (float)maxValue);
    }

    private void UpdateQualityLevelName()
    {
        string qualityName = qualityNames[selectedQualityLevel];
        QualityLabel.text = qualityName;
    }

    private void ApplyQualityLevel()
    {
        int previousQualityLevel = QualityDetection.GetLevel();
        if (previousQualityLevel != selectedQualityLevel)
        {
            QualityDetection.SetQuality(selectedQualityLevel, false, true);
        }
    }
}
