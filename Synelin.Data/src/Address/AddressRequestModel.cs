/*
 * Request that selects a customer's addresses by customerId, plus the inherited request fields.
 */
using Synelin.Data.Base;

namespace Synelin.Data.Address
{
    public class AddressRequestModel:BaseRequestModel
    {
        public int customerId { get; set; }
    }

 
}
