/*
 * Request naming one address, by addressId, to delete for the customer custId.
 */
using Synelin.Data.Base;

namespace Synelin.Data.Address
{
    public class DeleteAddressRequestModel : BaseRequestModel
    {
        public int custId { get; set; }
        public int addressId { get; set; }
    }
}
