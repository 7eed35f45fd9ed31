using System.Collections.Generic;

namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// A coverage as the election's review step shows it: its tiers, covered dependents and total cost.
	/// </summary>
	public class ReviewCoverageElectionDTO
	{
		public long PBCoverageHeaderID { get; set; }

		public string BenefitName { get; set; }

		public List<string> TierNames { get; set; }

		public List<string> QBs { get; set; }

		public decimal TotalCost { get; set; }
	}
}
