/*
 * Holds one selectable value of a product option: its name, a price kept as text with a currency,
 * whether that price is used as a percentage, whether it starts selected, and its display order.
 * ShowRadioButton and ShowCheckBoxButton are computed from the single stored
 * attributeMultiSelection, so a view can choose its control from one setting. Instances are held
 * in the list of ProductProductAttribute.
 */
using System.ComponentModel;

namespace Synelin.Data.Product
{
    public class ProductAttribute : INotifyPropertyChanged
    {
        public int productAttributeValueId
        {
            get { return _productAttributeValueId; }
            set { _productAttributeValueId = value; }
        }
        private int _productAttributeValueId;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _name;

        /// <summary>
        /// Price is text, not a number, so any sum needs the caller to parse it and to read
        /// usePercentage and currency alongside it.
        /// </summary>
        public string price
        {
            get { return _price; }
            set { _price = value; }
        }
        private string _price;

        public bool isPreSelected
        {
            get { return _isPreSelected; }
            set { _isPreSelected = value; }
        }
        private bool _isPreSelected;

        public string currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        private string _currency;

        public bool usePercentage
        {
            get { return _usePercentage; }
            set { _usePercentage = value; }
        }
        private bool _usePercentage;

        public int productAttributeMappingId
        {
            get { return _productAttributeMappingId; }
            set { _productAttributeMappingId = value; }
        }
        private int _productAttributeMappingId;

        /// <summary>
        /// The two Show flags are complements of attributeMultiSelection, so exactly one of them is
        /// true: false gives ShowRadioButton true and ShowCheckBoxButton false.
        /// </summary>
        public bool ShowRadioButton
        {
            get { return !attributeMultiSelection; }
        }

        public bool ShowCheckBoxButton
        {
            get { return attributeMultiSelection; }
        }

        /// <summary>
        /// Neither Show flag stores its own value, so setting this switches both at once.
        /// </summary>
        public bool attributeMultiSelection
        {
            get { return _attributeMultiSelection; }
            set
            {
                _attributeMultiSelection = value;
            }
        }
        private bool _attributeMultiSelection;

        public int displayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }
        private int _displayOrder;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
