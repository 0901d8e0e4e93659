/*
 * Product detail data with its images, comments and specifications. The ImageUrl and ProductDetail
 * getters turn a missing or placeholder image into the dummy picture URL. ProductDetail reads only
 * its first image, and it reads it through ImageUrl's getter.
 */
using System;
using System.Collections.Generic;
using Synelin.Data.Base;

namespace Synelin.Data.Product
{
	public class ImageUrl
	{
		public string productImageURL { get; set; }
		public string mimeType { get; set; }
		public string fileSeo { get; set; }

		/// <summary>
		/// Yields the dummy picture URL when the stored URL is null, empty or contains the dummy
		/// picture name, so callers never get null from a missing URL; otherwise returns the stored
		/// URL as is.
		/// </summary>
		public string CustproductImageURL {
			get {
				if (string.IsNullOrEmpty (productImageURL)) {
					return Constants.DUMMY_PIC_URL;
				}

				if (productImageURL.Contains (Constants.DUMMY_PIC_NAME)) {
					return Constants.DUMMY_PIC_URL;
				}

				return productImageURL;
			}
		}
	}

	public class ProductDetail
	{
		public int id { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public string fullDescription { get; set; }
		public int quantity { get; set; }
		public string price { get; set; }
		public double rating { get; set; }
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
		public bool trackInventory { get; set; }
		public string CustProductImage {
			get {
				// A null or empty image list falls back to the dummy picture; otherwise only
				// imageUrl[0] is used, through its own placeholder check.
				if (imageUrl == null || imageUrl.Count == 0) {
					return Constants.DUMMY_PIC_URL;
				}

				if (imageUrl [0].CustproductImageURL.Contains (Constants.DUMMY_PIC_NAME)) {
					return Constants.DUMMY_PIC_URL;
				}

				return imageUrl [0].CustproductImageURL;
			}
		}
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

	public class Specification
	{
		public string name { get; set; }
		public object value { get; set; }
		public int id { get; set; }
		/// <summary>
		/// Nested attributes of this specification, each with its own id, name and string value.
		/// </summary>
		public List<ProductSpecificationAttribute> productSpecificationAttribute { get; set; }
	}

	public class ProductSpecificationAttribute
	{
		public int id { get; set; }
		public string name { get; set; }
		public string value { get; set; }
	}
}
