/*
 * Holds one order-history entry as received and derives display text and action visibility from
 * its raw fields. Read-only properties format the order number, status, dates and total, and
 * decide whether the rating, tracking or receipt actions apply. IsBusy overrides most of them: the
 * status and date text become a single space and every action flag becomes false. OrderItem
 * describes one line of the order.
 */
#region Reference namespace  
using System;
using System.Collections.Generic;
#endregion

namespace Synelin.Data.Order
{
    public class OrderHistory
    {
        public bool IsBusy { get; set; }

        public int orderId { get; set; }
        public string orderNumber { get; set; }
        public OrderStatus orderStatus { get; set; }
        public string status { get; set; }
        public DateTime orderTime { get; set; }
        public DateTime deliveredTime { get; set; }
        public string orderTotal { get; set; }
        public int productQuantity { get; set; }
        public bool isOpenForReview { get; set; }                    
        public List<OrderItem> orderItem { get; set; }
        public bool isDisplayDelivedTime { get; set; }
        public string merchantName { get; set; }
        public string timeZoneId { get; set; }

        public string CustOrderNumber
        {
            get
            {
                // Prefixes the number with '#', e.g. orderNumber "1024" gives "#1024".
                return string.Format("#{0}", orderNumber);
            }
        }

        public string CustOrderStatus
        {
            get
            {
                if (IsBusy) { return " "; }
                else if (orderStatus == OrderStatus.Cancelled)
                {
                    // A cancelled order shows only its status text, without the item count.
                    return string.Format("{0}", status);
                }
                else
                {
                    // e.g. status "Preparing" with productQuantity 3 gives "Preparing (3 items)".
                    return string.Format("{0} ({1} items)", status, productQuantity);
                }
            }
        }

        public string CustOrderDate
        {
            get
            {
                if (IsBusy) { return " "; }
                else
                {
                    // Day/month/year goes on the first line, then the order and delivery times in
                    // 12-hour form with an AM/PM designator on the second; both values are
                    // formatted as stored.
                    return string.Format("{0:dd}/{0:MM}/{0:yyyy}\n" +
                                         "{0:hh:mm tt} - {1:hh:mm tt}", orderTime, deliveredTime);
                }

            }
        }


        public string CustOrderDateForDetail
        {
            get
            {
                if (IsBusy) { return " "; }
                else
                {
                    // Same fields and formats as CustOrderDate, but on one line with a comma in
                    // place of the line break.
                    return string.Format("{0:dd}/{0:MM}/{0:yyyy}, {0:hh:mm tt} - {1:hh:mm tt}", orderTime, deliveredTime);
                }

            }
        }

        public bool IsShowRateButton
        {
            get
            {
                // Rating is offered only for a non-cancelled order that has a merchant name, and
                // even then only when isOpenForReview is true.
                if (IsBusy || string.IsNullOrEmpty(merchantName)) { return false; }
                else if (orderStatus == OrderStatus.Cancelled) { return false; }
                else { return isOpenForReview; }
            }
        }

        public bool IsShowTrackOrder
        {
            get
            {
                // Tracking needs a merchant name and an order that is neither cancelled nor
                // delivered.
                if (IsBusy || string.IsNullOrEmpty(merchantName)) { return false; }
                else if (orderStatus == OrderStatus.Cancelled) { return false; }
                else if (orderStatus == OrderStatus.OrderDelivered) { return false; }
                else { return true; }
            }
        }

        public bool IsShowRecipt
        {
            get
            {
                // Outside the busy state this is the exact opposite of IsShowTrackOrder, so
                // exactly one of the two actions shows: an entry with no merchant name gets a
                // receipt; otherwise the receipt appears once the order is delivered or cancelled.
                if (IsBusy) { return false; }
                else if (string.IsNullOrEmpty(merchantName)) { return true; }
                else
                {
                    return (orderStatus == OrderStatus.OrderDelivered || orderStatus == OrderStatus.Cancelled);
                }
            }
        }

        public string CustOrderTotal
        {
            get
            {
                if (string.IsNullOrEmpty(orderTotal)) { return ""; }
                else
                {                    
                    return string.Format("{0:0.00}", Convert.ToDouble(orderTotal));
                }
            }
        }
    }

    /// <summary>
    /// One line of an order: its reference code, name and quantity.
    /// </summary>
    public class OrderItem
    {
        public string referenceCode { get; set; }
        public string name { get; set; }
        public int quantity { get; set; }
    }
}
