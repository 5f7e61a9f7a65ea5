/*
 * Switches between a full and an empty image. Every public call first turns both off, so at most
 * one image shows, and HideMe leaves neither visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldItemView : MonoBehaviour
{
    public Image imgFull;
    public Image imgEmpty;

    void Start()
    {
    }

    void HideAll()
    {
        imgFull.gameObject.SetActive(false);
        imgEmpty.gameObject.SetActive(false);
    }

    public void ShowFull()
    {
        HideAll();
        imgFull.gameObject.SetActive(true);
    }

    public void ShowEmpty()
    {
        HideAll();
        imgEmpty.gameObject.SetActive(true);
    }

    public void HideMe()
    {
        HideAll();
    }
}
