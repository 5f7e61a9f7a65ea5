using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Language chooser in the settings panel: one flag per LanguageManager locale under Content.
/// Choosing one sets the locale, which every Text2 redraws for, and keeps it for the next start.
/// </summary>
public class ShowLocalize : MonoBehaviour
{
    public RectTransform Content;
    /// <summary>
    /// A flag: a Button with a RawImage that shows the locale's flag image.
    /// </summary>
    public GameObject FlagPrefab;

    private List<GameObject> _flags = new List<GameObject>();

    /// <summary>
    /// Replaces the flags of an earlier opening.
    /// </summary>
    public void CreateFlag()
    {
        for (int i = 0; i < _flags.Count; i++)
        {
            Destroy(_flags[i]);
        }
        _flags.Clear();
        foreach (string locale in LanguageManager.api.GetLocales())
        {
            GameObject go = Instantiate(FlagPrefab);
            go.transform.SetParent(Content, false);
            go.GetComponent<RawImage>().SetTextureFromUrl(LanguageManager.api.GetFlagUrl(locale));
            string key = locale;
            go.GetComponent<Button>().onClick.AddListener(() => ChooseLocale(key));
            _flags.Add(go);
        }
    }

    private void ChooseLocale(string locale)
    {
        LanguageManager.api.SetLocale(locale);
        PlayerPrefs.SetString("PrefsKeyHasLocalizeDefault", locale);
    }
}
