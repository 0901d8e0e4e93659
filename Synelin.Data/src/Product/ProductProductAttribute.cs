/*
 * Describes one option attached to a product: which attribute and product it links, its name and
 * type code, whether a choice is required, whether several values may be chosen, its display
 * order, and the list of ProductAttribute values offered under it. Products holds a list of these,
 * giving a product-to-option-to-value tree.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Synelin.Data.Product
{
    public class ProductProductAttribute : INotifyPropertyChanged
    {
        public int productAttributeMappingId
        {
            get { return _productAttributeMappingId; }
            set { _productAttributeMappingId = value; }
        }
        private int _productAttributeMappingId;

        public int productAttributeId
        {
            get { return _productAttributeId; }
            set { _productAttributeId = value; }
        }
        private int _productAttributeId;

        public int productId
        {
            get { return _productId; }
            set { _productId = value; }
        }
        private int _productId;

        public string attributeName
        {
            get { return _attributeName; }
            set { _attributeName = value; }
        }
        private string _attributeName;

        public int attributeTypeId
        {
            get { return _attributeTypeId; }
            set { _attributeTypeId = value; }
        }
        private int _attributeTypeId;

        public bool isRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; }
        }
        private bool _isRequired;

        /// <summary>
        /// Each ProductAttribute carries its own attributeMultiSelection, and this class does not
        /// copy this value into the listed values. Both must be set to keep the radio or check box
        /// display of the values in step with the option.
        /// </summary>
        public bool attributeMultiSelection
        {
            get { return _attributeMultiSelection; }
            set { _attributeMultiSelection = value; }
        }
        private bool _attributeMultiSelection;

        public int displayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }
        private int _displayOrder;

        /// <summary>
        /// The list starts as null, not empty, so callers must check it before iterating.
        /// </summary>
        public List<ProductAttribute> productAttribute
        {
            get { return _productAttribute; }
            set { _productAttribute = value; }
        }
        private List<ProductAttribute> _productAttribute;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
