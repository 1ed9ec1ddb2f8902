namespace CommerceServerContrib.Web
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier.Exceptions;
    using CommerceServerContrib.CrossTier.Interfaces;
    using CommerceServerContrib.Web.Helpers;
    using CLResources = global::CommerceServerContrib.Web.ClientFrameworkResources;

    /// <summary>
    /// Provides Aes encrypting and decrypting capabilities to be used by <see cref="EncryptionHelper"/>.
    /// </summary>
    public class AesEncryptionProvider : IEncryptionProvider
    {
        /// <summary>
        /// Encrypts the value with the specified key.
        /// </summary>
        /// <param name="valueToEncrypt">The value to encrypt.</param>
        /// <param name="keys">The value encryption key(s).</param>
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
                using (var aes = new AesCryptoServiceProvider())
                {
                    aes.Key = GetKey(keys);

                    using (var stream = new MemoryStream())
                    {
                        using (ICryptoTransform transform = aes.CreateEncryptor())
                        {
                            using (var streamWrite = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                            {
                                byte[] bytesToEncrypt = new UTF8Encoding().GetBytes(valueToEncrypt);
                                streamWrite.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
                                streamWrite.FlushFinalBlock();
                                string ivBase64 = Convert.ToBase64String(aes.IV);
                                return ivBase64.Length.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(3, '0') + ivBase64 + Convert.ToBase64String(stream.ToArray());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the value with the specified key.
        /// </summary>
        /// <param name="encryptedValue">The value to decrypt.</param>
        /// <param name="keys">The value encryption keys.</param>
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
                using (var aes = new AesCryptoServiceProvider())
                {
                    aes.Key = GetKey(keys); 

                    int ivLength = Convert.ToInt32(encryptedValue.Substring(0, 3), System.Globalization.CultureInfo.InvariantCulture);

                    string ivDecode = encryptedValue.Substring(3, ivLength);
                    string aesDecode = encryptedValue.Substring(ivLength + 3);
                    aes.IV = Convert.FromBase64String(ivDecode);
                    byte[] aesBytes = Convert.FromBase64String(aesDecode);
                    using (var stream = new MemoryStream())
                    {
                        using (ICryptoTransform transform = aes.CreateDecryptor())
                        {
                            using (var streamWrite = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                            {
                                streamWrite.Write(aesBytes, 0, aesBytes.Length);
                                streamWrite.FlushFinalBlock();
                                return new UTF8Encoding().GetString(stream.ToArray());
                            }
                        }
                    }
                }
            }
        }

        private static byte[] GetKey(Dictionary<string, string> keys)
        {
            // load the encryption keys
            var providerKey = string.Empty;
            if (keys.Count > 0)
            {
                providerKey = keys.ToList().FirstOrDefault().Value;
            }

            if (string.IsNullOrEmpty(providerKey))
            {
                throw new CommerceLiveBaseException(EncryptionHelper.GetCurrentChannelName(), CLResources.AesEncryptionProviderRequiredKey);
            }

            // Check to see whether we should be getting the key from the registry, otherwise assume it's in the key value
            if (!providerKey.StartsWith("registry:", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.FromBase64String(providerKey);
            }

            string registryPath = providerKey.Replace("registry:", string.Empty);
            string keyName = providerKey.Split(new[] { ',' })[1];
            registryPath = registryPath.Replace("," + keyName, string.Empty);

            return EncryptionHelper.GetKeyFromRegistry(registryPath, keyName);
        }
    }
}
