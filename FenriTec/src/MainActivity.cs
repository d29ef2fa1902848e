/*
 * Builds the tab host with three HomeActivity tabs and one SearchActivity tab, passing each its
 * url, title and vc position as intent extras, and drives the slide-up share panel. Tab clicks go
 * through TabChange, which flags a reload when the selected tab is tapped again; the child
 * activities poll that flag and the loading flags kept in the static fields. SetupLayout places
 * the panel once and records its hidden top in max. Showing slides the panel up to a top margin of
 * 120; hiding bounces it up to 40 and then slides it down to max. OnCreate also fills
 * AppCore.Data, registers with GCM and starts the scheduled hello timer.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace FenriTec
{
	/// <summary>
	/// Hosts the three web tabs and the search tab, and owns the slide-up share panel; its static
	/// fields are shared state read by every tab activity, so only one instance is expected at a time.
	/// </summary>
	[Activity (Label = "Spectroscopy", MainLauncher = true)]
	public class MainActivity : TabActivity
	{
		/// <summary>
		/// Activity used as the context for share intents and density conversions; each
		/// HomeActivity sets it to itself on creation.
		/// </summary>
		public static Android.App.Activity shareController;
		
		/// <summary>
		/// reloadIndex holds the last selected tab position; reloadCurrentView asks the
		/// HomeActivity with that vc to reload its start page.
		/// </summary>
		public static bool reloadCurrentView = false;
		public static int reloadIndex = 0;
		
		/// <summary>
		/// True while a page loads in a Home or Search tab; their timers show the progress bar from
		/// these.
		/// </summary>
		public static bool activityHome = false;
		public static bool activitySearch = false;
		
		/// <summary>
		/// These flags mark which panel animation is running; while any is set, a tap on the
		/// overlay is ignored.
		/// </summary>
		public static bool animateUp = false;
		public static bool animateUpThenDown = false;
		public static bool animateDown = false;
		public static int animateUpThenDownWait = 10;
		/// <summary>
		/// Top margin in pixels that HardSetSocialTop pins the panel to once an animation ends.
		/// </summary>
		public static int currentTop = 0;
		
		public static RelativeLayout uiViewOverlay;
		public static RelativeLayout uiViewSocialSet;
		public static ImageView uiImgMail;
		public static ImageView uiImgFacebook;
		public static ImageView uiImgTwitter;
		
		public static Handler handler;
		/// <summary>
		/// max is the panel's hidden top margin measured by SetupLayout; it stays 0 until then.
		/// </summary>
		public static float min = 0;
		public static float max = 0;
			
		protected override void OnCreate (Bundle bundle)
		{
			// The no-title feature has to be requested before the window content is set up.
			base.RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate (bundle);

			RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
			SetContentView (Resource.Layout.Main);
			
			// The order of these calls sets each tab's position. The click handlers below look
			// tabs up by vc value, and HomeActivity compares vc with CurrentTab, so the vc values
			// must match this order.
			CreateTab (
				typeof(HomeActivity),
				"pick_activity",
			    AppCore.Settings.PickPageTabTitle,
				Resource.Drawable.TabPick,
				AppCore.Settings.vcPick,
				AppCore.Settings.PickPageUrl,
				AppCore.Settings.PickPageTitle
			  );
		
			CreateTab (
				typeof(HomeActivity), 
				"latest_activity", 
			    AppCore.Settings.LatestPageTabTitle, 
				Resource.Drawable.TabLatest,
				AppCore.Settings.vcLatest,
				AppCore.Settings.LatestPageUrl,
				AppCore.Settings.LatestPageTitle
			  );
			
			// VersionName is URL-encoded because it carries a space, e.g. "1.2 (Android)" becomes
			// "1.2+(Android)".
			string version = System.Net.WebUtility.UrlEncode(PackageManager.GetPackageInfo(PackageName, 0).VersionName + " (Android)");
			// The about tab's url carries the encoded app version as an extra query parameter.
			string aboutUrl = AppCore.Settings.AboutPageUrl + "&version=" + version;
		
			CreateTab (
				typeof(HomeActivity),
				"about_activity",
			    AppCore.Settings.AboutPageTabTitle,
				Resource.Drawable.TabAbout,
				AppCore.Settings.vcAbout,
				aboutUrl,
				AppCore.Settings.AboutPageTitle
			  );
		
			CreateTab (
				typeof(SearchActivity),
				"search_activity",
			    AppCore.Settings.SearchPageTabTitle,
				Resource.Drawable.TabSearch,
				AppCore.Settings.vcSearch,
				AppCore.Settings.SearchPageUrl,
				AppCore.Settings.SearchPageTitle
			  );

			// A Click handler on an indicator replaces its default selection, so each handler
			// selects its tab itself before calling TabChange, which needs the new CurrentTab.
			TabHost.TabWidget.GetChildAt(AppCore.Settings.vcPick).Click += delegate
			{
				TabHost.SetCurrentTabByTag("pick_activity");
				TabChange();
			};

			TabHost.TabWidget.GetChildAt(AppCore.Settings.vcLatest).Click += delegate
			{
				TabHost.SetCurrentTabByTag("latest_activity");
				TabChange();
			};

			TabHost.TabWidget.GetChildAt(AppCore.Settings.vcAbout).Click += delegate
			{
				TabHost.SetCurrentTabByTag("about_activity");
				TabChange();
			};

			TabHost.TabWidget.GetChildAt(AppCore.Settings.vcSearch).Click += delegate
			{
				TabHost.SetCurrentTabByTag("search_activity");
				TabChange();
			};

			// Each indicator is cast to a RelativeLayout whose second child is the label, and the
			// cast throws for any other layout. Labels are shrunk to 9 dip.
			for (int i = 0; i < TabHost.TabWidget.ChildCount; i++)
			{
				RelativeLayout relativeLayout = (RelativeLayout)TabHost.TabWidget.GetChildAt(i);
				TextView textView = (TextView)relativeLayout.GetChildAt(1);
				textView.SetTextSize(ComplexUnitType.Dip, 9f);
			}

			// social frame stuff
			
			uiViewOverlay = FindViewById<RelativeLayout>(Resource.Id.viewOverlay);
			uiViewOverlay.Click += delegate
			{
				// Taps during an animation are ignored; FinishAnimate clears the flags once the
				// panel is pinned.
				if (!animateDown && !animateUpThenDown && !animateUp)
				{
					AnimateViewOverlay(false);
				}
			};
			
			uiViewSocialSet = FindViewById<RelativeLayout>(Resource.Id.viewSocialSet);
			uiViewSocialSet.Click += delegate
			{
				AnimateViewOverlay(false);
			};
			
			uiImgMail = FindViewById<ImageView>(Resource.Id.imgMail);
			uiImgMail.Click += delegate
			{
				// The share uses the page saved by the tab's share button, and then the panel is
				// hidden at once without the closing animation.
				Settings.SendEmail(shareController);
				HideOverlay();
			};
			
			uiImgFacebook = FindViewById<ImageView>(Resource.Id.imgFacebook);
			uiImgFacebook.Click += delegate
			{
				Settings.SendFacebook(shareController, PackageManager);
				HideOverlay();
			};
			
			uiImgTwitter = FindViewById<ImageView>(Resource.Id.imgTwitter);
			uiImgTwitter.Click += delegate 
			{
				Settings.SendTweet(shareController, PackageManager);
				HideOverlay();
			};
			
			AppCore.Data.AppEnvironment = AppCore.Settings.GoogleCloudPlatformProduction ? AppCore.Data.AppEnvironmentProd : AppCore.Data.AppEnvironmentDev;
			
			AppCore.Data.DeviceType = "Android";
			// The Android ID serves as this device's id in AppCore.Data.
			AppCore.Data.DeviceId = Android.Provider.Settings.Secure.GetString(ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
			
			// gcm stuff
			
			Gcm.Client.GcmClient.CheckDevice(this);
			// Register runs after the device and manifest checks and uses the sender ids from
			// GcmBroadcastReceiver.
			Gcm.Client.GcmClient.CheckManifest(this);
			Gcm.Client.GcmClient.Register(this, GcmBroadcastReceiver.SENDER_IDS);
			
			// hello handler
			
			handler = new Handler();
			// Views report a height of zero until the first layout pass, so SetupLayout runs after
			// a 500 ms delay to read measured sizes.
			handler.PostDelayed(SetupLayout, 500);
			
			Data.CreateScheduledHelloTimer();
		}
		
		private void SetupLayout()
		{
			RelativeLayout.LayoutParams uiViewSocialSetLayoutParams = new RelativeLayout.LayoutParams(uiViewSocialSet.LayoutParameters);
			
			// The panel rests at the bottom of the overlay. For an overlay 1000 px tall and a
			// panel 300 px tall, the top margin is 700, and that value is also saved as max.
			currentTop = uiViewOverlay.Height - uiViewSocialSet.Height;
			
			max = currentTop;
			
			// The current params are copied, the rules added again and then the margin set, so the
			// panel keeps its centering and top alignment.
			uiViewSocialSetLayoutParams.AddRule(LayoutRules.CenterInParent);
			uiViewSocialSetLayoutParams.AddRule(LayoutRules.AlignParentTop);
			
			uiViewSocialSetLayoutParams.TopMargin = currentTop;
			uiViewSocialSet.LayoutParameters = uiViewSocialSetLayoutParams;
		}
		
		/// <summary>
		/// Showing slides the panel up; hiding first bounces it upward and then slides it down.
		/// </summary>
		public static void AnimateViewOverlay(bool show)
		{	
			if (show)
			{
				DoAnimateUp();
			}
			else
			{
				DoAnimateUpThenDown();
			}
		}
		
		public static void DoAnimateUp()
		{
			uiViewOverlay.Visibility = ViewStates.Visible;
			
			animateDown = false;
			animateUpThenDown = false;
			animateUp = true;
			
			// translation animation
			
			float dest = -(max - 120);
			currentTop = 120;
			
			TranslateAnimation slide = new TranslateAnimation(0, 0, 0, dest);
			slide.Duration = 300;
		
			uiViewSocialSet.StartAnimation(slide);
			
			Handler handler = new Handler();
			// After the 300 ms slide, FinishAnimate replaces the translation with a real top
			// margin of 120.
			handler.PostDelayed(FinishAnimate, 300);
		}
		
		public static void FinishAnimate()
		{
			HardSetSocialTop();
			
			animateDown = false;
			animateUpThenDown = false;
			animateUp = false;
		}
		
		public static void DoAnimateUpThenDown()
		{
			animateDown = false;
			animateUpThenDown = true;
			animateUp = false;
			
			// bounce
			
			float dest = -80;
			// From a top of 120 the panel moves up 80 to 40 and is pinned there at 200 ms; the
			// slide down starts at 310 ms.
			currentTop = 40;
			
			TranslateAnimation slide = new TranslateAnimation(0, 0, 0, dest);
			slide.Duration = 200;
			
			uiViewSocialSet.StartAnimation(slide);
			
			Handler handler = new Handler();
			handler.PostDelayed(HardSetSocialTop, 200);
			
			Handler downHandler = new Handler();
			downHandler.PostDelayed(DoAnimateDown, 310);
		}
		
		public static void DoAnimateDown()
		{
			animateDown = true;
			animateUpThenDown = false;
			animateUp = false;
			
			// translation animation
			
			float dest = max - 40;
			currentTop = Convert.ToInt32(max);
			
			TranslateAnimation slide = new TranslateAnimation(0, 0, 0, dest);
			slide.Duration = 300;
		
			uiViewSocialSet.StartAnimation(slide);
			
			Handler handler = new Handler();
			handler.PostDelayed(DoAnimateDownDone, 300);
		}
		
		public static void DoAnimateDownDone()
		{
			FinishAnimate();
			
			// The overlay is hidden only after FinishAnimate has pinned the panel at max.
			uiViewOverlay.Visibility = ViewStates.Invisible;
		}
		
		public static void HideOverlay()
		{
			// Skips the animations: the panel is pinned at max and the overlay hidden immediately.
			currentTop = Convert.ToInt32(max);
			DoAnimateDownDone();
		}
		
		private static float PxFromDp(int dp)
		{
			// Converts with the screen density of shareController, which must be set first; at
			// density 2.0, 10 dp gives 20 px.
			return dp * shareController.BaseContext.Resources.DisplayMetrics.Density;
		}
		
		private static float DpFromPx(int px)
		{
			return px / shareController.BaseContext.Resources.DisplayMetrics.Density;
		}
		
		public static void HardSetSocialTop()
		{
			// Clearing the animation drops its translation offset, so the panel's position comes
			// from the top margin alone.
			uiViewSocialSet.ClearAnimation();
			
			RelativeLayout.LayoutParams uiViewSocialSetLayoutParams = new RelativeLayout.LayoutParams(uiViewSocialSet.LayoutParameters);
			
			uiViewSocialSetLayoutParams.AddRule(LayoutRules.CenterInParent);
			uiViewSocialSetLayoutParams.AddRule(LayoutRules.AlignParentTop);
			
			uiViewSocialSetLayoutParams.TopMargin = currentTop;
			uiViewSocialSet.LayoutParameters = uiViewSocialSetLayoutParams;	
		}
		
		private void TabChange()
		{
			// CurrentTab is already the tapped tab here. If it equals the previous selection, the
			// shown tab was tapped again and a reload is flagged for it; otherwise only the new
			// selection is recorded.
			if (reloadIndex == TabHost.CurrentTab)
			{
				reloadIndex = TabHost.CurrentTab;
				reloadCurrentView = true;
			}
			else
			{
				reloadIndex = TabHost.CurrentTab;
			}
		}
		
		private void CreateTab(Type activityType, string tag, string label, int drawableId, int vc, string url, string title)
		{
			var intent = new Intent (this, activityType);
			intent.AddFlags (ActivityFlags.NewTask);
			
			// specify params to the child activity
			intent.PutExtra("title", title);
			intent.PutExtra("url", url);
			// vc travels as a string, and the child activity parses it back with Convert.ToInt16.
			intent.PutExtra("vc", vc.ToString());
			
			// The tag is the value the click handlers select by.
			var spec = TabHost.NewTabSpec (tag);
			var drawable = Resources.GetDrawable (drawableId);
			spec.SetIndicator (label, drawable);
			spec.SetContent (intent);
			TabHost.AddTab (spec);
		}
	}
}
