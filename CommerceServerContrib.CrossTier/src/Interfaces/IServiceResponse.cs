namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary> Service response which holds all data returned from a CommerceServer Request Template Service Call to CommerceLive. Service calls include any service transactions to commerce live.  </summary>
    public interface IServiceResponse
    {
        /// <summary> Response message. </summary>
        XDocument XmlMessage { get; set; }

        /// <summary> Data used for rendering the response. </summary>
        List<object> RenderData { get; set; }

        /// <summary> Render mode of the response. </summary>
        RenderModes RenderMode { get; }
    }
}
