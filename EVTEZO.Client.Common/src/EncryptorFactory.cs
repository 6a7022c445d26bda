/*
 * Builds IEncryptor instances, passing optional DPAPI entropy or an AES-256 key and IV straight to
 * the DPAPI and AES256 constructors.
 */
using EVTEZO.Client.Common.Encryptor;
using System.Security;

namespace EVTEZO.Client.Common
{
    internal static class EncryptorFactory
    {
        public static IEncryptor CreateDpapi(byte[] entropy = null)
        {
            return new DPAPI(entropy);
        }

        public static IEncryptor CreateAes256(SecureString encKey = null, byte[] iv = null)
        {
            return new AES256(encKey, iv);
        }
    }
}
