/*
 * Reads connectivity from an Android Java object whose integer result is cast to Type, so 0 means
 * NONE, 1 WIFI and 2 CARRIER.
 */
using System.Runtime.InteropServices;

using UnityEngine;

namespace Telretor
{
	namespace Platform
	{
		public class Internet
		{
			public enum Type
			{
				NONE,
				WIFI,
				CARRIER
			}

			[DllImport("__Internal")]
			private static extern int Internet_Status();

			public static Type Status()
			{
				return (Type) new AndroidJavaObject("com.telretor.internet.Internet").Call<int>("Status");
			}
		}
	}
}
