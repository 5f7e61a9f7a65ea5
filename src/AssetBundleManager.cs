/// <summary>
/// Asset-bundle download settings.
/// </summary>
public static class AssetBundleManager
{
    /// <summary>
    /// How many bundles AssetBundleLoader downloads at once; LoadingView sets it before loading.
    /// </summary>
    public static int MaxThread = 1;
}
