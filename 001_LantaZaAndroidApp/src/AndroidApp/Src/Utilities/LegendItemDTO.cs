namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// One row of a pie chart's legend: the slice's colour and number, its name and its amount text.
	/// </summary>
	public class LegendItemDTO
	{
		public string ColorValue { get; set; }

		public int SliceNumber { get; set; }

		public string FundName { get; set; }

		public string Amount { get; set; }
	}
}
