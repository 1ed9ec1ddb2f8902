/*
 * Collects render parameters and extension objects in two name-keyed collections, then turns them
 * into an XsltArgumentList for a transform. Callers fill Parameters and RenderExtensionObjects
 * before calling ToXsltArgumentList.
 */
namespace CommerceServerContrib.CrossTier.Entities
{
    using System.Xml.Xsl;

    /// <summary> Gathers the parameters and extension objects of a render. </summary>
    public class RenderArgumentBuilder
    {
        /// <summary> Namespace of an extension object in XSLT: "urn:" and its name. </summary>
        public const string ExtensionObjectNamespacePrefix = "urn:";

        public RenderArgumentBuilder()
        {
            Parameters = new RenderParameters();
            RenderExtensionObjects = new RenderExtensionObjects();
        }

        public RenderParameters Parameters { get; private set; }

        public RenderExtensionObjects RenderExtensionObjects { get; private set; }

        public XsltArgumentList ToXsltArgumentList()
        {
            XsltArgumentList arguments = new XsltArgumentList();
            foreach (RenderParameter parameter in Parameters.Items)
            {
                // A null namespace becomes the empty namespace, so parameters the stylesheet
                // declares without a namespace still match.
                arguments.AddParam(parameter.Name, parameter.NamespaceUri ?? string.Empty, parameter.Value);
            }

            foreach (RenderExtensionObject extensionObject in RenderExtensionObjects.Items)
            {
                // An object named "format" is bound to "urn:format", which the stylesheet must
                // declare in order to call it.
                arguments.AddExtensionObject(ExtensionObjectNamespacePrefix + extensionObject.Name, extensionObject.Extension);
            }

            return arguments;
        }
    }
}
