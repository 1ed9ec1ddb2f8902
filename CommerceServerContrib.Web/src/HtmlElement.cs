/*
 * Builds the opening markup of an HTML element as a string, for subclasses that supply the tag
 * name. Attributes, including the id, sit in one case-sensitive dictionary, and ToString is the
 * single render path. ToString writes "<" and the tag, then calls
 * AddAttributesToElementDuringRender, which writes each stored pair encoded, a name copied from
 * the id, the pre-encoded string, and then the validation hook. It finishes with "/>" or ">"
 * depending on SelfCloseElement. Closing tags come separately from the static ClosingElement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Base class used for HTML element generation.
    /// </summary>
    public abstract class HtmlElement
    {
        /// <summary>
        /// Element tag names.
        /// </summary>
        public static class ElementType
        {
            public const string img = "img";
            public const string script = "script";
        }

        /// <summary>
        /// Attribute names.
        /// </summary>
        public static class Attribute
        {
            public const string @class = "class";
            public const string src = "src";
            public const string type = "type";
        }

        #region Private Members

        /// <summary>
        /// Tag name of this HtmlElement to be rendered.
        /// For example, <Tag> or <Tag/>
        /// </summary>
        private string tag;
        /// <summary>
        /// Raw attribute text for EncodedAttributeString; it is HTML-decoded and written after the
        /// dictionary pairs without per-value encoding.
        /// </summary>
        private string encodedAttributeString;

        /// <summary>
        /// Determines whether or not a to should self close.
        /// For example:
        ///     <img> -> should not self close.
        ///     <div/> -> should self close.
        /// </summary>
        private bool selfClose = true;


        /// <summary>
        /// Keys are compared case-sensitively, so "ID" and "id" are separate entries, and only "id"
        /// backs the Id property.
        /// </summary>
        private Dictionary<string,string> attributes = new Dictionary<string,string>();
        #endregion

        #region HtmlElement Constructor

        /// <summary>
        /// Initializes a new instance of the HtmlElement class.
        /// </summary>
        /// <param name="tag">Tag to be used when rendering this element.</param>
        protected HtmlElement(string tag)
        {
            // The check runs before the Tag setter because that setter calls Trim, which would
            // throw on null. A whitespace-only tag passes this check but then fails the setter's
            // regex.
            CommerceServer.Foundation.ParameterChecker.CheckForNullOrEmpty(tag, "tag");

            // Going through the setter trims and validates the tag, so " div " is stored as "div".
            Tag = tag;
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// ID to be rendered for this HTML element.
        /// </summary>
        public string Id
        {
            get 
            {
                string ret;

                // Id shares the dictionary with AddAttribute, so AddAttribute("id", x) and Id = x
                // set the same entry.
                if (attributes.TryGetValue("id", out ret))
                {
                    return ret;
                }

                // An absent id yields empty rather than null, so Name reads as empty and no name
                // attribute is rendered.
                return string.Empty;
            }

            set
            {
                attributes["id"] = value;
            }
        }

        /// <summary>
        /// Determine whether or not the element should be self closed.
        /// For example:
        ///    <img>  -> should not self close.
        ///    <div/> -> should self close.
        /// </summary>
        public bool SelfCloseElement
        {
            get { return selfClose; }
            set { selfClose = value; }
        }

        /// <summary>
        /// Provide a mechanism for adding attributes and their values past sanitization.
        /// </summary>
        /// <remarks>
        /// This should NOT be used to add user text, as it bypasses all sanitization and encoding.
        /// This can be used to add attributes such as in ASP.NET CLIENT VID code, where we must
        /// escape certain characters, but we need to ensure that the characters post sanitization
        /// are still escaped. For asp.net, we need to ensure that the block terminator (%) is properly escaped.
        /// </remarks> 
        public string EncodedAttributeString
        {
            get { return encodedAttributeString; }
            set { encodedAttributeString = value; }
        }
        #endregion

        #region Protected Interface

        /// <summary>
        /// Tag to be rendered when rendering this HTML element.
        /// For example: <Tag> or <Tag/>
        /// </summary>
        protected string Tag
        {
            get { return tag; }
            set
            {
                // Trimming happens before the check, so surrounding spaces are allowed but inner
                // ones are not.
                value = value.Trim();

                // Only ASCII letters and digits pass, so a tag such as "my-tag" throws a
                // FormatException.
                if (!Regex.IsMatch(value, "^[0-9a-zA-Z]+$"))
                {
                    throw new FormatException(ResourceHelper.GetCommerceLive("InvalidTagFormat"));
                }

                tag = value;
            }
        }

        /// <summary>
        /// Name of this element.
        /// </summary>
        private string Name
        {
            // Name always mirrors the current Id, so setting Id also decides the rendered name
            // attribute.
            get { return Id; } // use Id for name for now.
        }
        #endregion

        #region Public API

        /// <summary>
        /// Helper method for generating a closing tag.
        /// </summary>
        /// <param name="tag">tag to generate close tag for.</param>
        /// <returns>HTML closing tag.</returns>
        /// <remarks>
        /// Generates a closing HTML tag.
        /// </remarks>
        public static string ClosingElement(string tag)
        {
            // Only null or empty is rejected here; unlike Tag, the name is not trimmed or matched
            // against the pattern.
            CommerceServer.Foundation.ParameterChecker.CheckForNullOrEmpty(tag, "tag");

            // Joining with an empty separator concatenates the three parts, so "div" gives
            // "</div>".
            return string.Join(string.Empty, new string [] {"</", tag, ">"});
        }

        /// <summary>
        /// Add an attribute to the HTML element.
        /// </summary>
        /// <param name="key">key to add to element.</param>
        /// <param name="value">value corresponding to key.</param>
        /// <seealso cref="EncodedAttributeString"/>
        public virtual void AddAttribute(string key, string value)
        {
            CommerceServer.Foundation.ParameterChecker.CheckForNullOrEmpty(key, "key");

            // The trimmed key is what gets stored, so AddAttribute(" class ", v) is stored as
            // "class". GetAttributeValue does not trim, so GetAttributeValue(" class ") then
            // returns empty.
            key = key.Trim();
            // The same letters-and-digits rule as Tag applies, so keys with hyphens, such as
            // "data-id", throw a FormatException.
            if (!Regex.IsMatch(key, "^[0-9a-zA-Z]+$"))
            {
                throw new FormatException(ResourceHelper.GetCommerceLive("InvalidAttributeFormat"));
            }

            // Indexer assignment replaces an existing value, so adding the same key twice keeps
            // only the last value.
            attributes[key] = value;
        }

        /// <summary>
        /// Retrieve an attribute value using a key.
        /// </summary>
        /// <param name="key">key to retrieve value for.</param>
        /// <returns>Value associated with key.</returns>
        public virtual string GetAttributeValue(string key)
        {
            CommerceServer.Foundation.ParameterChecker.CheckForNullOrEmpty(key, "key");

            string ret = string.Empty;
            // A missing key and a key stored with an empty value both return empty, so callers
            // cannot tell them apart.
            if (attributes.TryGetValue(key, out ret))
            {
                return ret;
            }

            return string.Empty;
        }

        /// <summary>
        /// Convert HtmlElement to string.
        /// </summary>
        /// <returns>HTML element in HTML string form.</returns>
        /// <remarks>
        /// Uses the provided tag of the child class to create the HTML declaration
        /// of the element. Calls AddAttributesToElementDuringRender() to add an
        /// attributes and their values.
        /// </remarks>
        public override string ToString()
        {
            StringBuilder existingHtml = new StringBuilder();

            // Every rendered element starts from the tag already validated by the setter, and
            // attributes follow immediately after it.
            existingHtml.Append("<").Append(Tag); // open tag

            AddAttributesToElementDuringRender(existingHtml);

            // With Tag "input", Id "q" and selfClose true, the output is <input id="q" name="q"/>.
            // With selfClose false, it ends in ">" instead, and ClosingElement supplies the end
            // tag.
            if (selfClose)
            {
                existingHtml.Append("/>"); // close tag
            }
            else
            {
                existingHtml.Append(">"); // close tag
            }

            return existingHtml.ToString();
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Helper method for adding all attributes in the internal dictionary to the HTML element as
        /// name value pairs.
        /// </summary>
        /// <param name="existingHtml">HTML element string generated by the child class.</param>
        /// <remarks>
        /// Adds id if set.
        /// Adds all other attribute name value pairs that contain a name and a value.
        /// </remarks>
        protected virtual void AddAttributesToElementDuringRender(StringBuilder existingHtml)
        {
            CommerceServer.Foundation.ParameterChecker.CheckForNull(existingHtml, "StringBuilder");

            // Add attribute name value pairs
            foreach (KeyValuePair<string, string> val in attributes)
            {
                // build string
                existingHtml.Append(" ").Append(val.Key).Append("=\"").Append(HttpUtility.HtmlAttributeEncode(val.Value)).Append('\"');
            }

            // When Id is non-empty, a name attribute is written in addition to whatever the
            // dictionary already rendered, including the id pair itself.
            if (!string.IsNullOrEmpty(Name))
            {
                existingHtml.Append(" name=\"").Append(HttpUtility.HtmlAttributeEncode(Id)).Append('\"');
            }

            if (!string.IsNullOrEmpty(EncodedAttributeString))
            {
                // The stored string is decoded before it is appended, so "onclick=&quot;f()&quot;"
                // is written as onclick="f()".
                existingHtml.Append(" ").Append(HttpUtility.HtmlDecode(EncodedAttributeString));
            }

            // Validation attributes are appended last, after the encoded string and just before
            // ToString writes the closing "/>" or ">".
            AddValidationAttributesToElementDuringRender(existingHtml);
        }

        /// <summary>
        /// Add non-standard validation attributes.
        /// We are using the expando feature with some browsers.
        /// </summary>
        /// <param name="existingHtml">existing html element being built.</param>
        /// <remarks>
        /// Empty by default.
        /// </remarks>
        protected virtual void AddValidationAttributesToElementDuringRender(StringBuilder existingHtml)
        {
            // An override can append its own attributes to existingHtml. It should start each one
            // with a leading space, matching the pairs written before it.
            CommerceServer.Foundation.ParameterChecker.CheckForNull (existingHtml, "StringBuilder");

            // by default do nothing
        }
        #endregion
    }
}
