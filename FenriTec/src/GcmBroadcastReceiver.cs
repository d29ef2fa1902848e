using System;

using Android.Content;

using Gcm.Client;

namespace FenriTec
{
	/// <summary>
	/// Receives the push service's intents for the project's sender ids and hands them to GcmService.
	/// </summary>
	public class GcmBroadcastReceiver : GcmBroadcastReceiverBase<GcmService>
	{
		public static string[] SENDER_IDS = new string[] { AppCore.Settings.GoogleCloudPlatformProjectId };
	}
	
	public class GcmService : GcmServiceBase
	{
		/// <summary>
		/// The registration id becomes the device token that every later Hello carries.
		/// </summary>
		protected override void OnRegistered(Context context, string registrationId)
		{
			AppCore.Data.DeviceToken = registrationId;
		}
	}
}
