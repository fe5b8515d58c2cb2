/*
 * Holds one name and value pair as plain settable properties.
 */
namespace LocalBay
{
	public class Filter
	{
		public string Name
		{
			get;
			set;
		}

		public string Value
		{
			get;
			set;
		}
	}
}
