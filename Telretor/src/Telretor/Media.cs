/*
 * Opens store pages, links and other apps through static calls on Android Java classes, filling in
 * ids from the shared settings when an overload takes no arguments. The no-argument social
 * overloads use the TELRETOR publisher entry, and the OpenPublisher variants use the NONE entry.
 * Screenshots go through one shared texture: MakeScreenshot fills it from a render texture, and
 * SaveScreenshot writes it as a PNG to the path that Share.Picture sends on.
 */
using System.IO;
using System.Runtime.InteropServices;

using UnityEngine;

using Telretor.Entities;

namespace Telretor
{
	namespace Platform
	{
		public class Media
		{
			/// <summary>
			/// Created on the first MakeScreenshot call with that texture's size and reused
			/// afterwards.
			/// </summary>
			private static Texture2D screenshotBuffer;

			[DllImport("__Internal")]
			private static extern void Media_OpenStore(string id, string bundle);

			[DllImport("__Internal")]
			private static extern void Media_OpenReview(string id, string bundle);

			[DllImport("__Internal")]
			private static extern void Media_OpenLink(string id);

			[DllImport("__Internal")]
			private static extern void Media_OpenApplication(string id, string bundle);

			[DllImport("__Internal")]
			private static extern void Media_OpenTwitter(string id, string name);

			[DllImport("__Internal")]
			private static extern void Media_OpenFacebook(string id);

			[DllImport("__Internal")]
			private static extern void Media_OpenInstagram(string id);

			[DllImport("__Internal")]
			private static extern void Media_OpenYoutube(string id);

			public static void OpenStore()
			{
				OpenStore(Settings_Parameters.GetApplicationID(Settings.GetInstance()), Settings_Parameters.GetApplicationBundle(Settings.GetInstance()));
			}

			public static void OpenStore(string id, string bundle)
			{
				new AndroidJavaClass("com.telretor.media.Media").CallStatic("OpenStore", id, bundle);
			}

			public static void OpenReview()
			{
				// The flag is stored and saved only the first time; both branches then open the
				// store page.
				if (Storage.GetBool("media.review") == false)
				{
					Storage.SetBool("media.review", true);
					Storage.Save();

					OpenStore();
				}
				else
				{
					OpenStore();
				}
			}

			public static void OpenMail()
			{

			}

			public static void OpenLink(string id)
			{
				new AndroidJavaClass("com.telretor.media.Media").CallStatic("OpenLink", id);
			}

			public static void OpenApplication(string id, string bundle)
			{
				new AndroidJavaClass("com.telretor.media.Media").CallStatic("OpenApplication", id, bundle);
			}

			public static void OpenTwitter(string id, string name)
			{
				// Ignores id and name and calls a static method on a different Java class with the
				// fixed arguments 200 and 1; the other three social overloads below do the same.
				new AndroidJavaClass("com.google.littleDog.ReviewGuide").CallStatic("postShowReviewGuide", 200L, 1);

			}

			public static void OpenFacebook(string id)
			{
				new AndroidJavaClass("com.google.littleDog.ReviewGuide").CallStatic("postShowReviewGuide", 200L, 1);

			}

			public static void OpenInstagram(string id)
			{
				new AndroidJavaClass("com.google.littleDog.ReviewGuide").CallStatic("postShowReviewGuide", 200L, 1);

			}

			public static void OpenYoutube(string id)
			{
				new AndroidJavaClass("com.google.littleDog.ReviewGuide").CallStatic("postShowReviewGuide", 200L, 1);

			}

			public static void OpenTwitter()
			{
				OpenTwitter(Settings_Parameters.GetTwitterID(Settings.GetInstance(), Settings.Publisher.TELRETOR), Settings_Parameters.GetTwitterName(Settings.GetInstance(), Settings.Publisher.TELRETOR));
			}

			public static void OpenFacebook()
			{
				OpenFacebook(Settings_Parameters.GetFacebookID(Settings.GetInstance(), Settings.Publisher.TELRETOR));
			}

			public static void OpenInstagram()
			{
				OpenInstagram(Settings_Parameters.GetInstagramID(Settings.GetInstance(), Settings.Publisher.TELRETOR));
			}

			public static void OpenYoutube()
			{
				OpenYoutube(Settings_Parameters.GetYoutubeID(Settings.GetInstance(), Settings.Publisher.TELRETOR));
			}

			public static void OpenPublisherTwitter()
			{
				OpenTwitter(Settings_Parameters.GetTwitterID(Settings.GetInstance(), Settings.Publisher.NONE), Settings_Parameters.GetTwitterName(Settings.GetInstance(), Settings.Publisher.NONE));
			}

			public static void OpenPublisherFacebook()
			{
				OpenFacebook(Settings_Parameters.GetFacebookID(Settings.GetInstance(), Settings.Publisher.NONE));
			}

			public static void OpenPublisherInstagram()
			{
				OpenInstagram(Settings_Parameters.GetInstagramID(Settings.GetInstance(), Settings.Publisher.NONE));
			}

			public static void OpenPublisherYoutube()
			{
				OpenYoutube(Settings_Parameters.GetYoutubeID(Settings.GetInstance(), Settings.Publisher.NONE));
			}

			public static void ChangeIcon(string id)
			{

			}

			public static void MakeScreenshot(RenderTexture texture, System.Action onPrepare, System.Action onRender, System.Action onFinish, float x, float y)
			{
				// The three callbacks run synchronously in this order, so their work finishes
				// before any pixels are read.
				onPrepare();
				onRender();
				onFinish();

				// ReadPixels copies from the active render texture, so the target must be made
				// active first; the rectangle starts at x, y in that texture and lands at 0, 0 in
				// the buffer.
				RenderTexture.active = texture;

				if (screenshotBuffer == null)
				{
					screenshotBuffer = new Texture2D(texture.width, texture.height);
				}

				screenshotBuffer.ReadPixels(new Rect(x, y, texture.width, texture.height), 0, 0);
				// Apply uploads the read pixels to the texture before it is encoded or used.
				screenshotBuffer.Apply();
			}

			public static void SaveScreenshot()
			{
				// Requires an earlier MakeScreenshot call; with no buffer yet, this call throws on
				// a null reference.
				File.WriteAllBytes(Application.persistentDataPath + "/share.picture.png", screenshotBuffer.EncodeToPNG());
			}
		}
	}
}
