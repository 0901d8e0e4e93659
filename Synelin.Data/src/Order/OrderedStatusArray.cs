/*
 * Describes one step in an order's status history, with display text, an optional date, done and
 * update flags, and two read-only views: padded time text and statusId as OrderStatus.
 */
using Newtonsoft.Json;
using PropertyChanged;
using System;
using System.ComponentModel;


namespace Synelin.Data.Order
{
    public class OrderedStatusArray : INotifyPropertyChanged
    {
        public string statusDescription { get; set; }

        public int statusId { get; set; }

        public string statusTitle { get; set; }

        public string statusTime { get; set; }

        public string miniDescription { get; set; }


        public DateTime? statusDate { get; set; }

        public bool isdone { get; set; }

        public bool isUpdate { get; set; }

        public string CustDate
        {
            get
            {
                // Null, empty or whitespace-only statusTime gives two spaces, so CustDate never
                // returns null or empty; "10:30" comes back unchanged.
                if (string.IsNullOrWhiteSpace(statusTime))
                {
                    return "  ";
                }
                else
                {
                    return statusTime;
                }
            }
        }

        public string statusIcon { get; set; }

        public OrderStatus orderStatus
        {
            // A plain cast with no range check: a statusId with no matching OrderStatus member
            // still yields that number as the enum value.
            get { return ((OrderStatus)statusId); }

        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
