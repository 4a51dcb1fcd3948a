/*
 * Holds one inventory entry's stack count and whether it is marked as new.
 */
namespace Fenratro.Data
{
	public class InventoryData
	{
		public int Count;
		public bool IsNew;

		public InventoryData()
		{
			Count = 0;
			IsNew = true;
		}

		public InventoryData(int count, bool newItem = true)
		{
			Count = count;
			IsNew = newItem;
		}
	}
}
