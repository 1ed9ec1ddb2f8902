using System.ComponentModel;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides base functionality for control rendering that can include
    /// not rendering the control ID value as an HTML attribute.
    /// </summary>
    [ToolboxItem(false), AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal), AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class BaseWebControl : WebControl
    {
        /// <summary>
        /// Private variable that stores the render Id method.
        /// </summary>
        private RenderIdMethodTypes _renderIdMethod;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseWebControl"/> class.
        /// </summary>
        public BaseWebControl()
        {
            this._renderIdMethod = RenderIdMethodTypes.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseWebControl"/> class.
        /// </summary>
        /// <param name="tag">A unmapped tag to render.</param>
        public BaseWebControl(string tag)
            : base(tag)
        {
            this._renderIdMethod = RenderIdMethodTypes.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseWebControl"/> class.
        /// </summary>
        /// <param name="tag">The HTML tag value.</param>
        public BaseWebControl(HtmlTextWriterTag tag)
            : base(tag)
        {
            this._renderIdMethod = RenderIdMethodTypes.None;
        }

        /// <summary>
        /// Gets AutomationClientId.
        /// </summary>
        /// <value>A string containing client ids for automation</value>
        [DefaultValue(""), Category("Behavior"), Localizable(false), Bindable(false)]
        public virtual string AutomationClientId
        {
            get
            {
                return base.ClientID;
            }
        }

        /// <summary>
        /// Gets ClientID.
        /// </summary>
        /// <value>A string containing the client id</value>
        public override string ClientID
        {
            get 
            {
                switch (this._renderIdMethod)
                {
                    case RenderIdMethodTypes.ClientId:
                        return base.ClientID;
                    case RenderIdMethodTypes.ServerId:
                        return this.ID;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets RenderIdMethodTypes.
        /// </summary>
        /// <value>A enum value containing the rendering method for the id</value>
        [DefaultValue(0), Category("Behavior"), Bindable(false), Localizable(false)]
        public virtual RenderIdMethodTypes RenderIdMethod
        {
            get 
            {
                return _renderIdMethod; 
            }
            set 
            {
                _renderIdMethod = value;
            }
        }

        /// <summary>
        /// Adds the HTML element attributes to the HTML writer.
        /// </summary>
        /// <param name="writer">The HTML writer.</param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Store off the ID value
            string idValue = this.ID;

            if (this._renderIdMethod == RenderIdMethodTypes.None)
            {
                // Null out the ID value so that it does not render
                this.ID = null;
            }

            // Render the HTML element attributes
            base.AddAttributesToRender(writer); 

            // Restore the ID value if it was nulled out
            if (this._renderIdMethod == RenderIdMethodTypes.None)
            {
                this.ID = idValue;
            }
        }
    }
}
