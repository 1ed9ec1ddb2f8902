namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Xml.XPath;
    using CommerceServer.Foundation;

    /// <summary> Provides URL's and information on catalog images. Handles appropriate pathing and rules for catalog images.</summary>
    public interface ICatalogImageManager
    {
        /// <summary> Gets or sets base url of storefront website. Used to construct image URL's </summary>
        /// <value>The base URL of storefront website. Used to construct image URL's.</value>
        Uri BaseUrl { get; set; }

        /// <summary> Gets or sets catalog image delimiter. This is what seperates different image names in a delimited catalog image name property. </summary>
        /// <value>The catalog image delimiter. This is what seperates different images in a delimited catalog image name property.</value>
        string CatalogImageDelimiter { get; set; }

        /// <summary> Takes the given catalog image name and image size and builds the full catalog/file path to the image location.</summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns> Full images path</returns>
        string GetCatalogImagePath(string imageName, string imageSize);

        /// <summary> Takes the given catalog image name and image size and builds the full file path to the image location.</summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="imageSize">Image size.</param>
        /// <param name="baseUrl">Base url of website.</param>
        /// <returns> Full image path</returns>
        string GetCatalogImagePath(string imageName, string imageSize, Uri baseUrl);

        /// <summary> Returns the path to the first image in the delimited list of catalog image names. First image is based off of the image delimiter.</summary>
        /// <param name="delimitedCatalogImageName">Delimited list of catalog image names.</param>
        /// <param name="imageSize">Image size.</param>
        /// <param name="baseUrl">Default base url.</param>
        /// <returns> Full image path</returns>
        string GetFirstCatalogImagePath(string delimitedCatalogImageName, string imageSize, Uri baseUrl);

        /// <summary> Returns the path to the first image in the delimited list of catalog image names. First image is based off of the image delimiter.</summary>
        /// <param name="delimitedCatalogImageName">Delimited list of catalog image names.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns> Full image path</returns>
        string GetFirstCatalogImagePath(string delimitedCatalogImageName, string imageSize);

        /// <summary> Returns an xml document of the paths to alternative images (follwing the first image of the delimited list) from the given delimited list of catalog image names. </summary>
        /// <param name="delimitedCatalogImageName">Delimited list of catalog image names.</param>
        /// <param name="imageSize">Image size.</param>
        /// <param name="baseUrl">Default base url.</param>
        /// <returns>XPathNodeIterator nodes of catalog images</returns>
        XPathNodeIterator GetAlternativeCatalogImagePaths(string delimitedCatalogImageName, string imageSize, Uri baseUrl);
        
        /// <summary> Returns an xml document of the paths to alternative images (follwing the first image of the delimited list) from the given delimited list of catalog image names. </summary>
        /// <param name="delimitedCatalogImageName">Delimited list of catalog image names.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns>XPathNodeIterator of catalog image nodes</returns>
        XPathNodeIterator GetAlternativeCatalogImagePaths(string delimitedCatalogImageName, string imageSize); 

        /// <summary> Returns a list of strings of the paths to alternative images (follwing the first image of the delimited list) from the given delimited list of catalog image names. </summary>
        /// <param name="delimitedCatalogImageName">Delimited list of catalog image names.</param>
        /// <param name="imageSize">Image size.</param>
        /// <param name="baseUrl">Default base url.</param>
        /// <returns>List of strings containing catalog image paths</returns>
        List<string> GetAlternativeCatalogImagePathsNoXml(string delimitedCatalogImageName, string imageSize, Uri baseUrl);

        /// <summary> Returns a list of strings of the paths to alternative images (follwing the first image of the delimited list) from the given delimited list of catalog image names. </summary>
        /// <param name="delimitedCatalogImageName">Delimited list of catalog image names.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns>List of string of image paths</returns>
        List<string> GetAlternativeCatalogImagePathsNoXml(string delimitedCatalogImageName, string imageSize); 
    }
}
