/*
 * Keeps a player-name input in step with a string preference. SetPrefsKey must be called before
 * edits are saved; until then SetName ignores input. Each edit is trimmed, stored, sent to Friends
 * and announced through OnChange. An empty stored name makes the input show a suggested name
 * instead.
 */
using UnityEngine;

public class NameSelector : MonoBehaviour
{
    public UIInput input;

	public System.Action OnChange;

    private PrefsString prefsData;

    void Awake()
    {
        EventDelegate.Set(input.onChange, () =>
        {
            SetName(input.value);
        });
    }

    public string GetName()
    {
        return input.value;
    }

    void SetName(string newName)
    {
        if (prefsData == null)
        {
            return;
        }

        // The trimmed name is what gets stored; the input field itself is not rewritten here.
        newName = newName.Trim();
        prefsData.SetValue(newName);
        CheckMyName();
        Friends.SetPlayerInfo(prefsData);
        if (OnChange != null)
        {
            OnChange();
        }
    }

    public void SetPrefsKey(string newPrefKey)
    {
        prefsData = new PrefsString(newPrefKey, string.Empty);
        CheckMyName();
        SetNameValue(prefsData.ToString());
    }

    void SetNameValue(string newName)
    {
        input.value = newName;
    }

    void CheckMyName()
    {
        if ((string)prefsData == string.Empty)
        {
            string myName = string.Empty;
            if (Friends.GetMyInfo() != null)
            {
                myName = Friends.GetMyInfo().GetFullName();
            }

            if (!string.IsNullOrEmpty(myName))
            {
                SetNameValue(myName);
            }
            else
            {
                string generatedMyName = SdUtils.GenerateMyName();
                if (!string.IsNullOrEmpty(generatedMyName))
                {
                    SetNameValue(generatedMyName);
                }
                else
                {
                    // Random.Range with integers excludes the upper bound, so the suffix runs from
                    // 0 to 998.
                    SetNameValue(string.Format("Player{0}", Random.Range(0, 999)));
                }
            }
        }
    }
}
