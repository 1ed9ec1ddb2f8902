namespace CommerceServerContrib.Web.Controllers
{
    using System.Web;
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Exceptions;
    using CommerceServerContrib.CrossTier.Interfaces.Controllers;

    /// <summary>
    /// Provides catalog related functionalities.
    /// </summary>
    public class CatalogController : BaseController<IRequestTemplateController>, ICatalogController
    {      
    }
}
