// Stands in for the Android Java plugin com.telretor.media.Media (opens store pages, links and other applications).

using System.Collections.Generic;

namespace com.telretor.media
{
	public class Media
	{
		/// <summary>
		/// What was opened, one entry a call: the method name and its arguments.
		/// </summary>
		public static List<string> opened = new List<string>();

		public static void OpenStore(string id, string bundle)
		{
			opened.Add("OpenStore " + id + " " + bundle);
		}

		public static void OpenLink(string id)
		{
			opened.Add("OpenLink " + id);
		}

		public static void OpenApplication(string id, string bundle)
		{
			opened.Add("OpenApplication " + id + " " + bundle);
		}
	}
}
