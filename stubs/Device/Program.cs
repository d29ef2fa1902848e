// Stand-in for the phone: starts the app's launcher activity as Android would, then delivers a
// user's touches, read from standard input one a line, until "quit" or the end of the input.
// One second of the main looper's time passes after each command.
using System;
using System.Linq;

using Android;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

TabActivity main = (TabActivity)Device.Launch(typeof(FenriTec.MainActivity).Assembly);
Looper.RunFor(1000);
Console.WriteLine("commands: tab N | tap ID | link URL | type ID TEXT | key ID enter | show | quit");

View Find(string name)
{
	int id = ResourceIdManager.Id("Id", name);
	return main.CurrentActivity.FindViewById<View>(id) ?? main.FindViewById<View>(id);
}

void Show(View view)
{
	string name = ResourceIdManager.NameOf("Id", view.Id);
	if (name != null)
		Console.WriteLine("  " + name + " " + view.GetType().Name + " " + view.Visibility + (view switch
		{
			WebView web => " url=" + web.Url + " title=" + web.Title,
			RadioButton radio => " '" + radio.Text + "'" + (radio.Checked ? " checked" : ""),
			TextView text => " '" + text.Text + "'",
			_ => "",
		}));
	for (int i = 0; view is ViewGroup group && i < group.ChildCount; i++)
		Show(group.GetChildAt(i));
}

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
	string[] words = line.Trim().Split(' ', 3);
	try
	{
		switch (words[0])
		{
			case "tab":
				main.TabHost.TabWidget.GetChildAt(int.Parse(words[1])).PerformClick();
				break;
			case "tap":
				Find(words[1]).PerformClick();
				break;
			case "link":
				WebView webView = (WebView)Find("webView");
				if (!webView.WebViewClient.ShouldOverrideUrlLoading(webView, words[1]))
					webView.LoadUrl(words[1]);
				break;
			case "type":
				((EditText)Find(words[1])).Text = words.ElementAtOrDefault(2) ?? "";
				break;
			case "key":
				Find(words[1]).DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
				Find(words[1]).DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Enter));
				break;
			case "show":
				Console.WriteLine("tab " + main.TabHost.CurrentTab + " (" + main.CurrentActivity.GetType().Name + ")");
				Show(main.Window.DecorView);
				Show(main.CurrentActivity.Window.DecorView);
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}
	catch (Exception e) when (e is NullReferenceException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
	{
		Console.WriteLine("cannot do: " + line);
	}
	// Android's looper runs posted work as real time reaches it. Here work that a command posts
	// runs only in this call, which moves looper time a fixed 1000 ms ahead.
	Looper.RunFor(1000);
}
