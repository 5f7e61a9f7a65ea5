/*
 * Shows a message box that drops in from far above the screen and, once the entry tween ends,
 * fills its content with one row per PetRewardInfo. InitMessage must supply the list before that
 * tween completes, because the rows are built from lstPetBonusInfo in the completion callback.
 * Closing tweens the box back up and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SOLNEVO.Pet;

public class SystemMessageBoxManager : MonoBehaviour {

    public RectTransform rectTransform;

    public RectTransform rectTransformContent;
    public GameObject goLoading;
    public Text txtTitle;
    /// <summary>
    /// Content height is 200 × row count; for example, 3 rows give 600.
    /// </summary>
    float blockHeight = 200.0f;
    List<PetRewardInfo> lstPetBonusInfo;

    BundleData bundleData;
    GameObject prefPetDailyRewardItem;

    void Awake()
    {
        goLoading.gameObject.SetActive(true);
        MoveMeToAppearPos();
    }

    SystemMessageBoxItem CreatePetBonusItem()
    {
        // The loader and the row prefab are created on first use and then cached for this
        // instance.
        if (bundleData == null)
        {
            bundleData = new BundleData();
        }

        if (prefPetDailyRewardItem == null)
        {
            prefPetDailyRewardItem = bundleData.GetPrefabSystemMessageBoxItem();
        }

        GameObject go = GameObject.Instantiate(prefPetDailyRewardItem);
        var item = go.GetComponent<SystemMessageBoxItem>();

        return item;
    }

    public void InitMessage(List<PetRewardInfo> lstData, string title){
        txtTitle.text = title;
        lstPetBonusInfo = lstData;
       
    }

    public void OnClickClose()
    {
        MoveMeToDestroyPos();
    }

    void MoveMeToDestroyPos()
    {
        // Screen.height × 4 lies well above the visible area, and the move takes 0.5 s with a
        // cubic ease.
        LeanTween.value(gameObject, OnMoveMeToDestroyPosUpdateValue, rectTransform.transform.localPosition.y, Screen.height * 4, 0.5f)
            .setEase(LeanTweenType.easeOutCubic).setOnComplete(OnReadyClose);
    }

    void OnReadyClose()
    {
        Destroy(gameObject);
    }

    void OnMoveMeToDestroyPosUpdateValue(float val)
    {
        rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
    }

    void MoveMeToAppearPos()
    {
        // The box is placed above the screen before tweening, because the tween starts from the
        // current y.
        rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, Screen.height * 4, rectTransform.transform.localPosition.z);

        LeanTween.value(gameObject, OnMoveMeToAppearPosUpdateValue, rectTransform.transform.localPosition.y, 0, 0.5f)
            .setEase(LeanTweenType.easeOutCubic).setOnComplete(OnMoveToAppearPosComplete);
    }

    void OnMoveMeToAppearPosUpdateValue(float val)
    {
        rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
    }

    void OnMoveToAppearPosComplete()
    {
        for (int i = 0; i < lstPetBonusInfo.Count; i++)
        {
            var item = CreatePetBonusItem();
            item.InitMe(lstPetBonusInfo[i]);
            item.rectTransform.SetParent(rectTransformContent, false);
        }
        // The loading indicator is hidden only after all rows have been built.
        goLoading.gameObject.SetActive(false);
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, blockHeight * lstPetBonusInfo.Count);
    }
}
