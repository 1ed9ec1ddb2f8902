/*
 * Declares a controller contract that adds no members to IBaseController.
 */
namespace CommerceServerContrib.CrossTier.Interfaces.Controllers
{
    public interface IOrdersController : IBaseController
    {
    }
}
