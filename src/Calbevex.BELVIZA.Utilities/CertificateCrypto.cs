using System.Configuration;

namespace Calbevex.BELVIZA.Utilities
{
    /// <summary>
    /// The key of MA mode, kept encrypted in the certificateKey app setting.
    /// </summary>
    public static class CertificateCrypto
    {
        public static string getKey()
        {
            // A missing certificateKey setting throws ArgumentNullException when decoding the
            // Base64.
            return CertificateCryptoPassword.Decrypt(ConfigurationManager.AppSettings["certificateKey"]);
        }
    }
}
