/*
 * Runs the search tab: a text box, a cancel button and three result-type radio buttons build a
 * search url, and the results load into a WebView. OnCreate loads no page and does not touch the
 * share controller, so the first page appears only after PerformSearch. A 10 ms Handler loop
 * recomputes the back and share buttons when Settings.RefreshButtons is set, and shows the
 * progress bar while MainActivity.activitySearch is true. The nested WebViewClient sets that flag
 * when a link starts loading and clears it when the page finishes; mailto and tel links are handed
 * to other apps.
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
	[Activity (Label = "SearchActivity")]			
	public class SearchActivity : Activity
	{
		private Activity mainController;
		private static Activity staticActivity;
		
		private TextView uiNavBar;
		private WebView uiWebView;
		private TextView uiBtnBack;
		private TextView uiBtnEmail;
		private EditText uiTxtSearch;
		private Button uiBtnCancel;
		private RadioGroup uiRadioGroup;
		private RadioButton uiRadioSuppliers;
		private RadioButton uiRadioProducts;
		private RadioButton uiRadioNews;
		private ProgressBar uiProgressBar;
		
		private string baseUrl;
	    private int vcInt;
		private string viewTitle;
		
		Handler handler;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Window features must be requested before SetContentView below.
			Window.RequestFeature(WindowFeatures.IndeterminateProgress);
			
			// globals
			
			mainController = this;
			staticActivity = this;
			
			// layout
			
			SetContentView (Resource.Layout.Search);
			
			// params
			
			baseUrl = Intent.GetStringExtra("url");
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
				// url and title are stored here.
				AppCore.Settings.ShareUrl = uiWebView.Url;
				AppCore.Settings.ShareTitle = uiWebView.Title;
			};
			
			// search
			
			uiTxtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
			uiTxtSearch.KeyPress += (object sender, View.KeyEventArgs e) => 
			{
				// Of all key events, only the key-down of Enter starts a search and is consumed,
				// so one press searches once and other keys still reach the box.
				e.Handled = false;

				if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
				{
					PerformSearch();
					e.Handled = true;
				}
			};
			
			// cancel
				
			uiBtnCancel = FindViewById<Button>(Resource.Id.btnCancel);
			uiBtnCancel.Click += delegate 
			{
				// Cancel only clears the box; the page already shown stays.
				uiTxtSearch.ClearFocus();
				uiTxtSearch.Text = string.Empty;
			};
			
			// radios
			
			uiRadioGroup = FindViewById<RadioGroup>(Resource.Id.radioGroup);
			// Each radio click reruns the search with the new type; when the box is empty,
			// PerformSearch returns without loading anything.
			uiRadioGroup.Click += delegate 
			{
				PerformSearch();		
			};
			
			uiRadioSuppliers = FindViewById<RadioButton>(Resource.Id.radioSuppliers);
			uiRadioSuppliers.Click += delegate 
			{
				PerformSearch();		
			};

			uiRadioProducts = FindViewById<RadioButton>(Resource.Id.radioProducts);
			uiRadioProducts.Click += delegate 
			{
				PerformSearch();		
			};

			uiRadioNews = FindViewById<RadioButton>(Resource.Id.radioNews);
			uiRadioNews.Click += delegate 
			{
				PerformSearch();		
			};
			
			// progress bar
			
			uiProgressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
			
			// timer
			
			handler = new Handler();
			handler.PostDelayed(OnTimer, 0);
		}
		
		public void AdjustButtons(string url)
		{
			if (url == null)
				return;
			
			// Besides the start page and mailto links, result pages whose url contains search.asp
			// also hide both buttons.
			if (url == baseUrl || url.ToLower().StartsWith("mailto") || url.ToLower().Contains("search.asp"))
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
			// This timer has no reload check; it only refreshes the buttons and the progress bar.
			if (Settings.RefreshButtons)
			{
				AdjustButtons(uiWebView.Url);
			}
			
			RunOnUiThread(() => 
			{
				uiProgressBar.Visibility = MainActivity.activitySearch ? ViewStates.Visible : ViewStates.Invisible;
			});
			
			// Reposts itself about every 10 ms until OnDestroy removes it.
			handler.PostDelayed(OnTimer, 10);
		}
		
		protected override void OnDestroy()
		{
			handler.RemoveCallbacks(OnTimer);
			
			base.OnDestroy();
		}
		
		private void PerformSearch()
		{
			uiTxtSearch.ClearFocus();
			
			string term = uiTxtSearch.Text;
			
			// An empty term returns before any load and leaves the current page in place.
			if (term == string.Empty)
			{
				return;
			}
			
			// News wins over products, and suppliers is the default when neither is checked.
			string type = uiRadioNews.Checked ? "news" : uiRadioProducts.Checked ? "products" : "suppliers";
			// For the term "uv vis" with products checked, the url ends with
			// &type=products&term=uv+vis.
			string url = AppCore.Settings.SearchPageUrl + "&type=" + type + "&term=" + Java.Net.URLEncoder.Encode(term);
			
			// Loading about:blank first clears the old results while the new search loads.
			uiWebView.LoadUrl("about:blank");
			
			// Shows the progress bar until OnPageFinished clears it.
			MainActivity.activitySearch = true;
			
			uiWebView.LoadUrl(url);
		}
		
		private class AZoWebViewClient : WebViewClient
		{
			public override bool ShouldOverrideUrlLoading(WebView view, string url) 
			{
				// mailto and tel links open in another app; a failure to start it is ignored and
				// the view reloads. Returning true keeps the WebView from following the link
				// itself.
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
				
				// Other links load in this view with the progress bar shown.
				MainActivity.activitySearch = true;
				view.LoadUrl(url);
				
				return true;
			}
			
			public override void OnPageFinished(WebView view, string url) 
			{
				// Lets the tab timers recompute their buttons and hides the search progress bar.
				Settings.RefreshButtons = true;
				MainActivity.activitySearch = false;
			}
		}
	}
}
