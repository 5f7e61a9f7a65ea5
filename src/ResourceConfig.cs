/*
 * Builds an in-memory catalogue of downloadable bundles from one JSON document, then answers, for
 * the device the game runs on, which bundle entry to use and which URLs and versions to fetch.
 * Parse fills Data, IslandThumb, Localize, LocalizeFlag and Minion from one JSON string, and other
 * Parse methods fill the remaining collections from already decoded lists. Most per-name
 * collections hold one BundleDetail per platform, and the getters pick one of them from
 * UnityEngine.Application.platform. Every collection is filled with Dictionary.Add, so each
 * instance can be parsed only once, and repeated names or URLs throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResourceConfig
{
	/// <summary>
	/// Bundles from the "bundle" array, keyed by each BundleData's own BundleName; GetAllUrlItem
	/// and GetAllUrlThumb read from here.
	/// </summary>
	public Dictionary<string, BundleData> Data;
	/// <summary>
	/// A single set of island thumbnail entries with no name level, keyed by platform;
	/// GetDataIslandthumb reads it.
	/// </summary>
	public Dictionary<RuntimePlatform, BundleDetail> IslandThumb;
	/// <summary>
	/// Name-to-entry maps with no platform level; only their URLs are read back, through
	/// GetAllUrlLocalize, GetAllUrlLocalizeFlag and GetAllUrlSkyBoxIcon.
	/// </summary>
	public Dictionary<string, BundleDetail> Localize;
	public Dictionary<string, BundleDetail> LocalizeFlag;
	public Dictionary<string, BundleDetail> SkyboxIcon;
	/// <summary>
	/// Name, then platform, then entry: each inner dictionary is built with five keys (Android,
	/// IPhonePlayer, WindowsWebPlayer, WindowsPlayer, WP8Player) so the platform getters can index
	/// it directly.
	/// </summary>
	public Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>> FarmTree;
	public Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>> FarmReward;
	public Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>> Minion;
	public Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>> Boss;
	public Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>> SkyBoxBackground;
	public Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>> GachaPumb;

	/// <summary>
	/// Creates every collection empty, so getters and GetAllUrl methods can run before any parsing
	/// and return empty results or the not-found null rather than hitting a null field.
	/// </summary>
	public ResourceConfig()
	{
		this.Data = new Dictionary<string, BundleData>();
		this.Localize = new Dictionary<string, BundleDetail>();
		this.LocalizeFlag = new Dictionary<string, BundleDetail>();
		this.IslandThumb = new Dictionary<RuntimePlatform, BundleDetail>();
		this.FarmTree = new Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>>();
		this.FarmReward = new Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>>();
		this.Minion = new Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>>();
		this.Boss = new Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>>();
		this.SkyboxIcon = new Dictionary<string, BundleDetail>();
		this.SkyBoxBackground = new Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>>();
		this.GachaPumb = new Dictionary<string, Dictionary<RuntimePlatform, BundleDetail>>();
	}

	/// <summary>
	/// Decodes the text once, then hands each top-level section to its parser and returns this
	/// instance. A second call on the same instance throws as soon as ParseIslandThumb adds a
	/// platform key that already exists.
	/// </summary>
	public ResourceConfig Parse(string json)
    {
		welralia.Json jsonAsJson = welralia.JsonUtils.ToJson(json);
		// The "bundle", "islandthumb", "localize", "flagLocalizeImage" and "minion" sections are
		// all read without a presence check.
		List<welralia.Json> listAsJson = jsonAsJson["bundle"].AsList<welralia.Json>();
		Dictionary<string, object> dataIslandthumb = jsonAsJson["islandthumb"].As<Dictionary<string, object>>();
		Dictionary<string, object> dictLocalize = jsonAsJson["localize"].As<Dictionary<string, object>>();
		Dictionary<string, object> dictFlag = jsonAsJson["flagLocalizeImage"].As<Dictionary<string, object>>();

		// Island thumbnails, localize and flag entries are parsed before the bundle list, so if a
		// later section throws, these three maps are already filled.
		this.ParseIslandThumb(dataIslandthumb);
		this.ParseLocalize(dictLocalize);
		this.ParseLocalizeFlag(dictFlag);

		// parse others
        foreach(Dictionary<string, object> bundle in listAsJson)
        {
			// The foreach applies an explicit cast from welralia.Json to Dictionary<string,
			// object> for each element, which BundleData.Parse then reads.
			BundleData data = new BundleData().Parse(bundle);
			// Two bundles with the same BundleName make Add throw ArgumentException and stop the
			// rest of Parse, so minions would not be parsed.
			this.Data.Add(data.BundleName, data);
		}

		List<welralia.Json> listMinion = jsonAsJson["minion"].AsList<welralia.Json>();
		this.ParseMinion(listMinion);

		// Returning the instance allows new ResourceConfig().Parse(json) in one expression.
		return (this);
	}
	// for farm tree
	void ParseFarmTree(List<welralia.Json> lstFarmTree)
    {
		// Turns each element into one name-keyed set of five platform entries, read from the
		// "android", "ios", "web", "desktop" and "wp8" fields.
		for (int i = 0; i < lstFarmTree.Count; ++i)
		{
			// Each list element must cast to Dictionary<string, object>, or the cast throws
			// InvalidCastException.
			Dictionary<string, object> dict = (Dictionary<string, object>)lstFarmTree[i];
			string name = Utils.Get<string>(dict, "name");

			// Each entry is keyed by its own BundlePlatform, while lookups use the literal
			// platform passed to the constructor, so the two must match for the getters to find
			// it.
			Dictionary<RuntimePlatform, BundleDetail> treeBundle = new Dictionary<RuntimePlatform, BundleDetail>();
			BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "android"), RuntimePlatform.Android);
			treeBundle.Add(bundleAndroid.BundlePlatform, bundleAndroid);

			BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "ios"), RuntimePlatform.IPhonePlayer);
			treeBundle.Add(bundleiOS.BundlePlatform, bundleiOS);

			BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "web"), RuntimePlatform.WindowsWebPlayer);
			treeBundle.Add(bundleWeb.BundlePlatform, bundleWeb);

			BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "desktop"), RuntimePlatform.WindowsPlayer);
			treeBundle.Add(bundleDesktop.BundlePlatform, bundleDesktop);

			BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "wp8"), RuntimePlatform.WP8Player);
			treeBundle.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);

			// A repeated "name" makes Add throw and leaves the earlier trees in place.
			this.FarmTree.Add(name, treeBundle);
		}
	}
	/// <summary>
	/// An unknown name is logged and gives null, so callers must check the result; a known name is
	/// resolved by GetFarmBundleByDict.
	/// </summary>
	public BundleDetail GetFarmTreeBundle(string treeName)
    {
		if(!this.FarmTree.ContainsKey(treeName))
        {
			Debug.Log("Can not find key:" + treeName + " in GetFarmTreeBundle");
			return null;
		}

		Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail = this.FarmTree[treeName];

		return GetFarmBundleByDict(dictBundleDetail);
	}
    /// <summary>
    /// Picks the entry for the running platform. For example, Android and iPhone use their own
    /// keys, both Windows player and editor use the "desktop" entry, both web players use "web",
    /// WP8Player uses "wp8", and any other platform, such as the macOS editor, falls through to
    /// "desktop".
    /// </summary>
    public BundleDetail GetFarmBundleByDict(Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail)
    {
        RuntimePlatform platform = UnityEngine.Application.platform;
        if (platform == RuntimePlatform.Android)
        {
            return dictBundleDetail[RuntimePlatform.Android];
        }
        if (platform == RuntimePlatform.IPhonePlayer)
        {
            return dictBundleDetail[RuntimePlatform.IPhonePlayer];
        }
        if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
        {
            return dictBundleDetail[RuntimePlatform.WindowsPlayer];
        }
        if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer)
        {
            return dictBundleDetail[RuntimePlatform.WindowsWebPlayer];
        }
        // Everything that reaches this check except WP8Player is sent to the desktop entry, so
        // only WP8Player gets past it.
        if (platform != RuntimePlatform.WP8Player)
        {
            return dictBundleDetail[RuntimePlatform.WindowsPlayer];
        }
        return dictBundleDetail[RuntimePlatform.WP8Player];
    }
	/// <summary>
	/// Builds a URL-to-version map with one entry per tree, taking the entry for the current
	/// platform only.
	/// </summary>
	public Dictionary<string, int> GetAllUrlFarm()
    {
		Dictionary<string, int> TreeDict = new Dictionary<string, int>();
		foreach(KeyValuePair < string, Dictionary < RuntimePlatform, BundleDetail >> pair in this.FarmTree)
        {
			BundleDetail detail = this.GetFarmBundleByDict(pair.Value);
			// Keyed by URL, so two trees whose current-platform entries share a URL make Add
			// throw.
			TreeDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return TreeDict;
    }
	// for reward
	void ParseFarmReward(List<welralia.Json> lstFarmReward)
	{
		// Same shape as the farm tree parser: a "name" plus five platform objects per element,
		// stored in FarmReward.
		for (int i = 0; i < lstFarmReward.Count; ++i)
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)lstFarmReward[i];
			string name = Utils.Get<string>(dict, "name");

			Dictionary<RuntimePlatform, BundleDetail> rewardBundle = new Dictionary<RuntimePlatform, BundleDetail>();
			BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "android"), RuntimePlatform.Android);
			rewardBundle.Add(bundleAndroid.BundlePlatform, bundleAndroid);

			BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "ios"), RuntimePlatform.IPhonePlayer);
			rewardBundle.Add(bundleiOS.BundlePlatform, bundleiOS);

			BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "web"), RuntimePlatform.WindowsWebPlayer);
			rewardBundle.Add(bundleWeb.BundlePlatform, bundleWeb);

			BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "desktop"), RuntimePlatform.WindowsPlayer);
			rewardBundle.Add(bundleDesktop.BundlePlatform, bundleDesktop);

			BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "wp8"), RuntimePlatform.WP8Player);
			rewardBundle.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);

			this.FarmReward.Add(name, rewardBundle);
		}
	}
	/// <summary>
	/// Returns null and logs when the reward name is absent; otherwise picks the current platform's
	/// entry.
	/// </summary>
	public BundleDetail GetFarmRewardBundle(string reward)
	{
		if (!this.FarmReward.ContainsKey(reward))
		{
			Debug.Log("Can not find key:" + reward + " in GetFarmRewardBundle");
			return null;
		}

		Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail = this.FarmReward[reward];

		return GetFarmRewardBundleByDict(dictBundleDetail);
	}
	/// <summary>
	/// Same platform mapping as GetFarmBundleByDict; unknown platforms other than WP8Player get the
	/// desktop entry.
	/// </summary>
	public BundleDetail GetFarmRewardBundleByDict(Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail)
	{
		RuntimePlatform platform = UnityEngine.Application.platform;
		if (platform == RuntimePlatform.Android)
		{
			return dictBundleDetail[RuntimePlatform.Android];
		}
		if (platform == RuntimePlatform.IPhonePlayer)
		{
			return dictBundleDetail[RuntimePlatform.IPhonePlayer];
		}
		if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer)
		{
			return dictBundleDetail[RuntimePlatform.WindowsWebPlayer];
		}
		if (platform != RuntimePlatform.WP8Player)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		return dictBundleDetail[RuntimePlatform.WP8Player];
	}
	/// <summary>
	/// URL-to-version map over all rewards for the current platform; a repeated URL throws.
	/// </summary>
	public Dictionary<string, int> GetAllUrlFarmReward()
	{
		Dictionary<string, int> rewardDict = new Dictionary<string, int>();
		foreach (KeyValuePair<string, Dictionary<RuntimePlatform, BundleDetail>> pair in this.FarmReward)
		{
			// Resolves through GetFarmBundleByDict, whose platform mapping is the same as
			// GetFarmRewardBundleByDict.
			BundleDetail detail = this.GetFarmBundleByDict(pair.Value);
			rewardDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return rewardDict;
	}
	// for minion
	void ParseMinion(List<welralia.Json> lstMinion)
	{
		// Called from Parse with the "minion" array; each element gives one "name" and five
		// platform objects.
		for (int i = 0; i < lstMinion.Count; ++i)
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)lstMinion[i];
			string name = Utils.Get<string>(dict, "name");

			Dictionary<RuntimePlatform, BundleDetail> minionBundle = new Dictionary<RuntimePlatform, BundleDetail>();
			BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "android"), RuntimePlatform.Android);
			minionBundle.Add(bundleAndroid.BundlePlatform, bundleAndroid);

			BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "ios"), RuntimePlatform.IPhonePlayer);
			minionBundle.Add(bundleiOS.BundlePlatform, bundleiOS);

			BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "web"), RuntimePlatform.WindowsWebPlayer);
			minionBundle.Add(bundleWeb.BundlePlatform, bundleWeb);

			BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "desktop"), RuntimePlatform.WindowsPlayer);
			minionBundle.Add(bundleDesktop.BundlePlatform, bundleDesktop);

			BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "wp8"), RuntimePlatform.WP8Player);
			minionBundle.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);

			this.Minion.Add(name, minionBundle);
		}
	}
	/// <summary>
	/// Logs and returns null for an unknown minion name; otherwise GetBundleByDict picks the entry.
	/// </summary>
	public BundleDetail GetMinionBundle(string name)
	{
		if (!this.Minion.ContainsKey(name))
		{
			Debug.Log("Can not find key:" + name + " in GetMinionBundle");
			return null;
		}

		Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail = this.Minion[name];

		return GetBundleByDict(dictBundleDetail);
	}
	/// <summary>
	/// Shared platform picker, used for minions and skybox backgrounds, with the same mapping as
	/// the other ByDict methods: Windows editor maps to "desktop" and unlisted platforms other than
	/// WP8Player do too.
	/// </summary>
	public BundleDetail GetBundleByDict(Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail)
	{
		RuntimePlatform platform = UnityEngine.Application.platform;
		if (platform == RuntimePlatform.Android)
		{
			return dictBundleDetail[RuntimePlatform.Android];
		}
		if (platform == RuntimePlatform.IPhonePlayer)
		{
			return dictBundleDetail[RuntimePlatform.IPhonePlayer];
		}
		if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer)
		{
			return dictBundleDetail[RuntimePlatform.WindowsWebPlayer];
		}
		if (platform != RuntimePlatform.WP8Player)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		return dictBundleDetail[RuntimePlatform.WP8Player];
	}
	/// <summary>
	/// One URL-to-version pair per minion for the current platform; two minions sharing a URL make
	/// Add throw.
	/// </summary>
	public Dictionary<string, int> GetAllUrlBundleMinion()
    {
		Dictionary<string, int> BundleDict = new Dictionary<string, int>();
		foreach (KeyValuePair< string, Dictionary < RuntimePlatform, BundleDetail >> pair in this.Minion)
		{
			BundleDetail detail = this.GetBundleByDict(pair.Value);
			BundleDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return BundleDict;
	}
	// for boss
	void ParseBoss(List<welralia.Json> lstBoss)
	{
		// Reads the five platform objects of each element the same way as the other list parsers,
		// but does not read a "name" field.
		for (int i = 0; i < lstBoss.Count; ++i)
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)lstBoss[i];
			// Every element is stored under the fixed key "boss_1", so GetBossBundle finds it only
			// by that key and a second element makes Add throw.
			string name = "boss_1";

			Dictionary<RuntimePlatform, BundleDetail> bossBundle = new Dictionary<RuntimePlatform, BundleDetail>();
			BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "android"), RuntimePlatform.Android);
			bossBundle.Add(bundleAndroid.BundlePlatform, bundleAndroid);

			BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "ios"), RuntimePlatform.IPhonePlayer);
			bossBundle.Add(bundleiOS.BundlePlatform, bundleiOS);

			BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "web"), RuntimePlatform.WindowsWebPlayer);
			bossBundle.Add(bundleWeb.BundlePlatform, bundleWeb);

			BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "desktop"), RuntimePlatform.WindowsPlayer);
			bossBundle.Add(bundleDesktop.BundlePlatform, bundleDesktop);

			BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "wp8"), RuntimePlatform.WP8Player);
			bossBundle.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);

			this.Boss.Add(name, bossBundle);
		}
	}
	/// <summary>
	/// Logs and returns null when the boss key is absent, else resolves the current platform's
	/// entry.
	/// </summary>
	public BundleDetail GetBossBundle(string bossName)
	{
		if (!this.Boss.ContainsKey(bossName))
		{
			Debug.Log("Can not find key:" + bossName + " in boss");
			return null;
		}

		Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail = this.Boss[bossName];

		return GetBossBundleByDict(dictBundleDetail);
	}
	/// <summary>
	/// Same mapping as the other ByDict methods, with unlisted platforms other than WP8Player sent
	/// to "desktop".
	/// </summary>
	public BundleDetail GetBossBundleByDict(Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail)
	{
		RuntimePlatform platform = UnityEngine.Application.platform;
		if (platform == RuntimePlatform.Android)
		{
			return dictBundleDetail[RuntimePlatform.Android];
		}
		if (platform == RuntimePlatform.IPhonePlayer)
		{
			return dictBundleDetail[RuntimePlatform.IPhonePlayer];
		}
		if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer)
		{
			return dictBundleDetail[RuntimePlatform.WindowsWebPlayer];
		}
		if (platform != RuntimePlatform.WP8Player)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		return dictBundleDetail[RuntimePlatform.WP8Player];
	}
	/// <summary>
	/// URL-to-version map over all bosses for the current platform.
	/// </summary>
	public Dictionary<string, int> GetAllUrlBoss()
	{
		Dictionary<string, int> bossDict = new Dictionary<string, int>();
		foreach (KeyValuePair<string, Dictionary<RuntimePlatform, BundleDetail>> pair in this.Boss)
		{
			BundleDetail detail = this.GetBossBundleByDict(pair.Value);
			bossDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return bossDict;
	}
	// for gacha
	void ParseGachaPumb(List<welralia.Json> lstGacha)
	{
		// Same per-element layout as the other list parsers, storing into GachaPumb under each
		// "name".
		for (int i = 0; i < lstGacha.Count; ++i)
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)lstGacha[i];
			string name = Utils.Get<string>(dict, "name");

			Dictionary<RuntimePlatform, BundleDetail> gachaBundle = new Dictionary<RuntimePlatform, BundleDetail>();
			BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "android"), RuntimePlatform.Android);
			gachaBundle.Add(bundleAndroid.BundlePlatform, bundleAndroid);

			BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "ios"), RuntimePlatform.IPhonePlayer);
			gachaBundle.Add(bundleiOS.BundlePlatform, bundleiOS);

			BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "web"), RuntimePlatform.WindowsWebPlayer);
			gachaBundle.Add(bundleWeb.BundlePlatform, bundleWeb);

			BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "desktop"), RuntimePlatform.WindowsPlayer);
			gachaBundle.Add(bundleDesktop.BundlePlatform, bundleDesktop);

			BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "wp8"), RuntimePlatform.WP8Player);
			gachaBundle.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);

			this.GachaPumb.Add(name, gachaBundle);
		}
	}
	/// <summary>
	/// Unknown names are logged and give null; known ones resolve through GetGachaPumbBundleByDict.
	/// </summary>
	public BundleDetail GetGachaPumbBundle(string GachaPumbName)
	{
		if (!this.GachaPumb.ContainsKey(GachaPumbName))
		{
			Debug.Log("Can not find key:" + GachaPumbName + " in GachaPumb");
			return null;
		}

		Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail = this.GachaPumb[GachaPumbName];

		return GetGachaPumbBundleByDict(dictBundleDetail);
	}
	/// <summary>
	/// Same platform mapping as the other ByDict methods.
	/// </summary>
	public BundleDetail GetGachaPumbBundleByDict(Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail)
	{
		RuntimePlatform platform = UnityEngine.Application.platform;
		if (platform == RuntimePlatform.Android)
		{
			return dictBundleDetail[RuntimePlatform.Android];
		}
		if (platform == RuntimePlatform.IPhonePlayer)
		{
			return dictBundleDetail[RuntimePlatform.IPhonePlayer];
		}
		if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer)
		{
			return dictBundleDetail[RuntimePlatform.WindowsWebPlayer];
		}
		if (platform != RuntimePlatform.WP8Player)
		{
			return dictBundleDetail[RuntimePlatform.WindowsPlayer];
		}
		return dictBundleDetail[RuntimePlatform.WP8Player];
	}
	/// <summary>
	/// One URL-to-version pair per gacha entry; a repeated URL throws.
	/// </summary>
	public Dictionary<string, int> GetAllUrlGachaPumb()
	{
		Dictionary<string, int> GachaPumbDict = new Dictionary<string, int>();
		foreach (KeyValuePair<string, Dictionary<RuntimePlatform, BundleDetail>> pair in this.GachaPumb)
		{
			BundleDetail detail = this.GetGachaPumbBundleByDict(pair.Value);
			GachaPumbDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return GachaPumbDict;
	}

	// for skybox
	public void ParseSkyBoxBackground(List<welralia.Json> lstSkyBoxBackground)
	{
		// Public and not called from Parse, so the caller passes the decoded list; each element
		// needs a "name" and the five platform objects.
		for (int i = 0; i < lstSkyBoxBackground.Count; ++i)
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)lstSkyBoxBackground[i];
			string name = Utils.Get<string>(dict, "name");

			Dictionary<RuntimePlatform, BundleDetail> skyBoxBundle = new Dictionary<RuntimePlatform, BundleDetail>();
			BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "android"), RuntimePlatform.Android);
			skyBoxBundle.Add(bundleAndroid.BundlePlatform, bundleAndroid);

			BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "ios"), RuntimePlatform.IPhonePlayer);
			skyBoxBundle.Add(bundleiOS.BundlePlatform, bundleiOS);

			BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "web"), RuntimePlatform.WindowsWebPlayer);
			skyBoxBundle.Add(bundleWeb.BundlePlatform, bundleWeb);

			BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "desktop"), RuntimePlatform.WindowsPlayer);
			skyBoxBundle.Add(bundleDesktop.BundlePlatform, bundleDesktop);

			BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(dict, "wp8"), RuntimePlatform.WP8Player);
			skyBoxBundle.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);

			// Calling this twice with the same names throws on the repeated key.
			this.SkyBoxBackground.Add(name, skyBoxBundle);
		}
	}
	/// <summary>
	/// URL-to-version map of the current platform's skybox background entries, resolved with
	/// GetBundleByDict.
	/// </summary>
	public Dictionary<string, int> GetAllUrlSkyBoxBackground()
	{
		Dictionary<string, int> skyBoxDict = new Dictionary<string, int>();
		foreach (KeyValuePair<string, Dictionary<RuntimePlatform, BundleDetail>> pair in this.SkyBoxBackground)
		{
			BundleDetail detail = this.GetBundleByDict(pair.Value);
			skyBoxDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return skyBoxDict;
	}
	/// <summary>
	/// Logs and returns null for an unknown skybox name.
	/// </summary>
	public BundleDetail GetSkyBoxBackgroundBundle(string name)
	{
		if (!this.SkyBoxBackground.ContainsKey(name))
		{
			Debug.Log("Can not find key:" + name + " in GetSkyBoxBackgroundBundle");
			return null;
		}

		Dictionary<RuntimePlatform, BundleDetail> dictBundleDetail = this.SkyBoxBackground[name];

		return GetBundleByDict(dictBundleDetail);
	}
	/// <summary>
	/// Every key of the object becomes an icon name and its value one entry; there is no platform
	/// level, so each entry is tagged Android whatever the running platform.
	/// </summary>
	public void ParseSkyBoxIcon(Dictionary<string, object> data)
	{
		foreach (string name in data.Keys)
		{
			BundleDetail bundle = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, name), RuntimePlatform.Android);
			this.SkyboxIcon.Add(name, bundle);
		}
	}
	/// <summary>
	/// Name-to-URL map; versions are not included, unlike the platform-based GetAllUrl methods.
	/// </summary>
	public Dictionary<string, string> GetAllUrlSkyBoxIcon()
	{
		Dictionary<string, string> skyboxDict = new Dictionary<string, string>();
		foreach(string name in this.SkyboxIcon.Keys)
        {
			BundleDetail detail = this.SkyboxIcon[name];
			skyboxDict.Add(name, detail.BundleUrl);
		}

		return skyboxDict;
	}

	// for localize
	public void ParseLocalize(Dictionary<string, object> data)
    {
		// Each key of the "localize" object becomes a name whose value is read as one entry,
		// tagged Android for every platform.
		foreach(string pair in data.Keys)
        {
			BundleDetail localize = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, pair), RuntimePlatform.Android);
			this.Localize.Add(pair, localize);
		}
    }
	/// <summary>
	/// Same as ParseLocalize but for the "flagLocalizeImage" object, stored in LocalizeFlag.
	/// </summary>
	public void ParseLocalizeFlag(Dictionary<string, object> data)
	{
		foreach (string pair in data.Keys)
		{
			BundleDetail localize = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, pair), RuntimePlatform.Android);
			this.LocalizeFlag.Add(pair, localize);
		}
	}
	/// <summary>
	/// Returns name to URL for every localize entry; an empty section gives an empty map.
	/// </summary>
	public Dictionary<string, string> GetAllUrlLocalize()
    {
		Dictionary<string, string> LocalizeDict = new Dictionary<string, string>();
		foreach (string pair in this.Localize.Keys)
		{
			BundleDetail detail = this.Localize[pair];
			LocalizeDict.Add(pair, detail.BundleUrl);
		}

		return LocalizeDict;
	}
	/// <summary>
	/// Returns name to URL for every flag entry.
	/// </summary>
	public Dictionary<string, string> GetAllUrlLocalizeFlag()
	{
		Dictionary<string, string> LocalizeFlagDict = new Dictionary<string, string>();
		foreach (string pair in this.LocalizeFlag.Keys)
		{
			BundleDetail detail = this.LocalizeFlag[pair];
			LocalizeFlagDict.Add(pair, detail.BundleUrl);
		}

		return LocalizeFlagDict;
	}

    /// <summary>
    /// Fills the single platform-keyed IslandThumb map from the five platform fields of the
    /// "islandthumb" object; run twice it throws on the first repeated platform.
    /// </summary>
    private void ParseIslandThumb(Dictionary<string, object> data)
    {
		BundleDetail bundleAndroid = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, "android"), RuntimePlatform.Android);
		this.IslandThumb.Add(bundleAndroid.BundlePlatform, bundleAndroid);

		BundleDetail bundleiOS = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, "ios"), RuntimePlatform.IPhonePlayer);
		this.IslandThumb.Add(bundleiOS.BundlePlatform, bundleiOS);

		BundleDetail bundleWeb = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, "web"), RuntimePlatform.WindowsWebPlayer);
		this.IslandThumb.Add(bundleWeb.BundlePlatform, bundleWeb);

		BundleDetail bundleDesktop = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, "desktop"), RuntimePlatform.WindowsPlayer);
		this.IslandThumb.Add(bundleDesktop.BundlePlatform, bundleDesktop);

		BundleDetail bundleWP8Player = new BundleDetail(Utils.Get<Dictionary<string, object>>(data, "wp8"), RuntimePlatform.WP8Player);
		this.IslandThumb.Add(bundleWP8Player.BundlePlatform, bundleWP8Player);
	}

    /// <summary>
    /// Same platform mapping as the ByDict methods, written as an else-if chain: Windows editor and
    /// player use "desktop", both web players use "web", and any unlisted platform ends at the
    /// final desktop lookup.
    /// </summary>
    public BundleDetail GetDataIslandthumb()
    {
		var platform = UnityEngine.Application.platform;

		if (platform == RuntimePlatform.Android)
		{
			return this.IslandThumb[RuntimePlatform.Android];
		}
		else if (platform == RuntimePlatform.IPhonePlayer)
		{
			return this.IslandThumb[RuntimePlatform.IPhonePlayer];
		}
		else if (platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.WindowsPlayer)
		{
			return this.IslandThumb[RuntimePlatform.WindowsPlayer];
		}
		else if (platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer)
		{
			return this.IslandThumb[RuntimePlatform.WindowsWebPlayer];
		}
		else if (platform == RuntimePlatform.WP8Player)
		{
			return this.IslandThumb[RuntimePlatform.WP8Player];
		}
		// Reached only by platforms not named above, for example the macOS editor.
		return this.IslandThumb[RuntimePlatform.WindowsPlayer];
	}

    /// <summary>
    /// Copies the values into a new list, so adding to or removing from that list does not change
    /// Data; the order follows the dictionary's enumeration.
    /// </summary>
    public List<BundleData> GetBundles()
    {
        return this.Data.Values.ToList<BundleData>();
    }

    /// <summary>
    /// Unlike the other getters there is no presence check: an unknown name throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    public BundleData GetBundleByName(string name)
    {
        return this.Data[name];
    }
	/// <summary>
	/// Maps each bundle's item URL to its version, using whichever entry GetItemBundleDetail
	/// returns; a URL shared by two bundles makes Add throw.
	/// </summary>
	public Dictionary<string, int> GetAllUrlItem()
    {
		Dictionary<string, int> ItemDict = new Dictionary<string, int>();
		foreach (KeyValuePair<string, BundleData> pair in this.Data)
        {
			BundleDetail detail = pair.Value.GetItemBundleDetail();
			ItemDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return ItemDict;
    }
	/// <summary>
	/// Same as GetAllUrlItem but for each bundle's thumbnail entry from GetThumbBundleDetail.
	/// </summary>
	public Dictionary<string, int> GetAllUrlThumb()
	{
		Dictionary<string, int> ThumbDict = new Dictionary<string, int>();
		foreach (KeyValuePair<string, BundleData> pair in this.Data)
		{
			BundleDetail detail = pair.Value.GetThumbBundleDetail();
			ThumbDict.Add(detail.BundleUrl, detail.BundleVersion);
		}

		return ThumbDict;
	}
}
