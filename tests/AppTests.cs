/*
 * Runs the app end to end on the stub device. Phone.Launch starts MainActivity with its tabs, the
 * Tap, Link and View helpers act on views, and Looper.RunFor moves looper time so queued work
 * runs, such as page loads that finish 50 ms after they start. Intents meant for other apps are
 * read from Device.StartedOutside, the apps counted as installed are set in
 * Device.InstalledPackages, and check-ins come from Phone.Hellos.
 */
using System;
using System.Linq;
using System.Threading;

using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Xunit;

namespace FenriTec.Tests
{
	/// <summary>
	/// The jobs, through MainActivity as the device host starts it.
	/// </summary>
	public class AppTests
	{
		const string ContentUrl = "http://www.ixnoria.com/_apps_/Content.aspx?nlid=37&website=Spectroscopy&type=news&id=5";
		const string ShareUrl = "http://www.spectroscopy.com/redirector.axd?type=news&cid=5";

		/// <summary>
		/// Each tab has its own activity, so the WebView is looked up on whichever one is current
		/// at the time of the call.
		/// </summary>
		static WebView Page(TabActivity main) => main.CurrentActivity.View<WebView>(Resource.Id.webView);

		/// <summary>
		/// Clicks the tab's indicator, then lets 1000 ms pass so the tab's start page, which
		/// finishes 50 ms after its load, is done.
		/// </summary>
		static TabActivity Launch(int tab)
		{
			TabActivity main = Phone.Launch();
			main.TabHost.TabWidget.GetChildAt(tab).PerformClick();
			Looper.RunFor(1000);
			return main;
		}

		/// <summary>Opens the share panel on the content page and taps one of its images.</summary>
		static Intent Share(int image, params string[] installed)
		{
			TabActivity main = Launch(1);
			main.Link(ContentUrl);
			main.CurrentActivity.Tap(Resource.Id.btnEmail);
			// Packages are added after the panel opens and before the image tap, so the app finds
			// them when it picks how to share.
			Device.InstalledPackages.AddRange(installed);
			main.Tap(image);
			// Each share tap closes the panel, hiding the overlay, before the one intent it
			// started is returned.
			Assert.Equal(ViewStates.Invisible, main.View<View>(Resource.Id.viewOverlay).Visibility);
			return Device.StartedOutside.Single();
		}

		[Fact]
		public void LaunchCreatesTheTabsWithTheirStartPages()
		{
			TabActivity main = Phone.Launch();
			TabWidget tabs = main.TabHost.TabWidget;
			// Each indicator holds the icon at child 0 and the label at child 1, so the labels are
			// read from child 1.
			Assert.Equal(new[] { "Pick", "Latest", "About", "Search" }, Enumerable.Range(0, tabs.ChildCount).Select(i => ((TextView)((ViewGroup)tabs.GetChildAt(i)).GetChildAt(1)).Text));
			Assert.Equal(AppCore.Settings.PickPageUrl, Page(main).Url);
			Assert.Equal("/_apps_/Pick.aspx?nlid=37", Page(main).Title);
			Assert.Equal(AppCore.Settings.PickPageTitle, main.CurrentActivity.View<TextView>(Resource.Id.navBar).Text);
			main.TabHost.TabWidget.GetChildAt(2).PerformClick();
			Looper.RunFor(1000);
			Assert.Equal(AppCore.Settings.AboutPageUrl + "&version=1.0+(Android)", Page(main).Url);
		}

		[Fact]
		public void TappingTheCurrentTabAgainReloadsItsStartPage()
		{
			TabActivity main = Launch(1);
			main.Link(ContentUrl);
			Assert.Equal(ContentUrl, Page(main).Url);
			// Tapping the tab that is already current reloads its start page, replacing the
			// content page reached by the link.
			main.TabHost.TabWidget.GetChildAt(1).PerformClick();
			Looper.RunFor(1000);
			Assert.Equal(AppCore.Settings.LatestPageUrl, Page(main).Url);
			// Once the app is finished, its tabs take no reload.
			main.Finish();
			// Finishing destroys each tab's activity along with the TabActivity. A reload request
			// set afterwards is then never consumed, so the static flag is still set after 1000 ms
			// and is reset for later tests.
			MainActivity.reloadCurrentView = true;
			Looper.RunFor(1000);
			Assert.True(MainActivity.reloadCurrentView);
			MainActivity.reloadCurrentView = false;
		}

		[Fact]
		public void LinksLoadInTheTabWithSpinnerBackAndShareButtons()
		{
			TabActivity main = Launch(1);
			Activity tab = main.CurrentActivity;
			WebView webView = Page(main);
			// Calls the client as the WebView does for a followed link. The page finishes 50 ms
			// after its load starts, so at 30 ms the spinner still shows.
			webView.WebViewClient.ShouldOverrideUrlLoading(webView, ContentUrl);
			Looper.RunFor(30);
			Assert.Equal(ViewStates.Visible, tab.View<ProgressBar>(Resource.Id.progressBar).Visibility);
			Looper.RunFor(1000);
			Assert.Equal(ViewStates.Invisible, tab.View<ProgressBar>(Resource.Id.progressBar).Visibility);
			Assert.Equal("/_apps_/Content.aspx?nlid=37&website=Spectroscopy&type=news&id=5", webView.Title);
			Assert.Equal(ViewStates.Visible, tab.View<View>(Resource.Id.btnBack).Visibility);
			Assert.Equal(ViewStates.Visible, tab.View<View>(Resource.Id.btnEmail).Visibility);

			// A page that can't be shared keeps Back but hides Share.
			main.Link("http://www.ixnoria.com/_apps_/Page.aspx?nlid=37");
			Assert.Equal(ViewStates.Visible, tab.View<View>(Resource.Id.btnBack).Visibility);
			Assert.Equal(ViewStates.Invisible, tab.View<View>(Resource.Id.btnEmail).Visibility);

			// A mailto: link opens the mail app and the page stays.
			main.Link("mailto:info@example.com");
			Assert.Equal("mailto:info@example.com", Device.StartedOutside.Single().Data.ToString());
			Assert.Equal(Intent.ActionView, Device.StartedOutside.Single().Action);
			Assert.Equal("http://www.ixnoria.com/_apps_/Page.aspx?nlid=37", webView.Url);

			// Back walks the history Page, Content, Latest, which the mailto link never entered.
			// At the start page, Back and Share are hidden again.
			tab.Tap(Resource.Id.btnBack);
			Assert.Equal(ContentUrl, webView.Url);
			tab.Tap(Resource.Id.btnBack);
			Assert.Equal(AppCore.Settings.LatestPageUrl, webView.Url);
			Assert.Equal(ViewStates.Invisible, tab.View<View>(Resource.Id.btnBack).Visibility);
			Assert.Equal(ViewStates.Invisible, tab.View<View>(Resource.Id.btnEmail).Visibility);
		}

		[Fact]
		public void ShareOpensThePanelWithThePageAndTheOverlayClosesIt()
		{
			TabActivity main = Launch(0);
			main.Link(ContentUrl);
			main.CurrentActivity.Tap(Resource.Id.btnEmail);
			View overlay = main.View<View>(Resource.Id.viewOverlay);
			Assert.Equal(ViewStates.Visible, overlay.Visibility);
			Assert.Equal(ContentUrl, AppCore.Settings.ShareUrl);
			Assert.Equal("/_apps_/Content.aspx?nlid=37&website=Spectroscopy&type=news&id=5", AppCore.Settings.ShareTitle);
			// With the panel open the social set sits at a top margin of 120; closing it moves it
			// to 600.
			Assert.Equal(120, ((RelativeLayout.LayoutParams)main.View<View>(Resource.Id.viewSocialSet).LayoutParameters).TopMargin);
			main.Tap(Resource.Id.viewOverlay);
			Assert.Equal(ViewStates.Invisible, overlay.Visibility);
			Assert.Equal(600, ((RelativeLayout.LayoutParams)main.View<View>(Resource.Id.viewSocialSet).LayoutParameters).TopMargin);
		}

		[Fact]
		public void ShareByEmail()
		{
			Intent email = Share(Resource.Id.imgMail);
			Assert.Equal(Intent.ActionSend, email.Action);
			Assert.Equal("message/rfc822", email.Type);
			Assert.Equal(AppCore.Settings.ShareTitle, email.GetStringExtra(Intent.ExtraSubject));
			// The share url, not the content url, stands on its own line, and the body ends with
			// the Google Play store url.
			Assert.Contains("\n" + ShareUrl + "\n", email.GetStringExtra(Intent.ExtraText));
			Assert.EndsWith(AppCore.Settings.StoreUrlGooglePlay + "\n", email.GetStringExtra(Intent.ExtraText));
		}

		[Fact]
		public void ShareByTwitterInTheBrowserOrTheTwitterApp()
		{
			Intent tweet = Share(Resource.Id.imgTwitter);
			Assert.Equal(Intent.ActionView, tweet.Action);
			// Only the part before "+via+" is compared. With no Twitter app the intent names no
			// package; with it installed among others, the intent targets com.twitter.android.
			Assert.Equal("https://twitter.com/intent/tweet?text=" + Java.Net.URLEncoder.Encode(AppCore.Settings.ShareTitle + " " + ShareUrl), tweet.Data.ToString().Split("+via+")[0]);
			Assert.Null(tweet.Package);
			Assert.Equal("com.twitter.android", Share(Resource.Id.imgTwitter, "com.example.mail", "com.twitter.android").Package);
		}

		[Fact]
		public void ShareByFacebookInTheAppOrTheWebSharer()
		{
			// With the Facebook app installed, the share url goes to it as plain text. Without it,
			// the web sharer gets the share url percent-encoded in its u parameter.
			Intent post = Share(Resource.Id.imgFacebook, "com.facebook.katana");
			Assert.Equal(Intent.ActionSend, post.Action);
			Assert.Equal("text/plain", post.Type);
			Assert.Equal(ShareUrl, post.GetStringExtra(Intent.ExtraText));
			Assert.Equal("com.facebook.katana", post.Package);
			Intent sharer = Share(Resource.Id.imgFacebook);
			Assert.Equal(Intent.ActionView, sharer.Action);
			Assert.Equal("http://www.facebook.com/sharer/sharer.php?u=http%3A%2F%2Fwww.spectroscopy.com%2Fredirector.axd%3Ftype%3Dnews%26cid%3D5", sharer.Data.ToString());
			Assert.Null(sharer.Package);
		}

		[Fact]
		public void APageWithoutItsShareLinkSendsNothing()
		{
			TabActivity main = Launch(0);
			// This content url lacks website, so no share url can be made and none of the three
			// images starts an intent.
			main.Link("http://www.ixnoria.com/_apps_/Content.aspx?nlid=37&type=news&id=5");
			main.CurrentActivity.Tap(Resource.Id.btnEmail);
			foreach (int image in new[] { Resource.Id.imgMail, Resource.Id.imgTwitter, Resource.Id.imgFacebook })
				main.Tap(image);
			Assert.Empty(Device.StartedOutside);
		}

		[Fact]
		public void SearchLoadsTheSearchPageForTheTermAndCategory()
		{
			TabActivity main = Launch(3);
			Activity search = main.CurrentActivity;
			EditText term = search.View<EditText>(Resource.Id.txtSearch);
			WebView webView = Page(main);
			term.Text = "mass spec";
			// Enter in the term field is handled and starts a search. The category defaults to
			// suppliers, and the space in the term is sent as '+'.
			Assert.True(term.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter)));
			Looper.RunFor(30);
			Assert.Equal(ViewStates.Visible, search.View<ProgressBar>(Resource.Id.progressBar).Visibility);
			Looper.RunFor(1000);
			Assert.Equal(ViewStates.Invisible, search.View<ProgressBar>(Resource.Id.progressBar).Visibility);
			Assert.Equal(AppCore.Settings.SearchPageUrl + "&type=suppliers&term=mass+spec", webView.Url);
			// With a term present, a category tap reloads at once; the url is set before any
			// looper time passes.
			search.Tap(Resource.Id.radioNews);
			Assert.Equal(AppCore.Settings.SearchPageUrl + "&type=news&term=mass+spec", webView.Url);

			// Share on a page reached from the results.
			main.Link(ContentUrl);
			search.Tap(Resource.Id.btnEmail);
			Assert.Equal(ViewStates.Visible, main.View<View>(Resource.Id.viewOverlay).Visibility);
			Assert.Equal(ContentUrl, AppCore.Settings.ShareUrl);
			Assert.Equal(webView.Title, AppCore.Settings.ShareTitle);
			main.Tap(Resource.Id.viewOverlay);

			// Cancel clears the term, and an empty term changes nothing.
			search.Tap(Resource.Id.btnCancel);
			Assert.Equal("", term.Text);
			// With the term now empty, choosing a category loads nothing and the content page
			// stays.
			search.Tap(Resource.Id.radioProducts);
			Assert.Equal(ContentUrl, webView.Url);
		}

		[Fact]
		public void HelloChecksInAtStartAndCarriesThePushRegistration()
		{
			Phone.Hellos.Clear();
			Phone.Launch();
			// Waits up to 100 × 50 ms for both the first Hello, sent from the timer's pool thread,
			// and the device token, set from the push registration's task.
			for (int i = 0; i < 100 && (Phone.Hellos.IsEmpty || AppCore.Data.DeviceToken == null); i++)
				Thread.Sleep(50);
			Assert.True(Phone.Hellos.TryPeek(out var hello));
			Assert.Equal(AppCore.Data.WebRequestHelloContentType, hello.ContentType);
			Assert.StartsWith("mobileAppId=4&deviceId=" + Device.AndroidId + "&deviceType=Android&deviceToken=", hello.Body);
			// The stub push client makes the token from the sender ids, a colon and a GUID, so it
			// starts with the project id.
			Assert.StartsWith(AppCore.Settings.GoogleCloudPlatformProjectId + ":", AppCore.Data.DeviceToken);
			// Hello waits for its POST, so once it returns, the last recorded check-in carries the
			// token now held.
			Data.Hello();
			Assert.Equal(AppCore.Data.WebRequestHelloPostData(), Phone.Hellos.Last().Body);
			Assert.Contains("&deviceToken=" + AppCore.Data.DeviceToken + "&appEnvironment=2", Phone.Hellos.Last().Body);
		}
	}
}
