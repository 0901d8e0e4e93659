/*
 * Cart add or remove response with no members beyond its base.
 */
namespace Synelin.Data.Order
{
    using Synelin.Data.Base;

    public class AddRemoveProductCartModel: BaseResponseModel
    {
    }
}
