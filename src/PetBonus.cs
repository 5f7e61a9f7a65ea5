/*
 * Shows a pop-up list of pet bonuses. PetBonusItem renders one bonus, greying it out with a mask
 * when it is inactive. PetBonusManager slides in from far above as soon as it wakes. Only when
 * that slide ends does it build one item per bonus from a prefab, hide the loading indicator and
 * size the content to fit. Closing slides the pop-up away again and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PetBonusItem : MonoBehaviour
{
    public RectTransform rectTransform;
    public Text txtTitle;
    public Text txtDescription;
    public GameObject goMaskDisable;
    void Start()
    {

    }

    /// <summary>
    /// The mask is shown exactly when the bonus is not active.
    /// </summary>
    public void InitMe(PetRewardInfo petBonusInfo)
    {
        this.txtTitle.text = petBonusInfo.title;
        this.txtDescription.text = petBonusInfo.description;
        if (petBonusInfo.isActive)
        {
            goMaskDisable.gameObject.SetActive(false);
        }
        else {
            goMaskDisable.gameObject.SetActive(true);
        }
    }
}


public class PetBonusManager : MonoBehaviour
{
    public RectTransform rectTransform;
    public RectTransform rectTransformContent;
    public GameObject goLoading;
    /// <summary>
    /// Must be set through InitBonusItem before the 0.5 s appear slide ends, because
    /// OnMoveToAppearPosComplete reads it.
    /// </summary>
    private List<PetRewardInfo> lstPetBonusInfo;

    private BundleData bd;
    private GameObject prefPetBonusItem;
    /// <summary>
    /// Fixed height per bonus item, used to size the content area.
    /// </summary>
    private float blockHeight = 235.0f;

    void Awake()
    {
        goLoading.gameObject.SetActive(true);
        MoveMeToAppearPos();
    }

    /// <summary>
    /// The BundleData and the prefab are created once on first use and reused for every later item.
    /// </summary>
    private PetBonusItem CreatePetBonusItem()
    {
        if (bd == null) { bd = new BundleData(); }
        if (prefPetBonusItem == null) { prefPetBonusItem = bd.GetPrefabPetBonusItem(); }

        var go = Instantiate(prefPetBonusItem);

        return go.GetComponent<PetBonusItem>();
    }

    public void InitBonusItem(List<PetRewardInfo> lstData)
    {
        lstPetBonusInfo = lstData;
    }

    public void OnClickClose()
    {
        MoveMeToDestroyPos();
    }

    /// <summary>
    /// Slides up to four screen heights from the current y, then OnReadyClose destroys the whole
    /// object.
    /// </summary>
    private void MoveMeToDestroyPos()
    {
        LeanTween.value(gameObject, OnMoveMeToDestroyPosUpdateValue, rectTransform.transform.localPosition.y, Screen.height * 4, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnReadyClose);
    }

    private void OnReadyClose()
    {
        Destroy(gameObject);
    }

    private void OnMoveMeToDestroyPosUpdateValue(float val)
    {
        rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
    }

    /// <summary>
    /// The panel is placed four screen heights up, then eased down to local y 0 over 0.5 s; x and z
    /// are kept.
    /// </summary>
    private void MoveMeToAppearPos()
    {
        rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, Screen.height * 4, rectTransform.transform.localPosition.z);
        LeanTween.value(gameObject, OnMoveMeToAppearPosUpdateValue, rectTransform.transform.localPosition.y, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnMoveToAppearPosComplete);
    }

    private void OnMoveMeToAppearPosUpdateValue(float val)
    {
        rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
    }

    /// <summary>
    /// SetParent with false keeps the prefab's local layout. For example, four bonuses give a
    /// content height of 4 × 235 = 940.
    /// </summary>
    private void OnMoveToAppearPosComplete()
    {
        for (int i = 0; i < lstPetBonusInfo.Count; i++)
        {
            PetBonusItem petBonusItem = CreatePetBonusItem();
            petBonusItem.InitMe(lstPetBonusInfo[i]);
            petBonusItem.rectTransform.SetParent(rectTransformContent, false);
        }
        this.goLoading.gameObject.SetActive(false);
        this.rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, blockHeight * lstPetBonusInfo.Count);
    }
}
