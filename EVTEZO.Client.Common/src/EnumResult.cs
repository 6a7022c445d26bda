namespace EVTEZO.Client.Common
{
    /// <summary>
    /// Result codes of the DRM helper, as MarkanyDRM reads them: 0 decrypted, 1 failed with a
    /// message, any other value the DRM SDK is missing.
    /// </summary>
    internal enum EnumResult
    {
        Success = 0,
        Error = 1,
        CannotFindSdk = 2
    }
}
