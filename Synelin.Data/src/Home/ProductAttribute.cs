/*
 * Describes one value of a product attribute: value and mapping ids, name, price with currency, a
 * percentage flag and whether it starts selected; nothing here raises PropertyChanged itself.
 */
using Newtonsoft.Json;
using PropertyChanged;
using System.ComponentModel;

namespace Synelin.Data.Home
{
    public class ProductAttribute : INotifyPropertyChanged
    {
        public int productAttributeValueId { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Price is kept as text, so any calculation must parse it first.
        /// </summary>
        public string price { get; set; }

        public bool isPreSelected { get; set; }

        public string currency { get; set; }
        public bool usePercentage { get; set; }

        public int productAttributeMappingId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

}
