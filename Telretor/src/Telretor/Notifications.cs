/*
 * Exposes notification calls whose public methods have no effect: Connect, Disconnect and Create
 * are empty, and Status always reports notifications as off.
 */
using System.Runtime.InteropServices;

namespace Telretor
{
	namespace Platform
	{
		public class Notifications
		{
			[DllImport("__Internal")]
			private static extern void Notifications_Connect();

			[DllImport("__Internal")]
			private static extern void Notifications_Disconnect();

			[DllImport("__Internal")]
			private static extern bool Notifications_Status();

			[DllImport("__Internal")]
			private static extern void Notifications_Create(string text, long time);

			public static void Connect()
			{

			}

			public static void Disconnect()
			{

			}

			public static bool Status()
			{
				return (false);
			}

			/// <summary>
			/// The text and time arguments are accepted but ignored.
			/// </summary>
			public static void Create(string text, long time)
			{

			}
		}
	}
}
