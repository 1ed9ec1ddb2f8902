/*
 * Builds catalog image URLs from image file names, a size code and a base URL, and exposes itself
 * to templates as the extension object "imageManager". An image field holds several names joined
 * by a delimiter, which defaults to "|". The first name is the main image, and the rest are
 * alternatives, returned either as an XPath node set for templates or as a plain list. Each URL is
 * the base URL followed by the image name, with a size suffix such as "_m" inserted before its
 * extension. The base URL comes from CdnHelper or from the caller, and BaseUrl passes it through
 * CdnHelper.AdjustUrlScheme on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    public class CatalogImageManager : ICatalogImageManager, IRenderExtensionObjectProvider
    {
        /// <summary>
        /// Size postfix for medium images.
        /// </summary>
        private const string SizeM = "m";

        /// <summary>
        /// Size postfix for large images.
        /// </summary>
        private const string SizeL = "l";

        /// <summary>
        /// Size postfix for extra large images.
        /// </summary>
        private const string SizeXl = "xl";

        /// <summary>
        /// Size postfix for small images.
        /// </summary>
        private const string SizeS = "s";

        /// <summary>
        /// Size qualifier postfix for medium images.
        /// </summary>
        private const string SizeMQualifier = "_m";

        /// <summary>
        /// Size qualifier postfix for large images.
        /// </summary>
        private const string SizeLQualifier = "_l";

        /// <summary>
        /// Size qualifier postfix for extra large images.
        /// </summary>
        private const string SizeXlQualifier = "_xl";

        /// <summary>
        /// Size qualifier postfix for small images.
        /// </summary>
        private const string SizeSQualifier = "_s";

        /// <summary>
        /// String containing the file extension separator.
        /// </summary>
        private const string FileExtensionSeparator = ".";

        /// <summary>
        /// The images xml root node.
        /// </summary>
        private const string ImagesXmlRootNode = "images";

        /// <summary>
        /// The image xml node.
        /// </summary>
        private const string ImageXmlNodeName = "image";

        /// <summary>
        /// The name attribute.
        /// </summary>
        private const string NameAttributeName = "name";

        /// <summary>
        /// The path attribute.
        /// </summary>
        private const string PathAttributeName = "path";

        /// <summary>
        /// The xpath to the image XML element.
        /// </summary>
        private const string ImageXPath = "/images/image";

        /// <summary>
        /// Stored exactly as parsed; the BaseUrl property returns it only after scheme adjustment.
        /// </summary>
        private Uri _baseUrl;

        /// <summary>
        /// Used when the constructor receives a null delimiter. Each character of the string acts
        /// as a separator on its own, not the string as a whole.
        /// </summary>
        private string catalogDelimiter = "|";

        public CatalogImageManager(string baseUrl, string catalogDelimited)
        {
            Uri parsedUrl;
            // Relative URLs are accepted as well as absolute ones. A null or unparsable baseUrl
            // makes TryCreate fail and the constructor throw UriFormatException.
            bool isValid = Uri.TryCreate(baseUrl, UriKind.RelativeOrAbsolute, out parsedUrl);
            if (!isValid)
            {
                throw new UriFormatException("Invalid CatalogImageManager base url format");
            }

            BaseUrl = parsedUrl;
            // The getter still returns the field initializer's value at this point, so a null
            // argument keeps "|". An empty string is stored as given, and Split then treats
            // whitespace as the separator.
            CatalogImageDelimiter = catalogDelimited ?? CatalogImageDelimiter;
        }

        public CatalogImageManager(string catalogDelimited)
            : this(CdnHelper.GetBaseUrlForArea(CdnArea.CatalogCDN), catalogDelimited)
        {
        }

        /// <summary>
        /// Takes the delimiter from the "CatalogImageDelimiter" web setting; if that setting yields
        /// null, "|" is kept.
        /// </summary>
        public CatalogImageManager()
            : this(CdnHelper.GetBaseUrlForArea(CdnArea.CatalogCDN), PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("CatalogImageDelimiter"))
        {
        }

        /// <summary>
        /// Gets the extension name of the image
        /// </summary>
        public string ExtensionObjectName
        {
            // The name passed with this instance in GetRenderExtensionObjects.
            get { return "imageManager"; }
        }

        /// <summary>
        /// Gets or sets the base url of the images.
        /// </summary>
        public Uri BaseUrl
        {
            // Computed on every read, so the value returned can differ from the one assigned.
            get { return CdnHelper.AdjustUrlScheme(_baseUrl); }
            set { _baseUrl = value; }
        }

        /// <summary>
        /// Gets or sets the catalog image delimiter.
        /// </summary>
        public string CatalogImageDelimiter
        {
            get { return catalogDelimiter; }
            set { catalogDelimiter = value; }
        }

        /// <summary>
        /// Gets the path to the catalog image file based upon the image name and the image size relative to the
        /// specified, or configured base URL.
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="baseUrl">The base URL of the catalog images.</param>
        /// <returns>The full path to the image</returns>
        public string GetCatalogImagePath(string imageName, string imageSize, Uri baseUrl)
        {
            // Any missing input, or a base URL whose string form is not well formed, yields an
            // empty string rather than an exception.
            if (string.IsNullOrEmpty(imageName) || string.IsNullOrEmpty(imageSize) || baseUrl == null || !Uri.IsWellFormedUriString(baseUrl.ToString(), UriKind.RelativeOrAbsolute))
            {
                return string.Empty;
            }

            // extension
            string extension = GetImageExtension(imageName);

            string qualifier;
            // Size codes are matched case-insensitively, so "M" and "m" both give "_m". Any other
            // code gives no suffix, so the unsized name is used.
            switch (imageSize.ToLowerInvariant())
            {
                case SizeM:
                    qualifier = SizeMQualifier;
                    break;
                case SizeL:
                    qualifier = SizeLQualifier;
                    break;
                case SizeXl:
                    qualifier = SizeXlQualifier;
                    break;
                case SizeS:
                    qualifier = SizeSQualifier;
                    break;
                default:
                    qualifier = string.Empty;
                    break;
            }

            // Every occurrence of the extension text is replaced, and the base URL and name are
            // joined with no separator added. Example: base "/images/", name "shoe.jpg" and size
            // "l" give "/images/shoe_l.jpg".
            return baseUrl + imageName.Replace(extension, qualifier + extension);
        }

        /// <summary>
        /// Gets the path to the catalog image file based upon the image name and the image size relative to the
        /// base URL to the configured.
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <returns>The full path to the image</returns>
        public string GetCatalogImagePath(string imageName, string imageSize)
        {
            return GetCatalogImagePath(imageName, imageSize, BaseUrl);
        }

        /// <summary>
        /// Gets the path to the first catalog image file in a given delimited image name string based upon 
        /// the image size relative to the specified, or configured base URL.
        /// </summary>
        /// <param name="delimitedCatalogImageName">Name of the delimited catalog image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="baseUrl">The base URL of the catalog images.</param>
        /// <returns>A path</returns>
        public string GetFirstCatalogImagePath(string delimitedCatalogImageName, string imageSize, Uri baseUrl)
        {
            List<string> images = GetList(delimitedCatalogImageName);

            // An empty first entry, as in "|b.jpg", gives an empty string even though later names
            // exist.
            if (images.Count > 0 && !string.IsNullOrEmpty(images[0]))
            {
                // Only the first name is used here; the remaining names are the alternatives
                // handled by the GetAlternative methods.
                return GetCatalogImagePath(images[0], imageSize, baseUrl);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the path to the first catalog image file in a given delimited image name string based upon 
        /// the image size relative to the configured base URL.
        /// </summary>
        /// <param name="delimitedCatalogImageName">Name of the delimited catalog image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <returns>A path</returns>
        public string GetFirstCatalogImagePath(string delimitedCatalogImageName, string imageSize)
        {
            return GetFirstCatalogImagePath(delimitedCatalogImageName, imageSize, BaseUrl);
        }

        /// <summary>
        /// Gets an xml iterator to the alternative catalog image files based upon the image size relative to the
        /// specified, or configured base URL.
        /// </summary>
        /// <param name="delimitedCatalogImageName">Name of the delimited catalog image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="baseUrl">The base URL of the catalog images.</param>
        /// <returns>An XPathNodeIterator to the alternative catalog images.</returns>
        public XPathNodeIterator GetAlternativeCatalogImagePaths(string delimitedCatalogImageName, string imageSize, Uri baseUrl)
        {
            // create an xml document
            XmlDocument xmlDocument = new XmlDocument();

            // root node
            XmlElement imagesElement = xmlDocument.CreateElement(ImagesXmlRootNode);
            // The root element is always present, so every return from this method is an iterator
            // over zero or more image elements.
            xmlDocument.AppendChild(imagesElement);

            // navigator
            XPathNavigator xpathNavigator = xmlDocument.CreateNavigator();

            // retrieve the images from the delimited string
            List<string> images = GetList(delimitedCatalogImageName);
            // A single name has no alternatives, so an empty node set is returned.
            if (images.Count <= 1)
            {
                return xpathNavigator.Select(ImageXPath);
            }

            // remove the first image
            images.RemoveAt(0);

            string imagePath;
            // Each remaining name becomes an image element holding the raw name and its sized URL.
            // An empty name still gets an element, with an empty path.
            foreach (string item in images)
            {
                // image path
                imagePath = GetCatalogImagePath(item, imageSize, baseUrl);

                // image element
                XmlElement imageElement = xmlDocument.CreateElement(ImageXmlNodeName);

                // name attribute
                imageElement.SetAttribute(NameAttributeName, item);

                // path attribute
                imageElement.SetAttribute(PathAttributeName, imagePath);

                // add to parent
                imagesElement.AppendChild(imageElement);
            }

            // Example: "a.jpg|b.jpg|c.png" with size "s" selects two elements, with paths ending
            // in b_s.jpg and c_s.png.
            return xpathNavigator.Select(ImageXPath);
        }

        /// <summary>
        /// Gets an XPathNodeIterator to the alternative catalog image files based upon the image size relative to the
        /// base URL to the configured.
        /// </summary>
        /// <param name="delimitedCatalogImageName">Name of the delimited catalog image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <returns>An XPathNodeIterator to the alternative catalog images.</returns>
        public XPathNodeIterator GetAlternativeCatalogImagePaths(string delimitedCatalogImageName, string imageSize)
        {
            return GetAlternativeCatalogImagePaths(delimitedCatalogImageName, imageSize, BaseUrl);
        }

        /// <summary>
        /// Gets a list of the alternative catalog image files based upon the image size relative to the
        /// specified, or configured base URL.
        /// </summary>
        /// <param name="delimitedCatalogImageName">Name of the delimited catalog image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="baseUrl">The base URL of the catalog images.</param>
        /// <returns>A list of strings representing paths to the alternative catalog images.</returns>
        public List<string> GetAlternativeCatalogImagePathsNoXml(string delimitedCatalogImageName, string imageSize, Uri baseUrl)
        {
            // retrieve catalog images from the delimited string
            List<string> imageNames = GetList(delimitedCatalogImageName);

            // instantiate the return list
            List<string> imagePaths = new List<string>();

            // remove the first image
            if (imageNames != null && imageNames.Count > 0)
            {
                // GetList returns an empty list for null or empty input, so nothing is removed in
                // that case and an empty list is returned.
                imageNames.RemoveAt(0);
            }

            // for as many images as we have names, construct an item and add it
            string imagePath;
            foreach (string imageName in imageNames)
            {
                // Names are not filtered, so an empty name adds an empty string at its position in
                // the result.
                imagePath = GetCatalogImagePath(imageName, imageSize, baseUrl);
                imagePaths.Add(imagePath);
            }

            return imagePaths;
        }

        /// <summary>
        /// Gets a list of the alternative catalog image files based upon the image size relative to the
        /// base URL to the configured.
        /// </summary>
        /// <param name="delimitedCatalogImageName">Name of the delimited catalog image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <returns>A list of strings representing paths to the alternative catalog images.</returns>
        public List<string> GetAlternativeCatalogImagePathsNoXml(string delimitedCatalogImageName, string imageSize)
        {
            return GetAlternativeCatalogImagePathsNoXml(delimitedCatalogImageName, imageSize, BaseUrl);
        }

        public RenderExtensionObjects GetRenderExtensionObjects()
        {
            RenderExtensionObjects renderExtensionObjects = new RenderExtensionObjects();
            // Registers this instance under ExtensionObjectName so templates can call its path
            // methods.
            renderExtensionObjects.Add(new RenderExtensionObject(ExtensionObjectName, this));
            return renderExtensionObjects;
        }

        /// <summary>
        /// Returns the file extension of the image file name.
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <returns>The file extension.</returns>
        private static string GetImageExtension(string imageName)
        {
            // The extension starts at the last dot, so "shoe.large.jpg" gives ".jpg", and size "m"
            // then gives "shoe.large_m.jpg". A name without a dot gets ".txt", which is not found
            // in the name, so the name stays unchanged.
            return !string.IsNullOrEmpty(imageName) && imageName.Contains(FileExtensionSeparator) ? imageName.Substring(imageName.LastIndexOf(FileExtensionSeparator, StringComparison.OrdinalIgnoreCase)) : ".txt";
        }

        /// <summary>
        /// Turns a delimited string into a list of trimmed strings.
        /// </summary>
        /// <param name="delimitedString">The delimited string.</param>
        /// <returns>A list of trimmed strings.</returns>
        private List<string> GetList(string delimitedString)
        {
            // Null or empty input gives an empty list, so callers receive a list to iterate in
            // every case.
            if (string.IsNullOrEmpty(delimitedString))
            {
                return new List<string>();
            }

            // split the delimited string
            string[] parts = delimitedString.Split(CatalogImageDelimiter.ToCharArray());

            // construct a clean list
            List<string> list = new List<string>();
            if (parts.Length > 0)
            {
                // Items are trimmed but empty ones are kept, so "a.jpg| |b.jpg" gives three
                // entries, the middle one empty.
                list.AddRange(parts.Select(item => item.Trim()));
            }

            return list.Count > 0 ? list : new List<string>();
        }
    }
}
