/*
 * Pairs a text identifier and site name with a Global value.
 */
namespace LocalBay
{
	public class GlobalIDObject
	{
		public string GlobalID
		{
			get;
			set;
		}

		public string SiteName
		{
			get;
			set;
		}

		public LocalBay.Global SiteID
		{
			get;
			set;
		}
	}
}
