using CommerceServerContrib.CrossTier.Interfaces.Controllers;

namespace CommerceServerContrib.Web.Controllers
{
    /// <summary>
    /// This class is responsible for handling all interactions with MarketingControl
    /// </summary>
    public class MarketingController : BaseController<IRequestTemplateController>, IMarketingController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MarketingController"/> class.
        /// </summary>
        public MarketingController()
        {
        }
    }
}
