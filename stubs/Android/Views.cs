// Stand-in for the Android platform (no Android workload exists here): views, widgets, layout
// inflation from the app's Resources/layout files, the tab host and a WebView that fetches its
// pages over HTTP, with only the members that the app calls. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;

namespace Android.Views
{
	public enum WindowFeatures { NoTitle = 1, IndeterminateProgress = 5 }
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum KeyEventActions { Down = 0, Up = 1 }
	public enum Keycode { Enter = 66 }

	public class Window
	{
		public View DecorView { get; internal set; }

		/// <summary>
		/// This always returns true. Android throws if a feature is requested after content has
		/// been added to the window.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId) => true;
	}

	public class KeyEvent
	{
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }

		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}
	}

	public class View
	{
		/// <summary>
		/// This holds the layout's dp number as written. Android's Height is in pixels after
		/// density scaling and is 0 until the view is laid out.
		/// </summary>
		internal int? height;

		public int Id { get; set; }
		public Context Context { get; internal set; }
		public ViewGroup Parent { get; internal set; }
		public ViewStates Visibility { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams();

		/// <summary>The layout's height; match_parent takes the parent's, the screen's is 800.</summary>
		public int Height => height ?? Parent?.Height ?? 800;

		public event EventHandler Click;
		public event EventHandler<KeyEventArgs> KeyPress;

		public virtual bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public bool DispatchKeyEvent(KeyEvent e)
		{
			KeyEventArgs args = new KeyEventArgs(false, e.KeyCode, e);
			KeyPress?.Invoke(this, args);
			return args.Handled;
		}

		/// <summary>Nothing is drawn, so colours, animations and focus change nothing.</summary>
		public void SetBackgroundColor(Color color)
		{
		}

		public void StartAnimation(Animation animation)
		{
		}

		public void ClearAnimation()
		{
		}

		public void ClearFocus()
		{
		}

		internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

		public class KeyEventArgs : EventArgs
		{
			public bool Handled { get; set; }
			public Keycode KeyCode { get; }
			public KeyEvent Event { get; }

			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
			{
				Handled = handled;
				KeyCode = keyCode;
				Event = e;
			}
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		public int ChildCount => children.Count;

		public View GetChildAt(int index) => children[index];

		public void AddView(View child)
		{
			child.Parent = this;
			children.Add(child);
		}

		internal override View Find(Func<View, bool> match) => base.Find(match) ?? children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

		public class LayoutParams
		{
		}

		public class MarginLayoutParams : LayoutParams
		{
			public int TopMargin { get; set; }
		}
	}

	/// <summary>Builds a view tree from the app's Resources/layout/NAME.axml.</summary>
	static class LayoutInflater
	{
		internal static View Inflate(Context context, string layout) =>
			Inflate(context, XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", layout + ".axml")));

		static View Inflate(Context context, XElement element)
		{
			string Attr(string name) => (string)element.Attribute(PackageManager.AndroidNs + name);
			Type type = typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName && typeof(View).IsAssignableFrom(t));
			View view = (View)Activator.CreateInstance(type);
			view.Context = context;
			// Only the "@+id/" form of id is read, where Android also accepts "@id/"; other ids
			// stay at 0. Heights are kept as raw dp numbers, not scaled to pixels.
			if (Attr("id")?.StartsWith("@+id/") == true)
				view.Id = ResourceIdManager.Id("Id", Attr("id").Substring(5));
			if (Attr("layout_height")?.EndsWith("dp") == true)
				view.height = int.Parse(Attr("layout_height").TrimEnd('d', 'p'));
			if (Attr("visibility") != null)
				view.Visibility = Enum.Parse<ViewStates>(Attr("visibility"), true);
			if (view is TextView text)
				text.Text = Attr("text");
			if (view is RadioButton radio)
				radio.Checked = Attr("checked") == "true";
			if (view is ImageView image && Attr("src") != null)
				image.Drawable = context.Resources.GetDrawable(ResourceIdManager.Id("Drawable", Attr("src").Substring(10)));
			foreach (XElement child in element.Elements())
				((ViewGroup)view).AddView(Inflate(context, child));
			return view;
		}
	}
}

namespace Android.Views.Animations
{
	public class Animation
	{
		public long Duration { get; set; }
	}

	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
		{
		}
	}
}

namespace Android.Widget
{
	public enum LayoutRules { AlignParentTop = 10, CenterInParent = 13 }

	public class FrameLayout : ViewGroup
	{
	}

	public class LinearLayout : ViewGroup
	{
	}

	public class RelativeLayout : ViewGroup
	{
		public new class LayoutParams : MarginLayoutParams
		{
			/// <summary>
			/// The source's sizes are ignored here and AddRule does nothing, unlike Android, which
			/// copies the source's width and height.
			/// </summary>
			public LayoutParams(ViewGroup.LayoutParams source)
			{
			}

			public void AddRule(LayoutRules verb)
			{
			}
		}
	}

	public class TextView : View
	{
		public string Text { get; set; }

		public void SetTextSize(ComplexUnitType unit, float size)
		{
		}
	}

	public class EditText : TextView
	{
	}

	public class Button : TextView
	{
	}

	public class RadioButton : Button
	{
		public bool Checked { get; set; }

		/// <summary>Checks this button and unchecks the others of its group before the Click handlers.</summary>
		public override bool PerformClick()
		{
			for (int i = 0; Parent is RadioGroup && i < Parent.ChildCount; i++)
				if (Parent.GetChildAt(i) is RadioButton other)
					other.Checked = other == this;
			return base.PerformClick();
		}
	}

	public class RadioGroup : LinearLayout
	{
	}

	public class ImageView : View
	{
		public Drawable Drawable { get; internal set; }
	}

	public class ProgressBar : View
	{
	}

	public class TabWidget : LinearLayout
	{
	}

	/// <summary>Each tab's indicator is an icon (child 0) and its label (child 1); a tab's activity starts the first time it is shown.</summary>
	public class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();

		public int CurrentTab { get; private set; }
		public TabWidget TabWidget => (TabWidget)Find(v => v is TabWidget);
		internal Activity CurrentActivity => tabs[CurrentTab].activity;

		public TabSpec NewTabSpec(string tag) => new TabSpec { Tag = tag };

		public void AddTab(TabSpec tabSpec)
		{
			// Nothing here handles a tap on the indicator. In Android the TabWidget switches to
			// the tapped tab itself; here a tab changes only through Click handlers the app
			// attaches.
			RelativeLayout indicator = new RelativeLayout();
			indicator.AddView(new ImageView { Drawable = tabSpec.icon });
			indicator.AddView(new TextView { Text = tabSpec.label });
			TabWidget.AddView(indicator);
			tabs.Add(tabSpec);
			if (tabs.Count == 1)
				SetCurrentTab(0);
		}

		internal void FinishActivities() => tabs.ForEach(t => t.activity?.Finish());

		/// <summary>
		/// An unknown tag gives index -1, and the list access then throws, while Android ignores an
		/// out-of-range index.
		/// </summary>
		public void SetCurrentTabByTag(string tag) => SetCurrentTab(tabs.FindIndex(t => t.Tag == tag));

		public void SetCurrentTab(int index)
		{
			CurrentTab = index;
			tabs[index].activity ??= Activity.Start(tabs[index].intent);
		}

		public class TabSpec
		{
			internal string label;
			internal Drawable icon;
			internal Intent intent;
			internal Activity activity;

			public string Tag { get; internal set; }

			public TabSpec SetIndicator(string label, Drawable icon)
			{
				this.label = label;
				this.icon = icon;
				return this;
			}

			public TabSpec SetContent(Intent intent)
			{
				this.intent = intent;
				return this;
			}
		}
	}
}

namespace Android.Webkit
{
	public class WebSettings
	{
		public bool JavaScriptEnabled { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool LoadWithOverviewMode { get; set; }

		public void SetSupportZoom(bool support)
		{
		}
	}

	public class WebViewClient
	{
		/// <summary>
		/// The stub WebView never calls this, whereas Android calls it when the page follows a
		/// link. Here a caller must consult it before LoadUrl.
		/// </summary>
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	/// <summary>
	/// Loads a page over HTTP; its Title is the page's &lt;title&gt;, else the url. The page finishes
	/// 50 ms of looper time after the load starts, then the client's OnPageFinished runs.
	/// </summary>
	public class WebView : View
	{
		static readonly HttpClient http = new HttpClient();

		readonly List<string> history = new List<string>();
		int index = -1;

		public WebSettings Settings { get; } = new WebSettings();
		public WebViewClient WebViewClient { get; private set; } = new WebViewClient();
		public string Url { get; private set; }
		public string Title { get; private set; }

		public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

		public void LoadUrl(string url)
		{
			history.RemoveRange(index + 1, history.Count - index - 1);
			history.Add(url);
			index++;
			Load(url);
		}

		public void GoBack()
		{
			if (index > 0)
				Load(history[--index]);
		}

		public void Reload() => Load(Url);

		void Load(string url)
		{
			Url = url;
			var page = url.StartsWith("http") ? http.GetStringAsync(url) : null;
			Looper.Post(() =>
			{
				string title = null;
				try
				{
					title = WebUtility.HtmlDecode(Regex.Match(page?.Result ?? "", "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value.Trim());
				}
				catch (AggregateException)
				{
				}
				if (Url != url)
					return;
				Title = string.IsNullOrEmpty(title) ? url : title;
				WebViewClient.OnPageFinished(this, url);
			}, 50);
		}
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		public int R, G, B;

		public static Color Rgb(int red, int green, int blue) => new Color { R = red, G = green, B = blue };
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable
	{
	}
}

namespace Android.Util
{
	public enum ComplexUnitType { Px = 0, Dip = 1 }

	public class DisplayMetrics
	{
		public float Density { get; set; }
	}
}

namespace Java.Net
{
	public class URLEncoder
	{
		/// <summary>application/x-www-form-urlencoded: letters, digits and ".-*_" stay, a space is '+', the rest %XX of UTF-8.</summary>
		public static string Encode(string s)
		{
			StringBuilder encoded = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
				encoded.Append(char.IsAsciiLetterOrDigit((char)b) || ".-*_".Contains((char)b) ? ((char)b).ToString() : b == ' ' ? "+" : "%" + b.ToString("X2"));
			return encoded.ToString();
		}
	}
}
