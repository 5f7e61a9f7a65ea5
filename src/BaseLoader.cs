/// <summary>
/// Loader settings.
/// </summary>
public static class BaseLoader
{
    /// <summary>
    /// True when LoadingView's ResourceType is Internal (art shipped with the game). Nothing reads
    /// it: the asset bundles are always those the bundle config names.
    /// </summary>
    public static bool IsInternalResource;
}
