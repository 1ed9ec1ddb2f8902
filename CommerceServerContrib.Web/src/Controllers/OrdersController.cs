/*
 * Declares an orders controller with no members of its own.
 */
namespace CommerceServerContrib.Web.Controllers 
{ 
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier.Interfaces.Controllers;

    /// <summary>
    /// The inherited base class members must satisfy IOrdersController.
    /// </summary>
    public class OrdersController : BaseController<IRequestTemplateController>, IOrdersController    
    {   
    }

}
