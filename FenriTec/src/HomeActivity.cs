/*
 * Shows one web page tab. OnCreate reads the url, vc and title extras that MainActivity.CreateTab
 * put on the intent, configures the WebView and loads the base url. A Handler loop runs OnTimer
 * every 10 ms and reacts to shared static flags: a reload request for this tab's vc position,
 * Settings.RefreshButtons to recompute the back and share buttons, and MainActivity.activityHome
 * to show the progress bar. The nested WebViewClient sets activityHome when a link starts loading
 * and clears it when the page finishes; mailto and tel links are handed to other apps.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace FenriTec
{
	[Activity (Label = "HomeActivity")]			
	public class HomeActivity : Activity
	{
		private Activity mainController;
		private static Activity staticActivity;
		
		private TextView uiNavBar;
		private WebView uiWebView;
		private TextView uiBtnBack;
		private TextView uiBtnEmail;
		private ProgressBar uiProgressBar;
		
		private string baseUrl;
	    private int vcInt;
		private string viewTitle;
		
		Handler handler;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Window features must be requested before SetContentView below, or Android throws.
			Window.RequestFeature(WindowFeatures.IndeterminateProgress);
			
			// globals
			
			MainActivity.shareController = this;
			// shareController now points at this activity, so the share panel's email, Facebook
			// and Twitter handlers use the most recently created Home tab as their context.
			mainController = this;
			staticActivity = this;
			
			// layout
			
			SetContentView (Resource.Layout.Home);
			
			// params
			
			baseUrl = Intent.GetStringExtra("url");
			// vc arrives as a string and is this tab's position; OnTimer compares it with
			// MainActivity.reloadIndex.
			vcInt = Convert.ToInt16(Intent.GetStringExtra("vc"));
			viewTitle = Intent.GetStringExtra("title");
			
			// navbar
			
			uiNavBar = FindViewById<TextView>(Resource.Id.navBar);
			Settings.SetupNavBar(uiNavBar);
			uiNavBar.Text = Intent.GetStringExtra("title");
			
			// webview
			
			uiWebView = FindViewById<WebView>(Resource.Id.webView);
			
			uiWebView.Settings.JavaScriptEnabled = true;
			uiWebView.Settings.SetSupportZoom(true);
			uiWebView.Settings.BuiltInZoomControls = true;
			uiWebView.Settings.UseWideViewPort = true;
			uiWebView.Settings.LoadWithOverviewMode = true;
			
			uiWebView.SetWebViewClient(new AZoWebViewClient());
			
			// back
			
			uiBtnBack = FindViewById<TextView>(Resource.Id.btnBack);
			uiBtnBack.Click += delegate 
			{ 
				uiWebView.GoBack();
			};
			
			// email
			
			uiBtnEmail = FindViewById<TextView>(Resource.Id.btnEmail);
			uiBtnEmail.Click += delegate 
			{ 
				MainActivity.AnimateViewOverlay(true);
				
				// The share panel reads the page to share from AppCore.Settings, so the current
				// url and title are stored here for Settings.SendEmail, SendTweet and
				// SendFacebook.
				AppCore.Settings.ShareUrl = uiWebView.Url;
				AppCore.Settings.ShareTitle = uiWebView.Title;
			};
			
			// progress bar
			
			uiProgressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
			
			// timer
			
			handler = new Handler();
			// A zero delay starts the polling loop at once; OnTimer reposts itself, and OnDestroy
			// has to remove it.
			handler.PostDelayed(OnTimer, 0);
			
			// reload
			
			Reload();
		}
		
		public void Reload()
		{
			uiWebView.LoadUrl(baseUrl);
		}
		
		public void AdjustButtons(string url)
		{
			if (url == null)
				return;
			
			// At the tab's start page or on a mailto link there is nothing to go back to or share,
			// so both buttons hide; elsewhere back shows and share depends on
			// UrlSuitableForSharing.
			if (url == baseUrl || url.ToLower().StartsWith("mailto"))
			{
				uiBtnBack.Visibility = ViewStates.Invisible;
				uiBtnEmail.Visibility = ViewStates.Invisible;
				
			}
			else
			{
				uiBtnBack.Visibility = ViewStates.Visible;
			
				if (AppCore.Settings.UrlSuitableForSharing(url))
				{
					uiBtnEmail.Visibility = ViewStates.Visible;
				}
				else
				{
					uiBtnEmail.Visibility = ViewStates.Invisible;
				}
			}
		}
		
		private void OnTimer()
		{
			// TabChange sets the flag when the already selected tab is tapped again. Clearing it
			// first means the reload runs once, and only in the tab whose vc matches reloadIndex.
			if (MainActivity.reloadCurrentView && MainActivity.reloadIndex == vcInt)
			{
				MainActivity.reloadCurrentView = false;
				Reload();
			}
						
			if (Settings.RefreshButtons)
			{
				AdjustButtons(uiWebView.Url);
			}
			
			RunOnUiThread(() => 
			{
				uiProgressBar.Visibility = MainActivity.activityHome ? ViewStates.Visible : ViewStates.Invisible;
			});
			
			// Reposting keeps the loop running about every 10 ms until OnDestroy removes the
			// callback.
			handler.PostDelayed(OnTimer, 10);
		}
		
		protected override void OnDestroy()
		{
			handler.RemoveCallbacks(OnTimer);
			
			base.OnDestroy();
		}
		
		private class AZoWebViewClient : WebViewClient
		{
			public override bool ShouldOverrideUrlLoading(WebView view, string url) 
			{
				// mailto and tel links go to whichever app handles ACTION_VIEW for them; a failure
				// to start it is ignored and the view reloads its page. Returning true keeps the
				// WebView from following the link itself.
				if (url.StartsWith("mailto:") || url.StartsWith("tel:"))
				{
					Android.Net.Uri uri = Android.Net.Uri.Parse(url);
					Intent intent = new Intent(Intent.ActionView, uri);
					
					try
					{
						view.Context.StartActivity(intent);
					}
					catch (Exception e)
					{ }
					
					view.Reload();
					
					return true;
				}
				
				// Other links load in this same view; activityHome shows the progress bar until
				// OnPageFinished clears it.
				MainActivity.activityHome = true;
				view.LoadUrl(url);
				
				return true;
			}
			
			public override void OnPageFinished(WebView view, string url) 
			{
				// Setting RefreshButtons lets the tab timers recompute their buttons from their
				// current url.
				Settings.RefreshButtons = true;
				MainActivity.activityHome = false;
			}	
		}
	}
}
