/*
 * Shows an Audience Network interstitial ad behind a button and grants a reward after the ad
 * closes. Awake loads an ad and publishes LoadInterstitial through
 * GameConfig.InfoTimeAd.HandleOpenAd so other code can request a fresh one. The button becomes
 * usable once an ad has loaded and IsOpenAd allows it. Closing the ad asks the game service for
 * the reward. The reply spawns a reward item view and keeps GameController not ready for about
 * four seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using AudienceNetwork;

public class OpenAdControler : MonoBehaviour 
{		
	public bool IsUnityAd;
	public Button ButtonOpenAd;
	 private GameObject _objPrefabItemRewardFlyIntoRewardList ;
	private AudienceNetwork.InterstitialAd interstitialAd;

	public void Awake()
	{
		BundleData bundleData = new BundleData();
		_objPrefabItemRewardFlyIntoRewardList = bundleData.GetPrefabItemRewardGacha();

		LoadInterstitial();
		// The button stays off until the load callback turns it on.
		ButtonOpenAd.interactable = false;
		GameConfig.InfoTimeAd.HandleOpenAd = LoadInterstitial;
	}

	public void LoadInterstitial()
	{
		// Any previous ad is disposed before it is replaced, so repeated calls through
		// HandleOpenAd leave only one live ad.
		if (interstitialAd != null) {
			interstitialAd.Dispose();
		}
		interstitialAd = new AudienceNetwork.InterstitialAd("YOUR_PLACEMENT_ID");
        // Register OnLoad and OnClick to perform custom actions
        interstitialAd.Register(this.gameObject);
                
        // Set delegates to get notified on results.
        interstitialAd.InterstitialAdDidLoad = delegate () {
            Debug.Log("Interstitial ad loaded.");
            ButtonOpenAd.interactable = GameConfig.InfoTimeAd.IsOpenAd;
        };
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error) {
            Debug.Log("Interstitial ad failed to load with error: " + error);
        };
        interstitialAd.InterstitialAdWillLogImpression = delegate () {
            Debug.Log("Interstitial ad logged impression.");
        };
        interstitialAd.InterstitialAdDidClick = delegate () {
            Debug.Log("Interstitial ad clicked.");
        };
        interstitialAd.InterstitialAdDidClose = delegate () {
            OnAdFinish();
        };

        // Initiate the request to load the ad.
        interstitialAd.LoadAd();
	}

	public void Update () 
	{

	}
    // Show the ad
    public void ShowAd() {
            interstitialAd.Show();
    }

	private void PlayUnityVideoAd( System.Action<bool> onVideoPlayed)
	{

	}

	private void PlayPokktVideoAd()
	{

	}
	private void OnAdFinish()
	{
		GameService.Api.RequestVideoAdComplete(OnGetRewardGachaComplete);
		// The button stays off until another ad loads or OpenButtonAd runs.
		ButtonOpenAd.interactable = false;
	}

	public void OnGetRewardGachaComplete(object[] responseData)
	{
		GameController.Api.IsReady = false;

		string rewardId = string.Empty;
		string quantity = "1";

 		Dictionary<string, object> data = ((Dictionary<string, object>)responseData[0]);

		int gold = Utils.Get<int> (data, "gold", true);
		// The checks run in order: gold, gem, spin, then asset prefix. Each match overwrites the
		// last, so only the final match is shown: gold 50 with gem 5 gives item_gem with quantity
		// "5". With no match, rewardId stays empty and quantity stays "1".
		if (gold > 0) 
		{
			rewardId = "item_gold";
			quantity = gold.ToString ();
		}

		int gem = Utils.Get<int> (data, "gem", true);
		if (gem > 0) 
		{
			rewardId = "item_gem";
			quantity = gem.ToString ();
		}

		int spin = Utils.Get<int> (data, "spin", true);
		if (spin > 0) 
		{
			rewardId = "spin_1";
			quantity = spin.ToString ();
		}

		string assetNamePrefix = Utils.Get<string> (data, "assetNamePrefix", true);
		if (!string.IsNullOrEmpty(assetNamePrefix))
		{
			rewardId = assetNamePrefix;
			quantity = Utils.Get<int> (data, "quantity", true).ToString ();
		}

		StartCoroutine(CreateReward(rewardId, quantity));
	}

	IEnumerator CreateReward(string rewardId, string quantity)
	{
		// IsReady stays false from the reply until 3 seconds after the item appears, about 4
		// seconds in all.
		yield return new WaitForSeconds(1f);
		var obj = GameObject.Instantiate(_objPrefabItemRewardFlyIntoRewardList);
		// Passing false keeps the prefab's local layout values under the new parent.
		obj.transform.SetParent(this.transform.parent,false);
		ItemRewardGachaView itemRewardView = obj.GetComponent<ItemRewardGachaView>();
		itemRewardView.ChangeItem(rewardId,quantity);
		yield return new WaitForSeconds(3f);
		GameController.Api.IsReady = true;
	}

    public void OnDestroy() {
        if (interstitialAd != null) {
            interstitialAd.Dispose();
        }
        Debug.Log("InterstitialAdTest was destroyed!");
    }

    public void OpenButtonAd()
    {
    	ButtonOpenAd.interactable = true;
    }
}
