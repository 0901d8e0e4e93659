/*
 * Fetches business categories and plain categories by posting a request model as JSON, with the
 * shared token, to a fixed endpoint. It then deserializes the reply into the matching response
 * model, and any exception is caught and turns into a null result.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Service.Base;
using Synelin.Service.Abstractions.Category;
using QuanoTec.Data.Category;

namespace QuanoTec.Service.Category
{
    public class CategoryService : ServiceBase, ICategoryService
    {
      

        /// <summary>
        /// Null means either the call or the parse failed, so callers must check for it before
        /// reading the model.
        /// </summary>
        public async Task<BussinessCategoryResponseModel> GetBussinessCategory(BussinessCategoryRequestModel requestModel)
        {
            BussinessCategoryResponseModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetBussinessCategory, requestModel: requestModel, token: Constants.Token);
                retvalue = JsonConvert.DeserializeObject<BussinessCategoryResponseModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Follows the same post-then-parse path as above, but against the category endpoint and
        /// model.
        /// </summary>
        public async Task<CategoryModel> GetCategory(CategoryRequestModel requestModel)
        {
            CategoryModel retValue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetCategory, requestModel: requestModel, token: Constants.Token);
                retValue = JsonConvert.DeserializeObject<CategoryModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }
    }
}
