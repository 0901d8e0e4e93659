/*
 * Product data: ProductModel returns a list of Products with totalRecords, and ProductDetailModel
 * returns ProductDetail entries for the product named by ProductDetailByProdcutIdRequestModel.
 * Each ProductDetail nests its images, attribute groups, comments and specifications. The Cust
 * image properties read Constants on every access, so changes to Constants show up in objects
 * already built.
 */
using System;
using System.Collections.Generic;
using Synelin.Data.Base;
using Synelin.Data.Product;

namespace Synelin.Data.Home
{
    /// <summary>
    /// Selects one product by productId; custId and restnCookId are sent with it.
    /// </summary>
    public class ProductDetailByProdcutIdRequestModel : BaseRequestModel
    {
        public int custId { get; set; }
        public int restnCookId { get; set; }
        public int productId { get; set; }
    }
    public class ProductModel : BaseResponseModel
    {
        public List<Products> data { get; set; }
        public int totalRecords { get; set; }
    }
    public class ProductDetailModel:BaseResponseModel
    {
        public List<ProductDetail> data { get; set; }
    }

    public class ImageUrl
    {
        public string productImageURL { get; set; }
        public string mimeType { get; set; }
        public string fileSeo { get; set; }
        /// <summary>
        /// Returns productImageURL unless it is null, empty or contains DUMMY_PIC_NAME in an
        /// ordinal, case-sensitive match; in those cases it returns DUMMY_PIC_URL.
        /// </summary>
        public string CustproductImageURL { get { if (string.IsNullOrEmpty(productImageURL)) { return Constants.DUMMY_PIC_URL; } if (productImageURL.Contains(Constants.DUMMY_PIC_NAME)) { return Constants.DUMMY_PIC_URL; } else { return productImageURL; } } }
    }

    public class ProductProductAttribute
    {
        public int productAttributeMappingId { get; set; }
        public int productAttributeId { get; set; }
        public int productId { get; set; }
        public string attributeName { get; set; }
        public int attributeTypeId { get; set; }
        public bool isRequired { get; set; }
        public List<ProductAttribute> productAttribute { get; set; }
    }

    public class ProductDetail
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string fullDescription { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// Prices are strings here, so any arithmetic needs parsing first.
        /// </summary>
        public string price { get; set; }
        public int rating { get; set; }
        public int ratingCount { get; set; }
        public int reviewCount { get; set; }
        public List<object> customerImages { get; set; }
        public List<Comment> comments { get; set; }
        public List<object> preferences { get; set; }
        public List<ImageUrl> imageUrl { get; set; }
        public List<ProductProductAttribute> productProductAttributes { get; set; }
        public string dishPrepareTime { get; set; }
        public string cuisine { get; set; }
        public bool isProductAttributesExist { get; set; }
        public List<Specification> specifications { get; set; }
        /// <summary>
        /// Looks only at the first image. A null or empty list gives DUMMY_PIC_URL. Otherwise it
        /// uses the first entry's CustproductImageURL, again mapped to DUMMY_PIC_URL if that
        /// contains DUMMY_PIC_NAME. Later images are ignored.
        /// </summary>
        public string CustProductImage { get { return (imageUrl==null||imageUrl.Count==0)?Constants.DUMMY_PIC_URL:(imageUrl[0].CustproductImageURL.Contains(Constants.DUMMY_PIC_NAME)) ? Constants.DUMMY_PIC_URL : imageUrl[0].CustproductImageURL; } }
        public string merchantProductDescription { get; set; }
        public string oldPrice { get; set; }
        public object productSpecificationAttribute { get; set; }
    }

    public class Comment
    {
        public int id { get; set; }
        public string customerName { get; set; }
        public string comment { get; set; }
        public string customerImage { get; set; }
    }

    /// <summary>
    /// Pairs a name with an untyped value, and may also carry a list of named attribute values.
    /// </summary>
    public class Specification
    {
        public string name { get; set; }
        public object value { get; set; }
        public int id { get; set; }
        public List<ProductSpecificationAttribute> productSpecificationAttribute { get; set; }
    }

    public class ProductSpecificationAttribute
    {
        public int id { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }
}
