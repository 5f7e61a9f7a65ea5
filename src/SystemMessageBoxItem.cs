/*
 * Shows one row of the message box: the description of a single PetRewardInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemMessageBoxItem : MonoBehaviour
{
    public RectTransform rectTransform;
   
    public Text txtDescription;

    void Start()
    {
    }

    public void InitMe(PetRewardInfo petBonusInfo){
        txtDescription.text = petBonusInfo.description;
    }
}
