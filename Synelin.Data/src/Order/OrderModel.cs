/*
 * Order tracking data: TrackOrder carries an order's amounts, addresses, status history, ratings
 * and contacts. Its lines are held in OrderedItem, and a LiveTrackingModel holds restaurant,
 * customer and rider coordinates. The Cust and Get properties are computed on each read from the
 * stored fields, and GetProductPriceDetail also reads Constants.CurrencyCode at that moment.
 */
using System;
using System.Collections.Generic;
using Synelin.Data.Base;

namespace Synelin.Data.Order
{
    public class TrackOrder
    {
        public int orderId { get; set; }
        /// <summary>
        /// A DateTime here, unlike the string orderDate in the checkout request, which is what lets
        /// CustOrderDateForDetail format its parts.
        /// </summary>
        public DateTime orderDate { get; set; }
        public string orderNumber { get; set; }
        public string amount { get; set; }
        public string discountAmount { get; set; }
        public string orderStatus { get; set; }
        public string billingAddress { get; set; }
        public string shippingAddress { get; set; }
        public string customerName { get; set; }
        public string phoneNumber { get; set; }
        public string billingAddressType { get; set; }
        public string shippingAddressType { get; set; }
        public string merchantAddressType { get; set; }
        public string cooknChefAddress { get; set; }
        public List<OrderedItem> orderedItems { get; set; }
        public List<OrderedStatusArray> orderedStatusArray { get; set; }
        public OrderType orderType { get; set; }
        public string packingCharges { get; set; }
        public string subAmount { get; set; }
        public string tax { get; set; }
        public string deliveryCharges { get; set; }
        public string serviceChargeAmount { get; set; }
        public string orderNotes { get; set; }
        public object agentOrderNotes { get; set; }
        public bool isOrderNotes { get; set; }
        public string tip { get; set; }
        public object additionalInstructions { get; set; }
        public bool isAdditionalInstructions { get; set; }
        public double merchantRating { get; set; }
        public double merchantRatingCount { get; set; }
        public string merchantComment { get; set; }
        public double agentRating { get; set; }
        public double agentRatingCount { get; set; }
        public string agentComment { get; set; }
        public string agentResource { get; set; }
        public string merchantResource { get; set; }
        public string merchantImage { get; set; }
        public string agentImage { get; set; }

        /// <summary>
        /// Prefixes a hash sign, so orderNumber "1042" reads "#1042"; a null number gives just "#".
        /// </summary>
        public string CustOrderNumber { get => $"#{orderNumber}"; }
        public LiveTrackingModel liveTrackingModel { get; set; }
        public double merchantAveragRating { get; set; }
        public int merchantTotalRatingCount { get; set; }
        public double agentAveragRating { get; set; }
        public int agentTotalRatingCount { get; set; }
        public string merhantPhone { get; set; }
        public string agentPhone { get; set; }
        /// <summary>
        /// Three separate format items are joined by literal slashes, so the culture's date
        /// separator never replaces them. Day 5 of month 3 gives "05/03/" followed by the
        /// four-digit year.
        /// </summary>
        public string CustOrderDateForDetail { get => $"{orderDate:dd}/{orderDate:MM}/{orderDate:yyyy}"; }
        public string paymentMethod { get; set; }

    }

    public class OrderedItem
    {
        public bool ratingEnable { get; set; }

        public int productId { get; set; }

        public string productName { get; set; }
        public int productQuantity { get; set; }
        public string productTotalPrice { get; set; }
        public string productPrice { get; set; }
        public string productImage { get; set; }
        public object productDescription { get; set; }
        public object brandName { get; set; }
        /// <summary>
        /// Joins a leading space, the currency code, the price text, " x " and the quantity. With
        /// CurrencyCode "$", price "4.50" and quantity 2, the result is " $4.50 x 2".
        /// </summary>
        public string GetProductPriceDetail { get { return $" {Constants.CurrencyCode}{productPrice} x {productQuantity}"; } }
        public string AttributeDescription { get; set; }
        /// <summary>
        /// Turns HTML-escaped text into plain lines: "&amp;amp;" becomes "&amp;", and both "&lt;br
        /// /&gt;" and "&lt;br/&gt;" become a comma and a newline. So "Size: L&lt;br /&gt;Dip: A
        /// &amp;amp; B" gives "Size: L," with "Dip: A &amp; B" on the next line.
        /// </summary>
        public string CustAttributeDescription { get => AttributeDescription.Replace("&amp;", "&").Replace("<br />", ",\n").Replace("<br/>", ",\n"); }
    }



    /// <summary>
    /// Positions for a live map; every coordinate is a string, so it needs parsing before any
    /// distance math.
    /// </summary>
    public class LiveTrackingModel
    {
        public int orderId { get; set; }
        public RestauratTrakingInfo restauratTrakingInfo { get; set; }
        public CustomerTrakingInfo customerTrakingInfo { get; set; }
        public RiderTrakingInfo riderTrakingInfo { get; set; }
        public bool trackingPossible { get; set; }
        public List<string> errorMessage { get; set; }
    }

    public class RestauratTrakingInfo
    {
        public int restaurantId { get; set; }
        public string restauratName { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
    }
    public class CustomerTrakingInfo
    {
        public int customertId { get; set; }
        public string customerName { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
    }
    public class RiderTrakingInfo
    {
        public int ridertId { get; set; }
        public string riderName { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
    }
}
