// Stand-in for the Android platform (no Android workload exists here): the app model, intents,
// packages, resources and the main looper, with only the members that the app calls. Android.Device
// is the phone itself: it starts the app and keeps what the app opens outside.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
	/// <summary>
	/// Android creates the activity and runs OnCreate after StartActivity returns, then OnStart and
	/// OnResume. This stub constructs it and runs only OnCreate, with a null bundle, inside the
	/// call.
	/// </summary>
	public static class Device
	{
		public static string AndroidId = "5d4e3f2a1b0c9d8e";

		/// <summary>Package names of the other apps on the phone; each answers any intent.</summary>
		public static readonly List<string> InstalledPackages = new List<string>();

		/// <summary>Intents the app handed to other apps (e-mail, browser, dialer...).</summary>
		public static readonly List<Intent> StartedOutside = new List<Intent>();

		/// <summary>Starts the activity that the app marks MainLauncher = true, as Android does.</summary>
		public static Activity Launch(Assembly app)
		{
			ResourceIdManager.Resource = app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
			Looper.Clear();
			ResourceIdManager.UpdateIdValues();
			Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			return Activity.Start(new Intent(null, launcher));
		}
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		static bool updated;

		/// <summary>The app's generated R, found once when the device launches the app.</summary>
		internal static Type Resource;

		public static void UpdateIdValues()
		{
			if (updated)
				return;
			updated = true;
			Resource.GetMethod("UpdateIdValues").Invoke(null, null);
		}

		public static int Id(string kind, string name) => (int)Resource.GetNestedType(kind).GetField(name).GetValue(null);

		public static string NameOf(string kind, int id) => Resource.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
	}

	public class Activity : Context
	{
		public Intent Intent { get; private set; }
		public Window Window { get; } = new Window();
		public ScreenOrientation RequestedOrientation { get; set; }
		public Context BaseContext => this;

		internal static Activity Start(Intent intent)
		{
			Activity activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			activity.OnCreate(null);
			return activity;
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		/// <summary>Destroys the activity at once.</summary>
		public void Finish() => OnDestroy();

		protected virtual void OnDestroy()
		{
		}

		public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);

		public void SetContentView(int layoutResId) => Window.DecorView = LayoutInflater.Inflate(this, ResourceIdManager.NameOf("Layout", layoutResId));

		public T FindViewById<T>(int id) where T : View => (T)Window.DecorView.Find(v => v.Id == id);

		/// <summary>
		/// Android runs the action at once when it is called on the UI thread. This stub always
		/// queues it, so it runs only during a later Looper.RunFor.
		/// </summary>
		public void RunOnUiThread(Action action) => Looper.Post(action, 0);
	}

	public class TabActivity : Activity
	{
		public TabHost TabHost => (TabHost)Window.DecorView.Find(v => v is TabHost);
		public Activity CurrentActivity => TabHost.CurrentActivity;

		/// <summary>The tabs' activities are destroyed with the activity that holds them.</summary>
		protected override void OnDestroy() => TabHost.FinishActivities();
	}
}

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000 }

	public class ContentResolver
	{
	}

	public class Context
	{
		public PackageManager PackageManager { get; } = new PackageManager();
		public string PackageName => (string)PackageManager.Manifest.Attribute("package");
		public Resources Resources { get; } = new Resources();
		/// <summary>
		/// Android returns the Application object here. This stub returns the context itself.
		/// </summary>
		public Context ApplicationContext => this;
		public ContentResolver ContentResolver { get; } = new ContentResolver();

		/// <summary>An intent for none of the app's activities opens another app on the phone.</summary>
		public void StartActivity(Intent intent)
		{
			if (intent.Component != null)
			{
				Activity.Start(intent);
				return;
			}
			// Android throws ActivityNotFoundException when no app handles an implicit intent.
			// This stub never throws and only records the intent.
			Device.StartedOutside.Add(intent);
			Console.WriteLine("[device] opens another app: " + intent);
		}
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		public string Action { get; }
		public Net.Uri Data { get; }
		public string Type { get; private set; }
		public string Package { get; private set; }
		public ActivityFlags Flags { get; private set; }
		internal Type Component { get; }

		public Intent(Context packageContext, Type type) => Component = type;
		public Intent(string action) => Action = action;
		public Intent(string action, Net.Uri uri) : this(action) => Data = uri;

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			extras[name] = value;
			return this;
		}

		public string GetStringExtra(string name) => extras.TryGetValue(name, out string value) ? value : null;

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}

		public Intent SetPackage(string packageName)
		{
			Package = packageName;
			return this;
		}

		public override string ToString() => "action=" + Action + " data=" + Data + " type=" + Type + " package=" + Package +
			string.Concat(extras.Select(e => "\n  " + e.Key + "=" + e.Value));
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }

	public class PackageInfo
	{
		public string VersionName { get; internal set; }
	}

	public class ActivityInfo
	{
		public string PackageName { get; internal set; }
	}

	public class ResolveInfo
	{
		public ActivityInfo ActivityInfo { get; internal set; }
	}

	public class PackageManager
	{
		internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		internal XElement Manifest => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));

		public PackageInfo GetPackageInfo(string packageName, int flags) =>
			new PackageInfo { VersionName = (string)Manifest.Attribute(AndroidNs + "versionName") };

		public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags) =>
			Device.InstalledPackages.Select(p => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = p } }).ToList();
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		/// <summary>
		/// Density is fixed at 1.5 here, where Android reports the screen's own.
		/// </summary>
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = 1.5f };

		/// <summary>Reads Resources/drawable/NAME.png beside the app; throws when it is missing.</summary>
		public Drawable GetDrawable(int id)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", ResourceIdManager.NameOf("Drawable", id) + ".png");
			// A missing resource throws FileNotFoundException here, where Android throws
			// Resources.NotFoundException. A found one yields an empty Drawable.
			if (!File.Exists(path))
				throw new FileNotFoundException("No drawable " + path);
			return new Drawable();
		}
	}
}

namespace Android.OS
{
	public class Bundle
	{
	}

	/// <summary>
	/// The main looper. Time is the looper's own: RunFor moves it forward and runs the work that
	/// falls due on the way, in due-time order.
	/// </summary>
	public static class Looper
	{
		static readonly List<(long due, long seq, Action work)> queue = new List<(long, long, Action)>();
		static long seq;

		public static long Now { get; private set; }

		internal static void Post(Action work, long delay)
		{
			lock (queue)
				queue.Add((Now + delay, seq++, work));
		}

		internal static void Remove(Action work)
		{
			lock (queue)
				queue.RemoveAll(q => q.work == work);
		}

		internal static void Clear()
		{
			lock (queue)
				queue.Clear();
		}

		public static void RunFor(long ms)
		{
			long end = Now + ms;
			while (true)
			{
				(long due, long seq, Action work) next;
				lock (queue)
				{
					if (queue.Count == 0 || (next = queue.Min()).due > end)
						break;
					queue.Remove(next);
				}
				Now = next.due;
				next.work();
			}
			Now = end;
		}
	}

	public class Handler
	{
		public bool PostDelayed(Action r, long delayMillis)
		{
			Looper.Post(r, delayMillis);
			return true;
		}

		public void RemoveCallbacks(Action r) => Looper.Remove(r);
	}
}

namespace Android.Provider
{
	public class Settings
	{
		public class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>
			/// Only android_id answers, with the fixed Device.AndroidId; every other name gives
			/// null. Android reads the phone's stored setting instead.
			/// </summary>
			public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Device.AndroidId : null;
		}
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string uri;

		Uri(string uri) => this.uri = uri;

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => uri;
	}
}
