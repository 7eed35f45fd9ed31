namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// A service category of the claim form's spinner.
	/// </summary>
	public class ServiceCategoryDTO
	{
		public ServiceCategoryDTO(int serviceCategoryID, string categoryID, string categoryType)
		{
			ServiceCategoryID = serviceCategoryID;
			CategoryID = categoryID;
			CategoryType = categoryType;
		}

		public int ServiceCategoryID { get; }

		public string CategoryID { get; }

		public string CategoryType { get; }
	}
}
