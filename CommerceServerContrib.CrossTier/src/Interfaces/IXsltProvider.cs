namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Xml.Xsl;

    /// <summary> Xslt provider to allow for alternate xslt files. </summary>
    public interface IXsltProvider
    {
        /// <summary> Gets the transform type from a location. </summary>
        /// <param name="path">Path to location to get transform type.</param>
        /// <returns>XslCompiledTransform file.</returns>
        XslCompiledTransform GetXslt(string path);

        /// <summary> Checks if XSL File exists from path. </summary>
        /// <param name="path">Path to xsl file.</param>
        /// <returns>True if XSL file exists, false if it does not.</returns>
        bool XsltFileExists(string path);
    }
}
