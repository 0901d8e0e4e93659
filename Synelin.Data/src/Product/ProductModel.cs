/*
 * Response shapes for products: a list of Products with a totalRecords count, and a single
 * ProductDetail.
 */
using System.Collections.Generic;
using Synelin.Data.Base;

namespace Synelin.Data.Product
{
	public class ProductModel : BaseResponseModel
	{
		public List<Products> data { get; set; }

		public int totalRecords { get; set; }
	}

	public class ProductDetailModel : BaseResponseModel
	{
		#region Public Properties

		public ProductDetail data { get; set; }

		#endregion Public Properties
	}
}
