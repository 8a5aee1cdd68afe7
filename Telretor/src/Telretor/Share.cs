/*
 * Shares the PNG that Media.SaveScreenshot writes by passing its path and a text to an Android
 * Java class; the result comes back through OnSuccess or OnError, which run and clear the stored
 * picture callback.
 */
using System.Runtime.InteropServices;

using UnityEngine;

namespace Telretor
{
	namespace Platform
	{
		public class Share
		{
			public enum Service
			{
				NONE,
			}

			public enum State
			{
				NONE,
				SUCCESS,
				SUCCESS_WITH_ANIMATION
			}

			[DllImport("__Internal")]
			private static extern void Share_Picture(string text);

			public static Actions actions;

			public struct Actions
			{
				public System.Action<State, Service> picture;
				public System.Action<State, Service> animation;
			}

			public static void Picture(string text, System.Action<State, Service> action = null)
			{
				actions.picture = action;

				new AndroidJavaClass("com.telretor.share.Share").CallStatic("Picture", Application.persistentDataPath + "/share.picture.png", text);
			}

			public static void OnSuccess(State state, Service service)
			{
				if (actions.picture != null)
				{
					// Reports SUCCESS whatever state value is passed in.
					actions.picture(State.SUCCESS, service); actions.picture = null;
				}
			}

			public static void OnError()
			{
				if (actions.picture != null)
				{
					// Errors report NONE for both state and service.
					actions.picture(State.NONE, Service.NONE); actions.picture = null;
				}
			}
		}
	}
}
