/*
 * One button per language. SetButtonLanguage must run first: it stores the language and callback
 * and sets the flag sprite and label from the enum's name. Clicking calls SetLanguage, which
 * switches the app language, relights the selection marker and invokes the callback so the owner
 * can refresh the other buttons.
 */
using System;
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public UISprite flag;
    public UILabel label;
    public GameObject selectedObject;

    Language langauge;

    System.Action onChange;

    internal void SetButtonLanguage(Language newLangauge, Action onChangeLangauge)
    {
        onChange = onChangeLangauge;
        langauge = newLangauge;

        flag.spriteName = langauge.ToString();
        label.text = langauge.ToString();

        UpdateButton();
    }

    public void SetLanguage()
    {
        LanguageUtils.ChangeLanguage(langauge.ToString());
        UpdateButton();
        if (onChange != null)
        {
            onChange();
        }
    }

    internal void UpdateButton()
    {
        if (The.languageSetup.CurrentLanguage == langauge)
        {
            NGUITools.SetActiveSelf(selectedObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(selectedObject, false);
        }
    }
}
