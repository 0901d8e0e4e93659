/*
 * Two order kinds numbered from 1, so the default 0 matches neither.
 */
namespace Synelin.Data.Order
{
    public enum OrderType
    {
        Delivery = 1,
        Takeaway = 2
    }
}
