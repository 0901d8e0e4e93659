/*
 * Lists rating targets; the last three alias earlier values.
 */
namespace Synelin.Data.Review
{
    public enum RatingTo
    {
        Agent = 0,
        Store = 1,
        Product = 2,
        /// <summary>
        /// Equals Agent's 0, so the two compare equal.
        /// </summary>
        DeliveryAgent = Agent,
        Merchant = Store,
        Products = Product
    }
}
