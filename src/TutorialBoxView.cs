/*
 * Shows a horizontal tutorial carousel of maxItem pages, each itemWidth wide, paged by tweening
 * the content's x position one width at a time. A page moves on a drag, on the Next button, or
 * automatically 4 seconds after the last move, and isMoving blocks any new move while a tween
 * runs. The start button shows the loading background and loads the Home scene with a progress
 * text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
public class TutorialBoxView : MonoBehaviour, IDragHandler
{
    public RectTransform rtContent;
    private bool isDrag = false;
    private Vector2 dragPos;
    public GameObject goBackgorund;
    public Text txtLoading;
    public Button btnNext;
    private float itemWidth = 1280;
    private int maxItem = 6;
    private bool isMoving = false;
    private LTDescr ltDescr;
    private void Start()
    {
        goBackgorund.gameObject.SetActive(false);
        StartCoroutine("WaitAndAutoScroll");
    }
    /// <summary>
    /// Auto-advances one page after 4 seconds unless already on the last page.
    /// </summary>
    private IEnumerator WaitAndAutoScroll()
    {

        yield return new WaitForSeconds(4);
        if (AllowSwipeLeft())
        {
            SwipeLeft();
        }
    }
    public void OnDrag(PointerEventData data)
    {
        // Page index from the offset: an x of -2560 with a width of 1280 gives step 2, and the
        // last page is step 5.
        int step = (int)(rtContent.anchoredPosition.x * -1) / ((int)itemWidth);
        if (isMoving) return;
        // The first drag event only records the start point; a later event with a different x
        // triggers one page move.
        if (!isDrag)
        {
            isDrag = true;
            dragPos = data.position;
        }
        else
        {
            if (dragPos.x == data.position.x) return;
            if (dragPos.x < data.position.x)
            {
                //Swipe right
                if (step <= 0) return;
                SwipeRight();
            }
            else
            {
                //Swipe left
                if (step >= (maxItem - 1)) return;
                SwipeLeft();
            }

            //Reset isDrag comback at function OnMoveCompleted()
        }
    }

    private void SwipeLeft()
    {
        if (isMoving) return;
        // Stops the pending auto-advance so it cannot fire mid-tween; OnMoveCompleted restarts it.
        StopCoroutine("WaitAndAutoScroll");
        float pos = rtContent.anchoredPosition.x - itemWidth;
        isMoving = true;
        ltDescr =
            LeanTween.value(gameObject, OnMoveTutorial, rtContent.anchoredPosition.x, pos, 0.5f).setEase(LeanTweenType.easeOutCubic)
            .setOnComplete(OnMoveCompleted);
    }
    private void OnMoveTutorial(float val)
    {
        rtContent.anchoredPosition = new Vector2(val, rtContent.anchoredPosition.y);
    }

    /// <summary>
    /// Clears both flags so the next drag starts fresh, hides Next on the last page and restarts
    /// the 4-second timer.
    /// </summary>
    private void OnMoveCompleted()
    {
        isMoving = false;
        isDrag = false;
        int step = (int)(rtContent.anchoredPosition.x * -1) / ((int)itemWidth);
        if (step >= (maxItem - 1))
        {
            btnNext.gameObject.SetActive(false);
        }
        else
        {
            btnNext.gameObject.SetActive(true);
        }
        StopCoroutine("WaitAndAutoScroll");
        StartCoroutine("WaitAndAutoScroll");
    }
    private void SwipeRight()
    {
        if (isMoving) return;
        StopCoroutine("WaitAndAutoScroll");
        float pos = rtContent.anchoredPosition.x + itemWidth;
        isMoving = true;
        LeanTween.value(gameObject, OnMoveTutorial, rtContent.anchoredPosition.x, pos, 0.5f).setEase(LeanTweenType.easeOutCubic)
            .setOnComplete(OnMoveCompleted);
    }
    public void OnStartClick()
    {
        goBackgorund.gameObject.SetActive(true);
        StartCoroutine(LoadingScene());
    }
    private void OnRequestFinishTutorialComplete(object[] responseData)
    {
    }
    /// <summary>
    /// Clears the first-time flag, then reports load progress each frame; a progress of 0.45 shows
    /// 45%.
    /// </summary>
    private IEnumerator LoadingScene()
    {
        GameModel.Api.Me.IsFirstTimeEnterGame = false;
        AsyncOperation loadSceneProcess = Application.LoadLevelAsync("Home");
        while (!loadSceneProcess.isDone)
        {
            txtLoading.text = "Đang tải... " + Mathf.RoundToInt(loadSceneProcess.progress * 100) + "%";
            yield return 0;
        }
    }

    private bool AllowSwipeLeft()
    {
        int step = (int)(rtContent.anchoredPosition.x * -1) / ((int)itemWidth);
        if (step >= (maxItem - 1)) return false;
        return true;
    }
    public void OnNextClick()
    {
        if (isMoving) return;
        if (!AllowSwipeLeft()) return;
        SwipeLeft();
    }
}
