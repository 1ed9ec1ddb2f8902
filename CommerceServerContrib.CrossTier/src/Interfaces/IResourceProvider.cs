namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary> Retrieves resources of different types from an external source. </summary>
    public interface IResourceProvider
    {
        /// <summary> Gets the resources. </summary>
        /// <param name="location">Location of resources</param>
        /// <param name="key">Key of resources</param>
        /// <returns>Resource object</returns>
        string GetResource(string location, string key);

        /// <summary> Gets the resources with given culture.</summary>
        /// <param name="location">Location of resources</param>
        /// <param name="key">Key of resources</param>
        /// <param name="cultureInfo">Culture info to retrieve resources with</param>
        /// <returns>Resource object</returns>
        string GetResource(string location, string key, CultureInfo cultureInfo);

        /// <summary> Returns a list of resources </summary>
        /// <returns>List of resources</returns>
        List<string> GetResources();
    }
}
