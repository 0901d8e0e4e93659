/*
 * BaseRequestModel gives every request model its key, SEO code, store and token, copied from
 * Constants as each object is built. BaseResponseModel is the message and status envelope that
 * reply models extend.
 */
using Synelin.Data.Abstractions.Base;

namespace Synelin.Data.Base
{
    public class BaseRequestModel
    {
        public string apiKey { get; set; } = Constants.apiKey;
        public string uniqueSeoCode { get; set; } = Constants.uniqueSeoCode;
        public int storeId { get; set; } = Constants.storeId;
        public string token { get; set; } = Constants.token;
    }

    public class BaseResponseModel
    {
        public string message { get; set; }
        public int status_code { get; set; }
        public string errorMessageTitle { get; set; }
        public bool status { get; set; }
    }
}
