namespace CommerceServerContrib.Web
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier.Exceptions;
    using CommerceServerContrib.CrossTier.Interfaces;
    using CommerceServerContrib.Web;
    using CommerceServerContrib.Web.Helpers;
    using CLResources = global::CommerceServerContrib.Web.ClientFrameworkResources;

    /// <summary>
    /// Provides RSA encrypting and decrypting capabilities to be used by <see cref="EncryptionHelper"/>.
    /// </summary>
    public class RsaEncryptionProvider : IEncryptionProvider
    {
        /// <summary>
        /// Encrypts the value with the specified key.
        /// </summary>
        /// <param name="valueToEncrypt">The value to encrypt.</param>
        /// <param name="keys">The encryption keys.</param>
        /// <returns>
        /// The encrypted value.
        /// </returns>
        /// <exception cref="ArgumentException">The <paramref name="valueToEncrypt"/> is null or empty.</exception>
        /// <exception cref="ArgumentNullException">The <paramref name="keys"/> is null.</exception>
        public string Encrypt(string valueToEncrypt, Dictionary<string, string> keys)
        {
            ParameterChecker.CheckForNullOrEmpty(valueToEncrypt, "valueToEncrypt");
            ParameterChecker.CheckForNull(keys, "keys");

            using (var traceScope = CLSegmentTrace.PresentationInstance(this, "Encrypt(string valueToEncrypt, string key)"))
            {
                using (RSACryptoServiceProvider provider = LoadProvider(keys, false))
                {
                    var valueBytes = Encoding.UTF8.GetBytes(valueToEncrypt);
                    return Convert.ToBase64String(provider.Encrypt(valueBytes, false));
                }
            }          
        }

        /// <summary>
        /// Decrypts the value with the specified key.
        /// </summary>
        /// <param name="encryptedValue">The value to decrypt.</param>
        /// <param name="keys">The encryption keys.</param>
        /// <returns>
        /// The decrypted value.
        /// </returns>
        /// <exception cref="ArgumentNullException">The <paramref name="encryptedValue"/> is null or empty; 
        /// the <paramref name="keys"/> is null.</exception>
        public string Decrypt(string encryptedValue, Dictionary<string, string> keys)
        {
            ParameterChecker.CheckForNullOrEmpty(encryptedValue, "encryptedValue");
            ParameterChecker.CheckForNull(keys, "keys");

            using (var traceScope = CLSegmentTrace.PresentationInstance(this, "Decrypt(string encryptedValue, string key)"))
            {
                using (RSACryptoServiceProvider rsa = LoadProvider(keys, true))
                {
                    byte[] encryptedBytes = Convert.FromBase64String(encryptedValue);
                    byte[] decryptedBytes = rsa.Decrypt(encryptedBytes, false);

                    return Encoding.UTF8.GetString(decryptedBytes);
                }
            }
        }

        private static RSACryptoServiceProvider LoadProvider(Dictionary<string, string> keys, bool usePrivateKey)
        {
            // load the encryption keys
            string key = string.Empty;
            if (keys.Count > 0)
            {
                var publicKey = keys.ContainsKey("public") ? keys["public"] : string.Empty;
                var privateKey = keys.ContainsKey("private") ? keys["private"] : string.Empty;

                key = usePrivateKey ? privateKey : publicKey;
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new CommerceLiveBaseException(EncryptionHelper.GetCurrentChannelName(), CLResources.RsaEncryptionProviderRequiredKeys);
            }

            const int RsaFullProviderType = 1;
            const int KeyNamePosition = 2;

            const string ProviderName = "Microsoft Enhanced Cryptographic Provider v1.0";
            const string ContainerName = "Profile Key Manager";

            // Use CspParameters with RSACryptoServiceProvider to enable use of PublicOnly keys
            var csp = new CspParameters(RsaFullProviderType, ProviderName, ContainerName);
            var rsa = new RSACryptoServiceProvider(2048, csp) { PersistKeyInCsp = false };

            byte[] keyBlob;

            // Check to see whether we should be getting the key from the registry, otherwise assume it's in the key value
            if (key.StartsWith("registry:", StringComparison.OrdinalIgnoreCase))
            {
                string registryPath = key.Substring("registry:".Length);
                string keyName = key.Split(new[] { ',' })[KeyNamePosition - 1];
                registryPath = registryPath.Replace("," + keyName, string.Empty);
                keyBlob = EncryptionHelper.GetKeyFromRegistry(registryPath, keyName);
            }
            else
            {
                keyBlob = EncryptionHelper.HexStringToBytes(key);
            }

            rsa.ImportCspBlob(keyBlob);

            return rsa;
        }
    }
}
