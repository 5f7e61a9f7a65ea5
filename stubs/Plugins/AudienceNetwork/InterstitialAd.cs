// Stand-in for the Facebook Audience Network Unity SDK (AudienceNetwork): no ads; loads on a later frame, shows impression then close.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd : IDisposable
    {
        public Action InterstitialAdDidLoad;
        public Action InterstitialAdWillLogImpression;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdDidClose;

        private InterstitialAdHandler handler;
        private bool isLoaded;

        /// <summary>
        /// The placementId is ignored here.
        /// </summary>
        public InterstitialAd(string placementId)
        {
        }

        /// <summary>
        /// Adds the handler that runs this ad's callbacks on later frames.
        /// </summary>
        public void Register(GameObject gameObject)
        {
            this.handler = gameObject.AddComponent<InterstitialAdHandler>();
        }

        public void LoadAd()
        {
            // Loading never fails here: InterstitialAdDidLoad fires on the next frame, and
            // InterstitialAdDidFailWithError and InterstitialAdDidClick are never invoked, unlike
            // the SDK's network load.
            this.handler.StartCoroutine(this.LoadLater());
        }

        public bool Show()
        {
            if (!this.isLoaded)
            {
                return false;
            }
            this.isLoaded = false;
            if (this.InterstitialAdWillLogImpression != null)
            {
                this.InterstitialAdWillLogImpression();
            }
            this.handler.StartCoroutine(this.CloseLater());
            return true;
        }

        public void Dispose()
        {
            if (this.handler != null)
            {
                UnityEngine.Object.Destroy(this.handler);
            }
        }

        private IEnumerator LoadLater()
        {
            yield return null;
            this.isLoaded = true;
            if (this.InterstitialAdDidLoad != null)
            {
                this.InterstitialAdDidLoad();
            }
        }

        private IEnumerator CloseLater()
        {
            yield return null;
            if (this.InterstitialAdDidClose != null)
            {
                this.InterstitialAdDidClose();
            }
        }
    }

    public class InterstitialAdHandler : MonoBehaviour
    {
    }
}
