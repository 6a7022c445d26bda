namespace EVTEZO.Client.Service.Lib.DRM
{
    /// <summary>
    /// Softcamp DRM: no module of this vendor ships with the client, so no file is recognised.
    /// </summary>
    internal class SoftcampDRM : IDRM
    {
        public bool Initialized { get; set; }

        public string UserSid { get; set; }

        public void Initialize() { }

        public bool Decrypt(string filePath)
        {
            return false;
        }

        public bool IsDrmFile(string filePath)
        {
            return false;
        }
    }
}
