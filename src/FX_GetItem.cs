/*
 * Plays a reward icon's pop animation, waits 0.8 seconds, then tweens the object's world position
 * to a target over 0.5 seconds and destroys it. The whole effect lasts about 1.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class FX_GetItem : MonoBehaviour {
    public ImageUIHelper icon;
    [HideInInspector]
    public RectTransform rectTransform;
    [HideInInspector]
    private RectTransform rtRewardIcon;
    public Animation fxAnimation;
    private Vector3 _destPos;
    private string _rewardBundleName = string.Empty;

    public void Awake() {
        // Cached here so a caller can reparent the effect right after Instantiate, before
        // ChangeItem runs.
        rectTransform = GetComponent<RectTransform>();
        // Stops the animation so it plays only when ChangeItem starts it.
        fxAnimation.Stop();
        
    }

    public void ChangeItem(string rewardIcon, Vector3 destPos) {
        _destPos = destPos;
        _rewardBundleName = rewardIcon;
        icon.SetSprite(_rewardBundleName);
        fxAnimation.Play();
        StartCoroutine(WaitAndMoveItemCollected());
        
    }

    IEnumerator WaitAndMoveItemCollected() {
        yield return new WaitForSeconds(.8f);
        MoveToDestAndDestroy(_destPos);
    }

    /// <summary>
    /// Tweens from the current world position with an ease-out cubic curve. Destroy runs when the
    /// tween completes.
    /// </summary>
    public void MoveToDestAndDestroy(Vector3 dest) {
        #region move to top
        //move to top
        LeanTween.value(this.gameObject, OnMoveItemToDest, transform.position, dest
            , (.5f)
        ).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnMoveItemToDestCompleted);
        #endregion
    }

    private void OnMoveItemToDest(Vector3 pos) {
        transform.position = pos;
    }

    private void OnMoveItemToDestCompleted() {
        Destroy(gameObject);
    }



}
