namespace EVTEZO.Client.Service.Lib.DRM
{
    /// <summary>
    /// One vendor's DRM: recognises its protected files and decrypts them in place.
    /// </summary>
    public interface IDRM
    {
        bool Initialized { get; set; }

        string UserSid { get; set; }

        void Initialize();

        bool Decrypt(string filePath);

        bool IsDrmFile(string filePath);
    }
}
