using System.Threading.Tasks;
using Synelin.Data.Product;

namespace Synelin.Service.Abstractions.Product
{
    /// <summary>
    /// Contract of ProductService; the app resolves it from the service locator.
    /// </summary>
    public interface IProductService
    {
        Task<ProductModel> GetAllProducts(ProductRequestModel requestModel);
        Task<ProductDetailModel> GetProductDetailByProductId(ProductDetailByProdcutIdRequestModel requestModel);
        Task<ProductModel> GetProducts(ProductRequestModel requestModel);
    }
}
