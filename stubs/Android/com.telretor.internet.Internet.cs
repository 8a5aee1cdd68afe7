// Stands in for the Android Java plugin com.telretor.internet.Internet (the device's connection status).

namespace com.telretor.internet
{
	public class Internet
	{
		/// <summary>
		/// What Status answers: 0 none, 1 WIFI, 2 carrier. Tests may set another value.
		/// </summary>
		public static int status = 1;

		public int Status()
		{
			return status;
		}
	}
}
