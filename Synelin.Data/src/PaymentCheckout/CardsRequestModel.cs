/*
 * Request model adding a customer id to the base request fields.
 */
using Synelin.Data.Base;

namespace Synelin.Data.PaymentCheckout
{
	public class CardsRequestModel : BaseRequestModel
	{
		public int customerId { get; set; }
	}
}
