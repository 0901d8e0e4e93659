using System.Threading.Tasks;
using QuanoTec.Data.Category;

namespace Synelin.Service.Abstractions.Category
{
    /// <summary>
    /// Contract of CategoryService; the app resolves it from the service locator.
    /// </summary>
    public interface ICategoryService
    {
        Task<BussinessCategoryResponseModel> GetBussinessCategory(BussinessCategoryRequestModel requestModel);
        Task<CategoryModel> GetCategory(CategoryRequestModel requestModel);
    }
}
