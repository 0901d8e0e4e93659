/*
 * Carries one product record: identity, quantity, wish list link, description, price text and old
 * price, ratings, images, flags, category and a total record count, plus an option tree of
 * ProductProductAttribute and ProductAttribute. Most members only store what they are given.
 * CustProductImage picks a display image and falls back to Constants.DUMMY_PIC_URL. IsProductOffer
 * reflects whether productOffer has text. The write-only specifications setter derives brandName
 * from the specification whose id is 14 and does not keep the list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Synelin.Data.Base;

namespace Synelin.Data.Product
{
    public class Products : INotifyPropertyChanged
    {
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; }
        }
        private bool _IsBusy;

        public int itemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }
        private int _itemId;

        public string itemName
        {
            get { return _itemName; }
            set { _itemName = value; }
        }
        /// <summary>
        /// itemName and brandName start as a single space rather than null, so they can be read
        /// before being set; a null assigned later still replaces that space.
        /// </summary>
        private string _itemName = " ";

        public int productId
        {
            get { return _productId; }
            set { _productId = value; }
        }
        private int _productId;

        public int quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }
        private int _quantity;

        public bool isWishList
        {
            get { return _isWishList; }
            set { _isWishList = value; }
        }
        private bool _isWishList;

        public int wishListId
        {
            get { return _wishListId; }
            set { _wishListId = value; }
        }
        private int _wishListId;

        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _description;

        public bool available
        {
            get { return _available; }
            set { _available = value; }
        }
        private bool _available;

        public string cuisine
        {
            get { return _cuisine; }
            set { _cuisine = value; }
        }
        private string _cuisine;

        public int parentCategoryId
        {
            get { return _parentCategoryId; }
            set { _parentCategoryId = value; }
        }
        private int _parentCategoryId;

        public List<object> preferences
        {
            get { return _preferences; }
            set { _preferences = value; }
        }
        private List<object> _preferences;

        /// <summary>
        /// This list may be null or empty. CustProductImage handles both cases, but any other
        /// reader must check.
        /// </summary>
        public List<ImageUrl> imageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
            }
        }
        private List<ImageUrl> _imageUrl;

        /// <summary>
        /// Price is text while oldPrice is a double, so comparing the two needs parsing.
        /// </summary>
        public string price
        {
            get { return _price; }
            set { _price = value; }
        }
        private string _price;

        public double rating
        {
            get { return _rating; }
            set { _rating = value; }
        }
        private double _rating;

        public int ratingCount
        {
            get { return _ratingCount; }
            set { _ratingCount = value; }
        }
        private int _ratingCount;

        public int reviewCount
        {
            get { return _reviewCount; }
            set { _reviewCount = value; }
        }
        private int _reviewCount;

        public List<object> customerImages
        {
            get { return _customerImages; }
            set { _customerImages = value; }
        }
        private List<object> _customerImages;

        /// <summary>
        /// Stored apart from isAvailableAfterhrs; neither value is derived from the other.
        /// </summary>
        public object availableAfterhrs
        {
            get { return _availableAfterhrs; }
            set { _availableAfterhrs = value; }
        }
        private object _availableAfterhrs;

        public bool isAvailableAfterhrs
        {
            get { return _isAvailableAfterhrs; }
            set { _isAvailableAfterhrs = value; }
        }
        private bool _isAvailableAfterhrs;

        public List<ProductProductAttribute> productProductAttributes
        {
            get { return _productProductAttributes; }
            set { _productProductAttributes = value; }
        }
        private List<ProductProductAttribute> _productProductAttributes;

        /// <summary>
        /// Set independently of productProductAttributes; assigning one does not update the other.
        /// </summary>
        public bool isProductAttributesExist
        {
            get { return _isProductAttributesExist; }
            set { _isProductAttributesExist = value; }
        }
        private bool _isProductAttributesExist;

        public double oldPrice
        {
            get { return _oldPrice; }
            set { _oldPrice = value; }
        }
        private double _oldPrice;

        public string brandName
        {
            get { return _brandName; }
            set { _brandName = value; }
        }
        private string _brandName = " ";

        public string productOffer
        {
            get { return _productOffer; }
            set
            {
                _productOffer = value;
            }
        }
        private string _productOffer;

        /// <summary>
        /// True for any non-empty text, including whitespace: " " counts as an offer, while null or
        /// "" does not.
        /// </summary>
        public bool IsProductOffer
        {
            get { return !string.IsNullOrEmpty(productOffer); }
        }

        /// <summary>
        /// Returns the first image's CustproductImageURL unless there is no image or that URL
        /// contains DUMMY_PIC_NAME. In either of those cases it returns the shared DUMMY_PIC_URL,
        /// so every placeholder uses one URL. Only the first entry is examined, so later images are
        /// ignored even when the first is the placeholder.
        /// </summary>
        public string CustProductImage
        {
            get
            {
                if (imageUrl == null || imageUrl.Count == 0)
                    return Constants.DUMMY_PIC_URL;
                else
                {
                    // The first entry and its CustproductImageURL must be non-null here, because
                    // Contains is called directly on that URL.
                    if (imageUrl[0].CustproductImageURL.Contains(Constants.DUMMY_PIC_NAME))
                        return Constants.DUMMY_PIC_URL;
                    else
                        return imageUrl[0].CustproductImageURL;
                }
            }
        }

        public int productTypeId
        {
            get { return _productTypeId; }
            set { _productTypeId = value; }
        }
        private int _productTypeId;

        public object fullDesc
        {
            get { return _fullDesc; }
            set { _fullDesc = value; }
        }
        private object _fullDesc;

        /// <summary>
        /// Both disable flags are stored as given; they are not derived from available, callPrice
        /// or isWishList.
        /// </summary>
        public bool disableBuyButton
        {
            get { return _disableBuyButton; }
            set { _disableBuyButton = value; }
        }
        private bool _disableBuyButton;

        public bool disableWishButton
        {
            get { return _disableWishButton; }
            set { _disableWishButton = value; }
        }
        private bool _disableWishButton;

        public object costProduct
        {
            get { return _costProduct; }
            set { _costProduct = value; }
        }
        private object _costProduct;

        /// <summary>
        /// Reads as DateTime.MinValue if never set, and keeps whatever Kind the assigned value has.
        /// </summary>
        public System.DateTime utcCreated
        {
            get { return _utcCreated; }
            set { _utcCreated = value; }
        }
        private System.DateTime _utcCreated;

        public bool isDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }
        private bool _isDeleted;

        public bool isPublished
        {
            get { return _isPublished; }
            set { _isPublished = value; }
        }
        private bool _isPublished;

        public bool callPrice
        {
            get { return _callPrice; }
            set { _callPrice = value; }
        }
        private bool _callPrice;

        public object chefBaseUrl
        {
            get { return _chefBaseUrl; }
            set { _chefBaseUrl = value; }
        }
        private object _chefBaseUrl;

        public object pictureSize
        {
            get { return _pictureSize; }
            set { _pictureSize = value; }
        }
        private object _pictureSize;

        public string productPics
        {
            get { return _productPics; }
            set { _productPics = value; }
        }
        private string _productPics;

        /// <summary>
        /// Write-only: the list is not stored and serves only to derive brandName. A null list, or
        /// one with no entry whose id is 14, leaves brandName as it was, which at first is a single
        /// space.
        /// </summary>
        public List<Specification> specifications
        {
            set
            {
                if (value != null)
                {
                    // Find returns the first entry with id 14, or null if there is none; any later
                    // entry with the same id is ignored.
                    Specification specification = value.Find(delegate (Specification obj) {
                        return obj.id == 14;
                    });

                    // An entry with no attribute list leaves brandName unchanged as well.
                    if (specification != null && specification.productSpecificationAttribute != null)
                    {
                        string brand = "";
                        foreach (ProductSpecificationAttribute specificationAttribute in specification.productSpecificationAttribute)
                        {
                            // Each name gets a trailing comma. A null name adds only the comma,
                            // because string concatenation treats null as empty.
                            brand += specificationAttribute.name + ",";
                        }
                        // Drops the trailing comma: names "A" and "B" build "A,B," and end as
                        // "A,B". With no names, brand stays empty and brandName becomes empty.
                        if (brand.Length > 0)
                            brand = brand.Remove(brand.Length - 1, 1);
                        // Assigns through the property, replacing any earlier value, including the
                        // default space. If brandName is assigned after specifications, that later
                        // value wins, so the order of the two assignments decides the result.
                        brandName = brand;
                    }
                }
            }
        }

        /// <summary>
        /// categoryId, categoryName and parentCategoryId are separate fields; nothing in this class
        /// keeps them consistent with one another.
        /// </summary>
        public int categoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }
        private int _categoryId;

        public string categoryName
        {
            get { return _categoryName; }
            set { _categoryName = value; }
        }
        private string _categoryName;

        public int totalRecords
        {
            get { return _totalRecords; }
            set { _totalRecords = value; }
        }
        private int _totalRecords;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
