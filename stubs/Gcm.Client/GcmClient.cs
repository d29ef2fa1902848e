// Stand-in for the push service's client library (Gcm.Client): the members the app calls. Register
// makes a registration id and hands it to the app's service, off the main thread, as the push
// service would once it has registered the device.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;

namespace Gcm.Client
{
	public class GcmClient
	{
		/// <summary>The stand-in phone always has the push service.</summary>
		public static void CheckDevice(Context context)
		{
		}

		/// <summary>Throws when the app's manifest lacks the permissions that push needs.</summary>
		public static void CheckManifest(Context context)
		{
			string manifest = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
			foreach (string permission in new[] { "com.google.android.c2dm.permission.RECEIVE", context.PackageName + ".permission.C2D_MESSAGE" })
				if (!manifest.Contains(permission))
					throw new InvalidOperationException("The manifest lacks the permission " + permission);
		}

		/// <summary>The app's service is the one named by its GcmBroadcastReceiverBase subclass.</summary>
		public static void Register(Context context, params string[] senderIds)
		{
			Type receiver = context.GetType().Assembly.GetTypes().First(t => t.BaseType?.IsGenericType == true && t.BaseType.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>));
			GcmServiceBase service = (GcmServiceBase)Activator.CreateInstance(receiver.BaseType.GetGenericArguments()[0]);
			string registrationId = string.Join("-", senderIds) + ":" + Guid.NewGuid().ToString("N");
			Task.Run(() => service.OnRegistered(context, registrationId));
		}
	}

	public class GcmBroadcastReceiverBase<TService> where TService : GcmServiceBase
	{
	}

	public abstract class GcmServiceBase
	{
		protected internal abstract void OnRegistered(Context context, string registrationId);
	}

	public class Resource
	{
		public class String
		{
			public static int library_name;
		}
	}
}
