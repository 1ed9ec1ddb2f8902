namespace CommerceServerContrib.Web.Controllers
{
    using System.Web;
    using CommerceServer.Foundation;
    using CommerceServer.Foundation.CatalogService;
    using CommerceServer.Foundation.Transactions;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Controllers;
    using CommerceServerContrib.CrossTier.Exceptions;
    using CommerceServerContrib.CrossTier.Interfaces.Controllers;

    /// <summary>
    /// Provides catalog related functionalities.
    /// </summary>
    public class CatalogController : BaseController<IRequestTemplateController>, ICatalogController
    {      
    }
}
