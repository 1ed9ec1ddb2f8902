namespace CommerceServerContrib.Web.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Diagnostics;
    using CommerceServerContrib.CrossTier.Exceptions;
    using CommerceServerContrib.CrossTier.Interfaces;
    using Microsoft.Win32;
    using CLResources = global::CommerceServerContrib.Web.ClientFrameworkResources;

    /// <summary>
    /// Provides functionality to encrypt and decrypt values.
    /// </summary>
    public static class EncryptionHelper
    {
        /// <summary>
        /// Encrypts the specified encryption value.
        /// </summary>
        /// <param name="valueToEncrypt">The value to encrypt.</param>
        /// <param name="encryptionKeyName">Name of the encryption key.</param>
        /// <returns>The encrypted value.</returns>
        /// <exception cref="ArgumentException">The <paramref name="valueToEncrypt"/> is null or empty.</exception>
        /// <exception cref="ArgumentException">The <paramref name="encryptionKeyName"/> is null or empty.</exception>
        /// <exception cref="MissingFieldException">The encryption keys is not set in configuration.</exception>
        public static string Encrypt(string valueToEncrypt, string encryptionKeyName)
        {
            ParameterChecker.CheckForNullOrEmpty(valueToEncrypt, "valueToEncrypt");
            ParameterChecker.CheckForNullOrEmpty(encryptionKeyName, "encryptionKeyName");

            Dictionary<string, string> keys;
            var encryptionProvider = GetProvider(out keys, encryptionKeyName);

            return encryptionProvider.Encrypt(valueToEncrypt, keys);
        }

        /// <summary>
        /// Decrypts the specified encrypted value.
        /// </summary>
        /// <param name="encryptedValue">The encrypted value.</param>
        /// <param name="encryptionKeyName">Name of the encryption key.</param>
        /// <returns>The valued decrypted in clear text.</returns>
        /// <exception cref="ArgumentException">The <paramref name="encryptedValue"/> is null or empty.</exception>
        /// <exception cref="ArgumentException">The <paramref name="encryptionKeyName"/> is null or empty.</exception>
        /// <exception cref="MissingFieldException">The encryption keys is not set in configuration.</exception>
        public static string Decrypt(string encryptedValue, string encryptionKeyName)
        {
            ParameterChecker.CheckForNullOrEmpty(encryptedValue, "encryptedValue");
            ParameterChecker.CheckForNullOrEmpty(encryptionKeyName, "encryptionKeyName");

            Dictionary<string, string> keys;
            var encryptionProvider = GetProvider(out keys, encryptionKeyName);

            return encryptionProvider.Decrypt(encryptedValue, keys);
        }

        /// <summary>
        /// Gets key from registry.
        /// </summary>
        /// <param name="registryPath">The registry path.</param>
        /// <param name="keyName">Name of the encryption key.</param>
        /// <returns>The encryption key from the registry.</returns>
        public static byte[] GetKeyFromRegistry(string registryPath, string keyName)
        {
            byte[] key = null;

            try
            {
                string keyPath = registryPath.Replace("HKEY_LOCAL_MACHINE\\", string.Empty);
                using (RegistryKey hklm = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, string.Empty))
                using (RegistryKey keyForKeyPath = hklm.OpenSubKey(keyPath, false))
                {
                    // stored registry value is encrypted using the same machine and will not work if the key is moved to another machine
                    var storedValue = keyForKeyPath == null ? null : (byte[])keyForKeyPath.GetValue(keyName);
                    if (storedValue == null)
                    {
                        CLEventLog.DefaultSource.Error("message: {0}", "Registry key value is empty");
                    }
                    else
                    {
                        // decrypt the value
                        var clearText = DecryptProtectedData(storedValue);

                        string hexKey = Encoding.UTF8.GetString(clearText);
                        key = HexStringToBytes(hexKey);
                    }
                }
            }
            catch (System.Security.SecurityException secEx)
            {
                CommerceLiveExceptionManager.HandleException(secEx);
            }

            return key;
        }

        /// <summary>
        /// Converts the hex string to bytes.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A byte array.</returns>
        public static byte[] HexStringToBytes(string value)
        {
            if (value == null)
            {
                return null;
            }

            var bytes = new byte[value.Length / 2];
            int j = 0;
            for (int i = 0; i < value.Length; i += 2)
            {
                var hex = value.Substring(i, 2);
                bytes[j] = Convert.ToByte(hex, 16);
                j++;
            }

            return bytes;
        }

        /// <summary>
        /// Decrypts the protected data to plain text bytes.
        /// </summary>
        /// <param name="cipherText">The cipher text bytes to be decrypted</param>
        /// <returns>a byte array of the decrypted data</returns>
        public static byte[] DecryptProtectedData(byte[] cipherText)
        {     
            // allow additional entropy to make the encrypted value unique
            byte[] entropy = Encoding.UTF8.GetBytes("CommerceLive Registry Secrets");

            return ProtectedData.Unprotect(cipherText, entropy, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Gets name of the Commerce Server channel for current request.
        /// </summary>
        /// <returns>
        /// The Commerce Server channel name.
        /// </returns>
        public static string GetCurrentChannelName()
        {
            return PresentationTypeLoader.ConfigurationProvider.CurrentConfiguration.Channel;
        }

        /// <summary>
        /// Gets the encryption provider and keys based on the key name from the brand configuration.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <param name="encryptionKeyName">Name of the encryption key.</param>
        /// <returns>The encryption provider.</returns>
        private static IEncryptionProvider GetProvider(out Dictionary<string, string> keys, string encryptionKeyName)
        {
            EncryptionProvider provider;
            if (!PresentationServiceLocator.Current.BrandContext.EncryptionProviders.TryGetValue(encryptionKeyName, out provider))
            {
                throw new MissingFieldException("encryptionKeys", encryptionKeyName);
            }

            keys = provider.EncryptionKeys.Values.ToDictionary(x => x.Name.ToLowerInvariant(), x => x.Value);

            if (keys.Count == 0)
            {
                throw new CommerceLiveBaseException(GetCurrentChannelName(), CLResources.EncryptionKeysRequired);
            }

            var encryptionProvider = PresentationServiceLocator.Current.EncryptionProviders
                .Find(x => x.ToString().Contains(provider.EncryptionProviderType));

            if (encryptionProvider == null)
            {
                throw new CommerceLiveBaseException(GetCurrentChannelName(), CLResources.EncryptionProviderTypeRequiredAndValid);
            }

            return encryptionProvider;
        }
    }
}
