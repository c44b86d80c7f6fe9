/*
 * Plain serializable record of five public string fields, with no logic or validation.
 */
namespace TORTEZA.SysMessagingItems
{
	[System.Serializable]
	public class DistListEntry
	{
		public System.String Name;
		public System.String flags;
		public System.String Type;
		public System.String EmailID;
		public System.String EntryID;
	}
}
