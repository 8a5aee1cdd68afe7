/*
 * Starts store purchases and restores through an Android Java class and routes the results back.
 * Each On* method first hands a State to the one-shot callback stored by Purchase or Restore,
 * clears it, then raises the matching static event. Only one callback of each kind is held, so a
 * new Purchase replaces one that is still waiting.
 */
using System;
using System.Runtime.InteropServices;

namespace Telretor
{
	namespace Platform
	{
		public class Purchases
		{
			public enum State
			{
				NONE,
				SUCCESS,
				FAIL,
				CANCEL
			}

			/// <summary>
			/// Static, so pending callbacks are shared by every caller.
			/// </summary>
			public static Actions actions;

			public struct Actions
			{
				public System.Action<State> purchase;
				public System.Action<State> restore;
			}

			[DllImport("__Internal")]
			private static extern void Purchases_Purchase(string index);

			[DllImport("__Internal")]
			private static extern void Purchases_Connect();

			[DllImport("__Internal")]
			private static extern bool Purchases_Restore();

			public static void Connect()
			{
				new UnityEngine.AndroidJavaClass("com.telretor.purchase.Purchase").CallStatic("Connect");
			}

			public static void Purchase(string index, System.Action<State> action = null)
			{
				actions.purchase = action;

				// Product ids are the app bundle plus the index; for example, bundle app.game with
				// index coins gives app.game.coins.
				new UnityEngine.AndroidJavaClass("com.telretor.purchases.Purchase").CallStatic("Purchase", string.Format("{0}.{1}", Settings_Parameters.GetApplicationBundle(Settings.GetInstance()), index));
			}

			public static void Restore(System.Action<State> action = null)
			{
				actions.restore = action;

				new UnityEngine.AndroidJavaClass("com.telretor.purchases.Purchase").CallStatic("Restore");
			}

			public static event System.Action PurchaseSucceed;
			public static event System.Action PurchaseFailed;
			public static event System.Action PurchaseCancelled;

			public static event System.Action<string> PurchaseAvailable;
			public static event System.Action<string> RestoreSucceed;
			public static event System.Action RestoreFailed;

			public static void OnPurchaseSucceed()
			{
				if (actions.purchase != null)
				{
					// Cleared right after the call so a later result does not reach the same
					// callback again.
					actions.purchase(State.SUCCESS); actions.purchase = null;
				}

				if (PurchaseSucceed != null)
				{
					PurchaseSucceed();
				}
			}

			public static void OnPurchaseFailed()
			{
				if (actions.purchase != null)
				{
					actions.purchase(State.FAIL); actions.purchase = null;
				}

				if (PurchaseFailed != null)
				{
					PurchaseFailed();
				}
			}

			public static void OnPurchaseCancelled()
			{
				if (actions.purchase != null)
				{
					actions.purchase(State.CANCEL); actions.purchase = null;
				}

				if (PurchaseCancelled != null)
				{
					PurchaseCancelled();
				}
			}

			public static void OnPurchaseAvailable(string index)
			{
				// Availability has no pending callback; only subscribers to the event are told.
				if (PurchaseAvailable != null)
				{
					PurchaseAvailable(index);
				}
			}

			public static void OnRestoreSucceed(string index)
			{
				// A successful restore reports SUCCESS to the callback but passes the index only
				// to the event.
				if (actions.restore != null)
				{
					actions.restore(State.SUCCESS); actions.restore = null;
				}

				if (RestoreSucceed != null)
				{
					RestoreSucceed(index);
				}
			}

			public static void OnRestoreFailed()
			{
				if (actions.restore != null)
				{
					actions.restore(State.FAIL); actions.restore = null;
				}

				if (RestoreFailed != null)
				{
					RestoreFailed();
				}
			}
		}
	}
}
