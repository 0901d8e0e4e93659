/*
 * Reads product data: lists of products from two different endpoints and the detail of a single
 * product. Each method posts the request model as JSON with the shared token and deserializes the
 * reply. An exception anywhere in the call or the parse leaves the result null.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Product;
using Synelin.Service.Abstractions.Product;
using Synelin.Service.Base;

namespace Synelin.Service.Product
{
    public class ProductService : ServiceBase, IProductService
    {
       

        /// <summary>
        /// Shares ProductRequestModel and ProductModel with GetProducts, and only the endpoint
        /// constant differs, so a change to either model affects both methods.
        /// </summary>
        public async Task<ProductModel> GetAllProducts(ProductRequestModel requestModel)
        {
            ProductModel retValue = null;
            try
            {
           String json = await CallPostMethodWithJsonAsync(Constants.GetAllProducts, requestModel: requestModel, token: Constants.Token);
                retValue = JsonConvert.DeserializeObject<ProductModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }

        /// <summary>
        /// Returns null on any failure, so a missing detail and a failed request look the same to
        /// the caller.
        /// </summary>
        public async Task<ProductDetailModel> GetProductDetailByProductId(ProductDetailByProdcutIdRequestModel requestModel)
        {
            ProductDetailModel retvalue = null;

            try
            {
             String json =    await CallPostMethodWithJsonAsync(Constants.GetProductDetailByProductId,requestModel:requestModel,token:Constants.Token);
                retvalue = JsonConvert.DeserializeObject<ProductDetailModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;
        }

        public async Task<ProductModel> GetProducts(ProductRequestModel requestModel)
        {
            ProductModel retValue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.GetProducts, requestModel: requestModel, token: Constants.Token);
                retValue = JsonConvert.DeserializeObject<ProductModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }
    }
}
