#region Reference namespace  
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    /// <summary>
    /// Cart reply of every cart call; status_code 409 tells that the cart holds another
    /// restaurant's products.
    /// </summary>
    public class CartDetailModel : BaseResponseModel
    {
        public CartModel data { get; set; }
    }

    /// <summary>
    /// Adds a product with the chosen attribute values; isRestnCookChanged empties a cart of
    /// another restaurant first.
    /// </summary>
    public class AddProductToCartRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int productId { get; set; }
        public int quantity { get; set; }
        public bool isRestnCookChanged { get; set; }
        public List<Synelin.Data.Product.ProductAttribute> productAttributes { get; set; }
    }
}
