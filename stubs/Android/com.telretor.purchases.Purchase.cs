// Stands in for the Android Java plugin com.telretor.purchases.Purchase (the store's billing).
// Nothing is ever paid: every Purchase and Restore answers failed, on the next frame, as the
// plugin's answers arrive. Only a test may set paid / restored to make it answer otherwise.

using System.Collections.Generic;

using UnityEngine;

using Telretor.Platform;

namespace com.telretor.purchases
{
	public class Purchase : Billing
	{
		public static bool paid;

		/// <summary>
		/// The index Restore answers as restored; null answers a failed restore.
		/// </summary>
		public static string restored;

		public static List<string> products = new List<string>();

		public static void Restore()
		{
			string answer = restored;

			PlayerLoop.Post(() =>
			{
				if (answer != null)
				{
					Purchases.OnRestoreSucceed(answer);
				}
				else
				{
					Purchases.OnRestoreFailed();
				}
			});
		}
	}

	/// <summary>
	/// C# forbids a member named as its class, so Purchase inherits its Purchase method from
	/// here, as a Java class inherits static methods.
	/// </summary>
	public abstract class Billing
	{
		public static void Purchase(string product)
		{
			com.telretor.purchases.Purchase.products.Add(product);

			bool answer = com.telretor.purchases.Purchase.paid;

			PlayerLoop.Post(() =>
			{
				if (answer)
				{
					Purchases.OnPurchaseSucceed();
				}
				else
				{
					Purchases.OnPurchaseFailed();
				}
			});
		}
	}
}
