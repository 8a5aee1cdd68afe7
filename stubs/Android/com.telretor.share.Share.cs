// Stands in for the Android Java plugin com.telretor.share.Share (shares a picture file with a text).
// It answers on the next frame: success when the file is a PNG, an error otherwise.

using System.IO;

using UnityEngine;

namespace com.telretor.share
{
	public class Share
	{
		private static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public static void Picture(string path, string text)
		{
			bool png = IsPng(path);

			PlayerLoop.Post(() =>
			{
				if (png)
				{
					Telretor.Platform.Share.OnSuccess(Telretor.Platform.Share.State.SUCCESS, Telretor.Platform.Share.Service.NONE);
				}
				else
				{
					Telretor.Platform.Share.OnError();
				}
			});
		}

		private static bool IsPng(string path)
		{
			if (File.Exists(path) == false)
			{
				return false;
			}

			byte[] head = new byte[signature.Length];

			using (FileStream stream = File.OpenRead(path))
			{
				if (stream.Read(head, 0, head.Length) != head.Length)
				{
					return false;
				}
			}

			for (int i = 0; i < head.Length; i++)
			{
				if (head[i] != signature[i])
				{
					return false;
				}
			}

			return true;
		}
	}
}
