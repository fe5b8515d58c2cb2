/*
 * Holds a single static list of GlobalIDObject entries, starting empty.
 */
using System.Collections.Generic;

namespace LocalBay
{
	public class GlobalIDs
	{
		public static List<GlobalIDObject> objects = new List<GlobalIDObject>();
	}
}
