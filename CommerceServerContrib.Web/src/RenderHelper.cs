/*
 * Turns data into HTML in two ways. Transform runs an XSLT, obtained by path from the registered
 * IXsltProvider, over an XML string and returns the result text. Render loads a user control by
 * virtual path and renders it to a writer after handing it the response data and a view bag. Both
 * build their arguments the same way: values from every registered IRenderParameterProvider and
 * IRenderExtensionObjectProvider first, then the caller's RenderArgumentBuilder copied over them.
 * XsltFileExists lets callers check for a stylesheet before transforming.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Threading;
using System.Xml;
using System.Xml.Xsl;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces;
using System.Collections.Generic;
using System.Web.UI;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Holds only static methods, and all its services are resolved from
    /// PresentationServiceLocator.Current on each call.
    /// </summary>
    public class RenderHelper
    {
        #region Static Methods

        /// <summary>
        /// Generate the HTML skeleton based on xml data and xslt.
        /// </summary>
        /// <param name="xsltPath">The file path for the XSLT.</param>
        /// <param name="xmlToTransform">data xml for generating HTML skeleton.</param>
        /// <returns>the HTML skeleton.</returns>
        public static string Transform(string xsltPath, string xmlToTransform)
        {
            // Runs the transform with only the provider-supplied parameters and extension objects.
            return Transform(xsltPath, xmlToTransform, null);
        }

        /// <summary>
        /// Generate the HTML skeleton based on xml data and xslt.
        /// </summary>
        /// <param name="xsltPath">The file path for the XSLT.</param>
        /// <param name="xmlToTransform">data xml for generating HTML skeleton.</param>
        /// <param name="arguments">list of arguments to be passed to the xslt for transformation.</param>
        /// <returns>the HTML skeleton.</returns>
        public static string Transform(string xsltPath, string xmlToTransform, RenderArgumentBuilder arguments)
        {
            // Both inputs are checked before any provider lookup, so a null or empty path or XML
            // fails here rather than later in the XSLT engine.
            ParameterChecker.CheckForNullOrEmpty(xsltPath, "xsltPath");
            ParameterChecker.CheckForNullOrEmpty(xmlToTransform, "xmlToTransform");

            // A null result, when no provider is registered or the provider returns nothing, makes
            // the method return null without transforming.
            var transform = GetXslt(xsltPath);
            if (transform != null)
            {
                // A fresh builder is used, so the caller's builder is only read and never changed.
                var renderArgumentBuilder = new RenderArgumentBuilder();
                
                // Populate the params from past keys
                PresentationServiceLocator.Current
                    .GetImplementations<IRenderParameterProvider>(true)
                    .ForEach(x => x.GetRenderParameters().CopyTo(renderArgumentBuilder.Parameters, false));

                PresentationServiceLocator.Current
                    .GetImplementations<IRenderExtensionObjectProvider>(true)
                    .ForEach(x => x.GetRenderExtensionObjects().CopyTo(renderArgumentBuilder.RenderExtensionObjects, false));

                // Populate from the registered providers
                PresentationServiceLocator.Current
                    .GetImplementations<IRenderParameterProvider>(true)
                    .ForEach(x => x.GetRenderParameters().CopyTo(renderArgumentBuilder.Parameters, false));

                // The registered providers are queried a second time with the same false flag used
                // in the calls above.
                PresentationServiceLocator.Current
                    .GetImplementations<IRenderExtensionObjectProvider>(true)
                    .ForEach(x => x.GetRenderExtensionObjects().CopyTo(renderArgumentBuilder.RenderExtensionObjects, false));

                if(arguments!=null)
                {
                    //Override the default values with the provided values
                    if(arguments.RenderExtensionObjects.Count>0) arguments.RenderExtensionObjects.CopyTo(renderArgumentBuilder.RenderExtensionObjects, true);
                    if(arguments.Parameters.Count>0) arguments.Parameters.CopyTo(renderArgumentBuilder.Parameters, true);
                }

                // InvariantCulture makes any culture-sensitive writing done by the StringWriter
                // independent of the current thread culture.
                var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
                try
                {
                    // The XML string is parsed on the fly by an XmlReader over a StringReader, and
                    // malformed XML raises an exception from the reader that is not caught here.
                    transform.Transform(XmlReader.Create(new StringReader(xmlToTransform)), renderArgumentBuilder.ToXsltArgumentList(), stringWriter);
                    // Returns the whole output as a single string once the transform completes.
                    return stringWriter.ToString();
                }
                catch (ThreadAbortException)
                {
                }
                catch (SecurityException se)
                {
                    CommerceLiveExceptionManager.HandleException(se);
                }
                catch (XsltException xe)
                {
                    CommerceLiveExceptionManager.HandleException(xe);
                }
            }

            // Reached when no stylesheet was found, or after a SecurityException or XsltException
            // has been passed to HandleException; a ThreadAbortException is re-raised by the
            // runtime at the end of its catch block, so it does not reach this line.
            return null;
        }
        #endregion       

        #region Asp.Net Specific Methods

        /// <summary>
        /// Loads the user control at filePath and renders it into writer, passing response as the
        /// control's data and the merged arguments as its view bag; currentPage may be null.
        /// </summary>
        public static void Render(string filePath, object response, RenderArgumentBuilder arguments, System.Web.UI.HtmlTextWriter writer, TemplateControl currentPage)
        {
            ParameterChecker.CheckForNullOrEmpty(filePath, "filePath");
            ParameterChecker.CheckForNull(response, "response");
            ParameterChecker.CheckForNull(writer,"writer");

            // Stays null if the loaded control does not implement IBaseControl, in which case
            // nothing is written.
            IBaseControl renderControl =
                    null;

            // Make sure the path start with ~/ as it has to be relative url
            if (!filePath.StartsWith("~", StringComparison.OrdinalIgnoreCase))
            {

                // A path without "~" gets a leading backslash and then "~"; for example
                // "Views/Item.ascx" becomes "~\Views/Item.ascx", while "~/Views/Item.ascx" is left
                // as it is.
                if (!filePath.StartsWith(@"\", StringComparison.OrdinalIgnoreCase))
                {
                    filePath = @"\" + filePath;
                }

                filePath = "~" + filePath;
            }

            if (currentPage == null)
            {
                // Without a page to host the load, a new Page instance is created only to call
                // LoadControl.
                System.Web.UI.Page page = new System.Web.UI.Page();

                renderControl = page.LoadControl(filePath) as IBaseControl;
            }
            else
            {
                renderControl = currentPage.LoadControl(filePath) as IBaseControl;
            }

            if (renderControl != null)
            {
                // set the viewbag
                var renderArgumentBuilder = new RenderArgumentBuilder();
                Dictionary<string, object> viewBag = new Dictionary<string, object>();

                // Populate the params from past keys
                PresentationServiceLocator.Current.GetImplementations<IRenderParameterProvider>(true).ForEach(x => x.GetRenderParameters().CopyTo(renderArgumentBuilder.Parameters, false));
                PresentationServiceLocator.Current.GetImplementations<IRenderExtensionObjectProvider>(true).ForEach(x => x.GetRenderExtensionObjects().CopyTo(renderArgumentBuilder.RenderExtensionObjects, false));

                // Populate from the registered providers
                PresentationServiceLocator.Current.GetImplementations<IRenderParameterProvider>(true).ForEach(x => x.GetRenderParameters().CopyTo(renderArgumentBuilder.Parameters, false));
                PresentationServiceLocator.Current.GetImplementations<IRenderExtensionObjectProvider>(true).ForEach(x => x.GetRenderExtensionObjects().CopyTo(renderArgumentBuilder.RenderExtensionObjects, false));


                if (arguments != null)
                {
                    //Override the default values with the provided values
                    if (arguments.RenderExtensionObjects.Count > 0) arguments.RenderExtensionObjects.CopyTo(renderArgumentBuilder.RenderExtensionObjects, true);
                    if (arguments.Parameters.Count > 0) arguments.Parameters.CopyTo(renderArgumentBuilder.Parameters, true);
                }

                // Parameters are copied into the view bag before extension objects, and both
                // copies pass false.
                renderArgumentBuilder.Parameters.CopyTo(viewBag, false);
                renderArgumentBuilder.RenderExtensionObjects.CopyTo(viewBag, false);


                // The 'as' cast sets ResponseData to null whenever response is not a List<object>,
                // even though response itself was checked for null.
                renderControl.ResponseData = response as List<object>;
                renderControl.SetViewBag(viewBag);
                ((Control)renderControl).RenderControl(writer);
            }
        }
        #endregion

        #region Status Methods

        /// <summary>
        /// Checks to see if the file is available.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <returns></returns>
        public static bool XsltFileExists(string path)
        {
            // Without a registered provider, the missing provider is logged as an error and the
            // file is reported as absent instead of throwing.
            var xsltProvider = PresentationServiceLocator.Current.GetImplementation<IXsltProvider>();
            if (xsltProvider == null)
            {
                CLTrace.Error(CLTraceSource.FrameworkSource, ClientFrameworkResources.XsltProviderIsNull);
                return false;
            }

            return xsltProvider.XsltFileExists(path);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null for an empty path or a missing provider, which Transform treats as nothing
        /// to render.
        /// </summary>
        private static XslCompiledTransform GetXslt(string xsltPath)
        {
            if(!string.IsNullOrEmpty(xsltPath))
            {
                var xsltProvider = PresentationServiceLocator.Current.GetImplementation<IXsltProvider>();
                if (xsltProvider != null)
                    return xsltProvider.GetXslt(xsltPath);
            }
            return null;
        }

        #endregion Private Methods
    }

}
