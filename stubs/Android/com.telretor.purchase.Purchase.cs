// Stands in for the Android Java plugin com.telretor.purchase.Purchase (connection to the store's billing service).

namespace com.telretor.purchase
{
	public class Purchase
	{
		public static int connects;

		public static void Connect()
		{
			connects++;
		}
	}
}
