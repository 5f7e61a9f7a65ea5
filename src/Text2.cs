using com.torlabex;
using UnityEngine.UI;

/// <summary>
/// A Text that shows the LanguageManager text of its key, with its tokens filled in, and redraws
/// when the locale changes. A non-empty alternativeText is shown instead.
/// </summary>
public class Text2 : Text
{
    /// <summary>
    /// Set in the scene or by SetLocalize; with no key the text is left as it is.
    /// </summary>
    public string key;
    public string alternativeText;

    private string[] _tokens;

    void OnEnable()
    {
        LanguageManager.api.OnLocaleChange += this.OnLanguageChanged;
        this.OnLanguageChanged();
    }

    void OnDisable()
    {
        LanguageManager.api.OnLocaleChange -= this.OnLanguageChanged;
    }

    /// <summary>
    /// Without tokens the tokens set before are kept, so SetTokens may come before or after.
    /// </summary>
    public void SetLocalize(string key, params string[] tokens)
    {
        this.key = key;
        if (tokens != null && tokens.Length > 0)
        {
            this._tokens = tokens;
        }
        this.OnLanguageChanged();
    }

    public void SetTokens(params string[] tokens)
    {
        this._tokens = tokens;
        this.OnLanguageChanged();
    }

    public void OnLanguageChanged()
    {
        if (!string.IsNullOrEmpty(this.alternativeText))
        {
            this.text = this.alternativeText;
        }
        else if (this.key != null)
        {
            this.text = LanguageManager.api.GetKey(this.key, this._tokens);
        }
    }
}
