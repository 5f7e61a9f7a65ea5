namespace com.torlabex
{
    /// <summary>
    /// A component of a pooled GameObject: told when GPool hands the object out and takes it back.
    /// </summary>
    public interface GPoolable
    {
        void OnGetFromPool();
        void OnReturnToPool();
    }
}
