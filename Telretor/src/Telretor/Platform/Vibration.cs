/*
 * Vibration entry points with no effect: Vibrate ignores its style and Support always returns
 * false, so callers see vibration as unavailable.
 */
using System.Runtime.InteropServices;

using UnityEngine;

namespace Telretor
{
	namespace Platform
	{
		public class Vibration
		{
			[DllImport("__Internal")]
			private static extern void Vibration_Vibrate(int style);

			[DllImport("__Internal")]
			private static extern bool Vibration_Support();

			public static void Vibrate(Telretor.Vibration.Style style)
			{

			}

			public static bool Support()
			{
				return (false);
			}

		}
	}
}
