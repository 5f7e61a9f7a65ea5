using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads art from asset bundles. The bundle config at Config.UrlBundleConfig names each bundle:
/// { "island1": {"url":s,"version":i}, ..., "boss": {...}, "gacha": {...}, "farm": {...} }. Island
/// art (and its shop thumbnails) is in the bundle named IslandData.BundleName, the boss in "boss",
/// the gacha models and image in "gacha", the farm trees in "farm", and each pet in the resource
/// config's "minion" entry named by the pet's asset prefix. GameResource downloads each bundle (or takes
/// it from the cache) and unloads it once the asset is taken.
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
    private static AssetBundleLoader _api;

    public static AssetBundleLoader Api
    {
        get
        {
            if (_api == null)
            {
                var loaderObj = new GameObject("AssetBundleLoader");
                DontDestroyOnLoad(loaderObj);
                _api = loaderObj.AddComponent<AssetBundleLoader>();
            }
            return _api;
        }
    }

    private Dictionary<string, BundleDetail> _bundleConfig = new Dictionary<string, BundleDetail>();

    public IEnumerator Initialize(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Dictionary<string, object> data = welralia.JsonUtils.ToJson(www.text).As<Dictionary<string, object>>();
        foreach (string name in data.Keys)
        {
            this._bundleConfig[name] = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, name), Application.platform);
        }
    }

    /// <summary>
    /// Every kind is loaded the same way here; the style only says what the caller expects.
    /// </summary>
    public void LoadIsland(string bundleName, string assetName, StyleAssetIland style, Action<Sprite> onComplete)
    {
        StartCoroutine(this.LoadAsset(this._bundleConfig[bundleName], assetName, onComplete));
    }

    public IEnumerator LoadSpriteIsland(string bundleName, string assetName, Action<Sprite> onComplete)
    {
        return this.LoadAsset(this._bundleConfig[bundleName], assetName, onComplete);
    }

    public IEnumerator LoadThump(string bundleName, string assetName, Action<Sprite> onComplete)
    {
        return this.LoadAsset(this._bundleConfig[bundleName], assetName, onComplete);
    }

    public void LoadTextureIsland(string bundleName, string assetName, Action<Texture2D> onComplete)
    {
        StartCoroutine(this.LoadAsset(this._bundleConfig[bundleName], assetName, onComplete));
    }

    public void LoadObjectIsland(string bundleName, string assetName, Action<GameObject> onComplete)
    {
        StartCoroutine(this.LoadAsset(this._bundleConfig[bundleName], assetName, onComplete));
    }

    public void LoadImageGacha(string assetName, Action<Sprite> onComplete)
    {
        StartCoroutine(this.LoadAsset(this._bundleConfig["gacha"], assetName, onComplete));
    }

    public IEnumerator LoadGacha(string name, Action<GameObject> onComplete)
    {
        return this.LoadAsset(this._bundleConfig["gacha"], name, onComplete);
    }

    public void LoadBoss(string name, Action<GameObject> onComplete)
    {
        StartCoroutine(this.LoadAsset(this._bundleConfig["boss"], name, onComplete));
    }

    /// <summary>
    /// The asset is "{prefix}_egg" or "{prefix}_minion", and the pet's bundle is the prefix's.
    /// </summary>
    public void StartLoadModelMinion(string asset, Action<GameObject> onComplete)
    {
        string prefix = asset.Substring(0, asset.LastIndexOf('_'));
        StartCoroutine(this.LoadAsset(GameModel.Api.Bundle.GetMinionBundle(prefix), asset, onComplete));
    }

    public void LoadTree(string name, Action<GameObject> onComplete)
    {
        StartCoroutine(this.LoadAsset(this._bundleConfig["farm"], name, onComplete));
    }

    /// <summary>
    /// Ends once the asset is given. A bundle that fails to download is tried again by GameResource.
    /// </summary>
    private IEnumerator LoadAsset<T>(BundleDetail detail, string assetName, Action<T> onComplete) where T : UnityEngine.Object
    {
        bool done = false;
        GameResource.Api.LoadBundleFile(detail.BundleUrl, detail.BundleVersion, null, bundle =>
        {
            done = true;
            onComplete(bundle.LoadAsset<T>(assetName));
        }, true);
        while (!done)
        {
            yield return null;
        }
    }
}
