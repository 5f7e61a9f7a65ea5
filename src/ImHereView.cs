/*
 * Toggles its own game object on and off through ShowMe and HideMe; Start and Update do nothing.
 */
using UnityEngine;

public class ImHereView : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void ShowMe()
    {
        gameObject.SetActive(true);
    }

    public void HideMe()
    {
        gameObject.SetActive(false);
    }
}
