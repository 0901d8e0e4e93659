using Synelin.Data.Base;

namespace Synelin.Data.Product
{
	/// <summary>
	/// Paged product search. page and perPage have no defaults and are 0 unless set. categoryId is
	/// nullable, so it can be sent as null where the other ids would be 0.
	/// </summary>
	public class ProductRequestModel : BaseRequestModel
	{
		/// <summary>
		/// Gets or sets the keywords.
		/// </summary>
		/// <value>
		/// The keywords.
		/// </value>
		public string keywords { get; set; }

		/// <summary>
		/// Gets or sets the selected image tags.
		/// </summary>
		/// <value>
		/// The selected image tags.
		/// </value>
		public string selectedImageTags { get; set; }
		/// <summary>
		/// Gets or sets the merchantid.
		/// </summary>
		/// <value>
		/// The merchantid.
		/// </value>
		public int merchantid { get; set; }

		/// <summary>
		/// Gets or sets the category identifier.
		/// </summary>
		/// <value>
		/// The category identifier.
		/// </value>
		public int? categoryId { get; set; }
		/// <summary>
		/// Gets or sets the cust identifier.
		/// </summary>
		/// <value>
		/// The cust identifier.
		/// </value>
		public int custId { get; set; }

		/// <summary>
		/// Gets or sets the page.
		/// </summary>
		/// <value>
		/// The page.
		/// </value>
		public int page { get; set; }

		/// <summary>
		/// Gets or sets the per page.
		/// </summary>
		/// <value>
		/// The per page.
		/// </value>
		public int perPage { get; set; }
	}

	/// <summary>
	/// Every id here defaults to 0 when left unset.
	/// </summary>
	public class ProductDetailByProdcutIdRequestModel : BaseRequestModel
	{
		#region Public Properties

		public int custId { get; set; }
		public int restnCookId { get; set; }
		public int productId { get; set; }

		#endregion Public Properties
	}
}
