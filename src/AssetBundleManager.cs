/// <summary>
/// Asset-bundle download settings.
/// </summary>
public static class AssetBundleManager
{
    /// <summary>
    /// Set by LoadingView before loading. Unread: GameResource downloads the bundles one at a time.
    /// </summary>
    public static int MaxThread = 1;
}
