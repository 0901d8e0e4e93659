/*
 * Carries the fields for saving one customer address, along with the key, SEO code, store and
 * token inherited from BaseRequestModel. AddAddressModel is the reply and adds nothing to the
 * shared message and status envelope.
 */
using Synelin.Data.Base;

namespace Synelin.Data.Address
{
    public class AddAddressRequestModel: BaseRequestModel
    {
        public int id { get; set; }
        public int labelId { get; set; }
        public string label { get; set; }
        public string city { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string phoneNumber { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string zipPostalCode { get; set; }
        public int custId { get; set; }
        /// <summary>
        /// Coordinates are strings in this request, while WishRequest and
        /// TopRatedCooknRestRequestModel carry them as double.
        /// </summary>
        public string latPos { get; set; }
        public string longPos { get; set; }
        public string landmarktext { get; set; }
        public string flatNo { get; set; }
        public string for_address { get; set; }
        public bool setAsDefault { get; set; }
    }
    public class AddAddressModel: BaseResponseModel
    {
    }
}
