using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the gem shop's QR-code tab: a VND price and the gems it buys.
/// </summary>
public class CardDescriptionView : MonoBehaviour
{
    public Text LabelVnd;
    public Text LabelGem;

    public void InitMe(string vnd, string gem)
    {
        LabelVnd.text = vnd;
        LabelGem.text = gem;
    }
}
