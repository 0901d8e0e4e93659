/*
 * Describes one line of a cart as a bindable item. Each settable property keeps a backing field
 * and raises PropertyChanged only on a real change, and any setter whose value feeds a computed
 * property raises that property's name first. The computed properties (CustproductAttributeValue,
 * IsProductOffer, CustProductImage, ConvertedProductAttribute) store nothing and recompute from
 * the fields on every read. The write-only specifications property searches the list it is given
 * and writes brandName through its setter, so brand changes are announced like any other change.
 * ItemProductAttribut is a plain record without notification, held in itemProductAttributs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Synelin.Data.Order
{
	/// <summary>
	/// Plain auto-properties with no change notification, so CartProductModel does not announce
	/// edits to an item already in its list.
	/// </summary>
	public class ItemProductAttribut
	{
		public string name { get; set; }
		public double priceAdjutment { get; set; }
	}
	public class CartProductModel : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public bool IsBusy {
			get {
				return _IsBusy;
			}
			set {
				if (_IsBusy == value)
					return;
				_IsBusy = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsBusy"));
			}
		}
		public int cartItemId {
			get {
				return _cartItemId;
			}
			set {
				if (_cartItemId == value)
					return;
				_cartItemId = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cartItemId"));
			}
		}
		/// <summary>
		/// Both productAttribute and productAttributeValue raise CustproductAttributeValue, because
		/// that property's result depends on both values.
		/// </summary>
		public string productAttribute {
			get {
				return _productAttribute;
			}
			set {
				if (string.Equals(_productAttribute, value, System.StringComparison.Ordinal))
					return;
				_productAttribute = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CustproductAttributeValue"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productAttribute"));
			}
		}
		public int productId {
			get {
				return _productId;
			}
			set {
				if (_productId == value)
					return;
				_productId = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productId"));
			}
		}
		public int quantity {
			get {
				return _quantity;
			}
			set {
				if (_quantity == value)
					return;
				_quantity = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("quantity"));
			}
		}
		public string productName {
			get {
				return _productName;
			}
			set {
				if (string.Equals(_productName, value, System.StringComparison.Ordinal))
					return;
				_productName = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productName"));
			}
		}
		public string productPrice {
			get {
				return _productPrice;
			}
			set {
				if (string.Equals(_productPrice, value, System.StringComparison.Ordinal))
					return;
				_productPrice = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productPrice"));
			}
		}
		public bool productAttributeAvailable {
			get {
				return _productAttributeAvailable;
			}
			set {
				if (_productAttributeAvailable == value)
					return;
				_productAttributeAvailable = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productAttributeAvailable"));
			}
		}
		public string productAttributePrice {
			get {
				return _productAttributePrice;
			}
			set {
				if (string.Equals(_productAttributePrice, value, System.StringComparison.Ordinal))
					return;
				_productAttributePrice = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productAttributePrice"));
			}
		}
		public string productAttributeValue {
			get {
				return _productAttributeValue;
			}
			set {
				if (string.Equals(_productAttributeValue, value, System.StringComparison.Ordinal))
					return;
				_productAttributeValue = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CustproductAttributeValue"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productAttributeValue"));
			}
		}
		public string productImageURL {
			get {
				return _productImageURL;
			}
			set {
				if (string.Equals(_productImageURL, value, System.StringComparison.Ordinal))
					return;
				_productImageURL = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CustProductImage"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productImageURL"));
			}
		}
		/// <summary>
		/// The == comparison on a double means NaN never equals itself, so assigning NaN raises the
		/// event every time.
		/// </summary>
		public double productTaxPrice {
			get {
				return _productTaxPrice;
			}
			set {
				if (_productTaxPrice == value)
					return;
				_productTaxPrice = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productTaxPrice"));
			}
		}
		public double rating {
			get {
				return _rating;
			}
			set {
				if (_rating == value)
					return;
				_rating = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("rating"));
			}
		}
		public int ratingCount {
			get {
				return _ratingCount;
			}
			set {
				if (_ratingCount == value)
					return;
				_ratingCount = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ratingCount"));
			}
		}
		public int reviewCount {
			get {
				return _reviewCount;
			}
			set {
				if (_reviewCount == value)
					return;
				_reviewCount = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("reviewCount"));
			}
		}
		/// <summary>
		/// List does not override Equals, so this check is by reference; assigning the same
		/// instance after editing it raises nothing.
		/// </summary>
		public List<object> customerImages {
			get {
				return _customerImages;
			}
			set {
				if (object.Equals(customerImages, value))
					return;
				_customerImages = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("customerImages"));
			}
		}
		/// <summary>
		/// Raises ConvertedProductAttribute before its own name because that property rebuilds its
		/// text from this list.
		/// </summary>
		public List<ItemProductAttribut> itemProductAttributs {
			get {
				return _itemProductAttributs;
			}
			set {
				if (object.Equals(itemProductAttributs, value))
					return;
				_itemProductAttributs = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ConvertedProductAttribute"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("itemProductAttributs"));
			}
		}

		/// <summary>
		/// Each name is prefixed with a newline, so the text starts with a line break: the names
		/// "Large" and "Extra" give NewLine+"Large"+NewLine+"Extra". A null list and an empty list
		/// both give "", and a null name adds only the newline.
		/// </summary>
		public string ConvertedProductAttribute {
			get {
				if ( itemProductAttributs == null)
					return "";
				string ConvertedAttribute = "";
				foreach (ItemProductAttribut p in itemProductAttributs)
				{
					ConvertedAttribute += Environment.NewLine + p.name;
				}
				return ConvertedAttribute;
			}
		}
		public string productDescription {
			get {
				return _productDescription;
			}
			set {
				if (string.Equals(_productDescription, value, System.StringComparison.Ordinal))
					return;
				_productDescription = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productDescription"));
			}
		}
		public string productOldPrice {
			get {
				return _productOldPrice;
			}
			set {
				if (string.Equals(_productOldPrice, value, System.StringComparison.Ordinal))
					return;
				_productOldPrice = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productOldPrice"));
			}
		}
		/// <summary>
		/// The setter also raises IsProductOffer, because that flag is recomputed from this string.
		/// </summary>
		public string productOffer {
			get {
				return _productOffer;
			}
			set {
				if (string.Equals(_productOffer, value, System.StringComparison.Ordinal))
					return;
				_productOffer = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsProductOffer"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productOffer"));
			}
		}

		public object productSpecificationAttribute {
			get {
				return _productSpecificationAttribute;
			}
			set {
				if (object.Equals(_productSpecificationAttribute, value))
					return;
				_productSpecificationAttribute = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("productSpecificationAttribute"));
			}
		}

		/// <summary>
		/// The check looks at productAttribute, but the result is built from productAttributeValue.
		/// For example, productAttribute "Size" with productAttributeValue "2.50" gives "+2.50",
		/// while an empty productAttribute gives "" whatever productAttributeValue holds.
		/// </summary>
		public string CustproductAttributeValue {
			get {
				if(!string.IsNullOrEmpty(productAttribute))
				{
					return $"+{productAttributeValue}";
				}
				return "";
			}
		}
		public bool IsProductOffer
		{
			get
			{
				return !string.IsNullOrEmpty(productOffer);
			}
		}
		/// <summary>
		/// Falls back only for null or empty. The field starts as a single space, which is neither,
		/// so a new instance returns " " rather than DUMMY_PIC_URL until the URL is set to null or
		/// empty.
		/// </summary>
		public string CustProductImage {
			get {
				if (string.IsNullOrEmpty(productImageURL))
					return Synelin.Data.Base.Constants.DUMMY_PIC_URL;
				return productImageURL;
			}
		}
		public string brandName {
			get {
				return _brandName;
			}
			set {
				if (string.Equals(_brandName, value, System.StringComparison.Ordinal))
					return;
				_brandName = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("brandName"));
			}
		}

		/// <summary>
		/// There is no getter: assigning a list is the only way in, and all it does is update
		/// brandName. Find returns the first specification whose id is 14. With no match, or with a
		/// null list, brandName keeps its previous value.
		/// </summary>
		public List<Synelin.Data.Product.Specification> specifications {
			set {
				if(value != null)
				{
					var data = value.Find((Synelin.Data.Product.Specification obj) => obj.id == 14);
					if(data != null)
					{
						string brand = "";
						// A comma follows each name, and then the last character is removed: "A"
						// and "B" give "A,B," and then "A,B". An empty attribute list leaves ""
						// and sets brandName to the empty string.
						foreach (Synelin.Data.Product.ProductSpecificationAttribute ps in data.productSpecificationAttribute)
							brand += ps.name + ",";
						if(brand.Length > 0)
						  brand = brand.Remove(brand.Length - 1, 1);
						brandName = brand;
					}
				}
			}
		}

		/// <summary>
		/// The null-conditional invoke means that raising an event with no subscribers does
		/// nothing.
		/// </summary>
		protected void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}

		bool _IsBusy;
		int _cartItemId;
		string _productAttribute;
		int _productId;
		int _quantity;
		string _productPrice;
		bool _productAttributeAvailable;
		string _productAttributePrice;
		string _productAttributeValue;
		double _productTaxPrice;
		double _rating;
		int _ratingCount;
		int _reviewCount;
		List<object> _customerImages;
		List<ItemProductAttribut> _itemProductAttributs;
		string _productDescription;
		string _productOldPrice;
		string _productOffer;
		object _productSpecificationAttribute;
		/// <summary>
		/// These three fields start as spaces rather than null, so bindings show blank text and
		/// checks such as string.IsNullOrEmpty treat them as already set.
		/// </summary>
		string _brandName = " ";
		string _productImageURL = " ";
		string _productName = "  ";
	}
}
