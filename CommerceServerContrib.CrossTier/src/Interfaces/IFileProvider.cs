namespace CommerceServerContrib.CrossTier.Interfaces
{
    /// <summary> Inspects the content of a file at a specified path. </summary>
    public interface IFileProvider
    {
        /// <summary> Gets the contents of a file at at path provided. </summary>
        /// <param name="path">Path to file</param>
        /// <returns>File content</returns>
        string GetFileAsString(string path);

        /// <summary> Checks to see if the file exists. </summary>
        /// <param name="path">Path to file</param>
        /// <returns>True if file exists, false if file does not exist</returns>
        bool FileExists(string path);
    }
}
