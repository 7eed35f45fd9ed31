namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// A service code of the claim form's spinner.
	/// </summary>
	public class ServiceCodeDTO
	{
		public ServiceCodeDTO(int serviceCodeID, string code, string description)
		{
			ServiceCodeID = serviceCodeID;
			Code = code;
			Description = description;
		}

		public int ServiceCodeID { get; }

		public string Code { get; }

		public string Description { get; }
	}
}
