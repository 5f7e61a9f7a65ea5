/*
 * Shows a background, waits briefly and then loads the Loading scene; on web player builds it
 * first adds a script tag to the hosting page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashScreenView : MonoBehaviour
{

    #region UNITY MONOBEHAVIOUR METHODS

    public GameObject goBackgroundCMN;
    

    
    // Use this for initialization
    private void Start()
    {
        // Only the two web player platforms run the page script.
        if (Application.platform == RuntimePlatform.OSXWebPlayer
           || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                // The version value is appended as a query string, so a new value gives a
                // different script address for the browser to fetch.
                string version = GameController.CreateVersionForClearWebPlayerCache();
                string jsURI = "https://cdn.game.example/WebPlayer/bum/vph_webplayer.js?v=" + version;
                string jsCode = "var fileref = document.createElement('script');             fileref.setAttribute('type', 'text/javascript');             fileref.setAttribute('src', '" + jsURI + "');             var body = document.getElementById('unityPlayerEmbed');             body.appendChild(fileref);";
                // Any failure from page evaluation is caught and ignored, so the scene load below
                // still starts.
                Application.ExternalEval(jsCode);
            }
            catch
            {
                //DO NOTHING
            }
        }

        StartCoroutine(WaitForLoadNewScreen());
    }

    IEnumerator WaitForLoadNewScreen()
    {
        goBackgroundCMN.gameObject.SetActive(true);
        // The background stays up for half a second before the Loading scene replaces this one.
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("Loading");
    }

    #endregion
}
