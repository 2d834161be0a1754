/*
 * Drives the language picker. It fills FlagPanel tiles with flags and names and marks the saved
 * language as selected. When a tile's click event arrives, it saves the language index in Global,
 * closes the language and options panes, returns to the main menu and switches localization.
 * flags, nameLanguages and flagPanel are parallel arrays indexed together.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using MIVEFEN.Localization;
using System.Collections.Generic;

public class LanguageChoose : MonoBehaviour
{
    public Sprite[] flags;
    /// <summary>
    /// This order matches the flag sprites and the index stored in Global. Each name must equal a
    /// ParseLang case, or the code comes back empty.
    /// </summary>
    public string[] nameLanguages = new string[] { "British", "American", "German", "Italian", "Polish", "French", "Spanish", "Portuguese", "Russian", "Hungarian", "Dutch", "Indonesian", "Thai", "Turkish", "Vietnamese" };
    public FlagPanel currentLanguage;
    public FlagPanel[] flagPanel;
    public int intDefaultPanel = 1;
    private int currentLanguageIndex;

    void OnEnable()
    {
        currentLanguageIndex = Global.GetLanguage;
        FlagPanel.eFlagSelected += FlagSelected;
        // The loop is bounded by flags.Length, so flagPanel and nameLanguages need at least that
        // many entries.
        for (int i = 0, n = flags.Length; i < n; i++)
        {
            flagPanel[i].changeFlag(flags[i], nameLanguages[i]);
            flagPanel[i].controller = this;
        }
        PanelUnselectAll();
        // When the saved language is not the default, currentLanguage shows the saved language and
        // the panel at the saved index takes the default's flag and name. With saved index 4 and
        // default 1, currentLanguage shows Polish and panel 4 shows American.
        if (currentLanguageIndex != intDefaultPanel)
        {
            currentLanguage.changeFlag(flags[currentLanguageIndex], nameLanguages[currentLanguageIndex]);
            flagPanel[currentLanguageIndex].changeFlag(flags[intDefaultPanel], nameLanguages[intDefaultPanel]);
        }
        PanelSelect(intDefaultPanel);
    }

    private void FlagSelected(string name)
    {
        int i, n = flags.Length;
        for (i = 0; i < n; i++)
        {
            // Contains is a substring test, so the first panel in index order whose label contains
            // the name is taken. If that slot's own name does not contain it, for example because
            // its label was swapped, the default index is saved instead.
            if (flagPanel[i].flagName.text.Contains(name))
            {
                if (nameLanguages[i].Contains(name))
                {
                    Global.GetLanguage = i;
                }
                else
                {
                    Global.GetLanguage = intDefaultPanel;
                }
                PanelUnselectAll();
                PanelSelect(i);
                MenuController.instance.paneLanguage.SetActive(false);
                MenuController.instance.paneOptions.SetActive(false);
                MenuController.instance.OpenMainMenu();
                LocalizationManager.SwitchTo(ParseLang(name));
                break;
            }
        }
    }

    /// <summary>
    /// Waits ten seconds of scaled time, one frame per step, and then loads the MainMenu scene.
    /// </summary>
    private IEnumerator WaitForLoadScene()
    {
        float t = 0;
        while (t < 10)
        {
            t += Time.deltaTime;
            yield return null;
        }
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Maps a display name to a two-letter language code. British and American both give "en", and
    /// any unlisted name gives an empty string.
    /// </summary>
    string ParseLang(string lang)
    {
        switch (lang)
        {
            case "British":
                return "en";
            case "American":
                return "en";
            case "German":
                return "de";
            case "Italian":
                return "it";
            case "Polish":
                return "pl";
            case "French":
                return "fr";
            case "Spanish":
                return "es";
            case "Portuguese":
                return "pt";
            case "Russian":
                return "ru";
            case "Hungarian":
                return "hu";
            case "Dutch":
                return "nl";
            case "Indonesian":
                return "id";
            case "Thai":
                return "th";
            case "Turkish":
                return "tr";
            case "Vietnamese":
                return "vi";
        }
        return string.Empty;
    }

    /// <summary>
    /// This runs the same path as a click. When a panel matched, the popup is then hidden and the
    /// main menu and localization switch run again.
    /// </summary>
    public void SelectLanguage(string lang)
    {
        FlagSelected(lang);
        MenuController.instance.languagePopup.SetActive(false);
        MenuController.instance.OpenMainMenu();
        LocalizationManager.SwitchTo(ParseLang(lang));
    }

    private void PanelSelect(int i)
    {
        // Null slots are skipped, but i must still be within the array.
        if (flagPanel[i] != null)
        {
            flagPanel[i].markSeleted.SetActive(true);
            flagPanel[i].bgSeleted.SetActive(true);
        }
    }

    private void PanelUnselect(int i)
    {
        if (flagPanel[i] != null)
        {
            flagPanel[i].markSeleted.SetActive(false);
            flagPanel[i].bgSeleted.SetActive(false);
        }
    }

    private void PanelUnselectAll()
    {
        int n = flagPanel.Length;
        for (int i = 0; i < n; i++)
        {
            PanelUnselect(i);
        }
    }
}
