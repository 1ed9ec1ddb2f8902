namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;

    /// <summary>Services for encrypting and decrypting contexts when passing the contexts with web parts.</summary>
    /// <remarks>This interface is used to secure contexts that shoud not be exposed on the internet.</remarks>
    public interface IEncryptionProvider
    {
        /// <summary>Encrypts the specified string value.</summary>
        /// <param name="valueToEncrypt">String value to encrypt.</param>
        /// <param name="keys">Dictionary of keys to be had for encryption.</param>
        /// <returns>Returns the encrypted string value.</returns>
        string Encrypt(string valueToEncrypt, Dictionary<string, string> keys);

        /// <summary>Decrypts the specified encrypted value.</summary>
        /// <param name="encryptedValue">String value to decrypt.</param>
        /// <param name="keys">Dictionary of keys to be had for decryption.</param>
        /// <returns>Returns the decrypted string value.</returns>
        string Decrypt(string encryptedValue, Dictionary<string, string> keys);
    }
}
