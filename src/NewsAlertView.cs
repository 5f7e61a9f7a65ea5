/*
 * Shows a brief news toast. Once awake, it subscribes to GameModel news updates, fills in avatar,
 * name and text for each update, and animates the toast in and back out.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsAlertView : MonoBehaviour
{
    public RawImage AvatarImage;
    public Text InfoText;
    public Text NameText;
    public RectTransform Myself;

    private void Awake()
    {
        // The subscription is added on every Awake and never removed in this class.
        GameModel.Api.OnNewsUpdate += Init;
    }

    public void Init(NewsInfo data)
    {
        // The avatar URL comes from formatting the configured avatar pattern with the news item's
        // FacebookId.
        ResourceUtils.SetTextureFromUrl(AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, data.FacebookId));
        NameText.text = data.PlayerName;
        InfoText.text = GameUtils.GetTextNewsInfo(data);
        Show();
    }
    
    /// <summary>
    /// SetAsLastSibling draws the toast above its siblings. The toast slides from y 0 to -250 over
    /// 0.5 s, and its completion starts the return slide.
    /// </summary>
    private void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        LeanTween.value(gameObject, OnUpdatePos, 0,-250,0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(OnShowComplete);
    }
    
    /// <summary>
    /// After a 5 s delay the toast slides back to 0 over 0.5 s and is then deactivated.
    /// </summary>
    private void OnShowComplete()
    {
        LeanTween.value(gameObject, OnUpdatePos, -250,0, 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(OnHideComplete).setDelay(5f);
    }

    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
    
    private void OnUpdatePos(float val)
    {
        Myself.anchoredPosition = new Vector2(0, val);
    }
}
