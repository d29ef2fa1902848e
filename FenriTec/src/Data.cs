using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace FenriTec
{
	/// <summary>
	/// The device's check-in ("Hello") with the site.
	/// </summary>
	public class Data
	{
		private static Timer scheduledHelloTimer;
		
		/// <summary>
		/// Says Hello at once, then every SecondsForScheduledHello seconds, on a pool thread.
		/// </summary>
		public static void CreateScheduledHelloTimer()
		{
			scheduledHelloTimer = new Timer(delegate { Hello(); }, null, TimeSpan.Zero, TimeSpan.FromSeconds(AppCore.Settings.SecondsForScheduledHello));
		}
		
		public static void Hello()
		{
			try
			{
				using (HttpClient client = new HttpClient())
				{
					StringContent content = new StringContent(AppCore.Data.WebRequestHelloPostData());
					content.Headers.ContentType = MediaTypeHeaderValue.Parse(AppCore.Data.WebRequestHelloContentType);
					client.PostAsync(AppCore.Data.WebRequestHelloUrl, content).Wait();
				}
			}
			catch (Exception e)
			{ }
		}
	}
}
