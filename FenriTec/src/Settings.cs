/*
 * Holds the theme color, the shared RefreshButtons flag polled by the tab timers, and the three
 * share actions started from the share panel. Each Send method reads the title and url that a
 * tab's share button stored in AppCore.Settings and turns the url into a share url and a share
 * type. It does nothing when either comes back empty. Otherwise it starts an intent on the given
 * activity, preferring an installed Twitter or Facebook app when one resolves the intent, and
 * ignores a failure to start it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Java.Net;

namespace FenriTec
{
	class Settings
	{
		/// <summary>
		/// Computed from the theme RGB values once, when the class is first used.
		/// </summary>
		public static Color SiteColor = Color.Rgb(AppCore.Settings.ThemeColorR, AppCore.Settings.ThemeColorG, AppCore.Settings.ThemeColorB);
		
		/// <summary>
		/// Set when a tab finishes loading a page; the tab timers then recompute their back and
		/// share buttons.
		/// </summary>
		public static bool RefreshButtons = false;
		
		public static void SetupNavBar(TextView navBar)
		{
			navBar.SetBackgroundColor(SiteColor);
		}
		
		public static void SendEmail(Activity context)
		{
			string title = AppCore.Settings.ShareTitle;
			string pageUrl = AppCore.Settings.ShareUrl;
			
			// imprecise URL modification just in case it contains a tracking string served based on incoming IP address
			string url = AppCore.Settings.MakeShareUrl(pageUrl);
			string type = AppCore.Settings.GetShareType(pageUrl);
			
			if (url == string.Empty || type == string.Empty)
			{
				return;
			}
				
			// The body combines the share type, title and share url with the platform name and the
			// store link.
			string body = AppCore.Settings.GetEmailBody(type, title, url, "Android", AppCore.Settings.StoreUrlGooglePlay);
			
			Intent email = new Intent(Android.Content.Intent.ActionSend);
	        email.PutExtra(Android.Content.Intent.ExtraSubject, title);
	        email.PutExtra(Android.Content.Intent.ExtraText, body);
	        // Declares the content as an email message, so apps that accept that type are offered.
	        email.SetType("message/rfc822");
			
			try
			{
				context.StartActivity(email);
			}
			catch (Exception e)
			{ }
		}
		
		
		public static void SendTweet(Activity context, PackageManager packageManager)
		{
			string title = AppCore.Settings.ShareTitle;
			string pageUrl = AppCore.Settings.ShareUrl;
			
			// imprecise URL modification just in case it contains a tracking string served based on incoming IP address
			string url = AppCore.Settings.MakeShareUrl(pageUrl);
			string type = AppCore.Settings.GetShareType(pageUrl);
			
			if (url == string.Empty || type == string.Empty)
			{
				return;
			}
				
			// ComposeTweet reads the page title and url from ShareTitle and ShareUrl; only the store
			// link is passed.
			string content = AppCore.Settings.ComposeTweet(AppCore.Settings.StoreUrlGooglePlay);
			
			// The tweet text is URL-encoded into the query of Twitter's web intent address.
			string locationUri = string.Format("https://twitter.com/intent/tweet?text=" + URLEncoder.Encode(content));
			Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(locationUri));
			
			IList<ResolveInfo> list = packageManager.QueryIntentActivities(intent, 0);
	
			foreach(ResolveInfo info in list)
		    {
	        	// If an installed app whose package starts with com.twitter can open the address,
	        	// the intent is pinned to it, and the last match wins; otherwise whatever handles
	        	// the link, such as a browser, opens it.
	        	if (info.ActivityInfo.PackageName.ToLower().StartsWith("com.twitter"))
				{
					intent.SetPackage(info.ActivityInfo.PackageName);
				}
			}
			
			try
			{
				context.StartActivity(intent);
			}
			catch (Exception e)
			{ }
		}
		
		public static void SendFacebook(Activity context, PackageManager packageManager)
		{
			string title = AppCore.Settings.ShareTitle;
			string pageUrl = AppCore.Settings.ShareUrl;
			
			// imprecise URL modification just in case it contains a tracking string served based on incoming IP address
			string url = AppCore.Settings.MakeShareUrl(pageUrl);
			string type = AppCore.Settings.GetShareType(pageUrl);
			
			if (url == string.Empty || type == string.Empty)
			{
				return;
			}
			
			// First tries a plain-text send of the share url directly to an installed Facebook
			// app.
			Intent intent = new Intent(Android.Content.Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Android.Content.Intent.ExtraSubject, title);
            intent.PutExtra(Android.Content.Intent.ExtraText, url);
			
			bool found = false;
			IList<ResolveInfo> list = packageManager.QueryIntentActivities(intent, 0);
	
			foreach(ResolveInfo info in list)
		    {
	        	if (info.ActivityInfo.PackageName.ToLower().StartsWith("com.facebook"))
				{
					intent.SetPackage(info.ActivityInfo.PackageName);
				    found = true;
				}
			}
			
			// If no Facebook app accepts the send, falls back to the web sharer address with the
			// url encoded, and still prefers a Facebook package if one opens it.
			if (!found)
			{                
				string locationUri = string.Format("http://www.facebook.com/sharer/sharer.php?u=" + URLEncoder.Encode(url));
				intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(locationUri));
	
				IList<ResolveInfo> sharerList = packageManager.QueryIntentActivities(intent, 0);
		
				foreach(ResolveInfo info in sharerList)
			    {
		        	if (info.ActivityInfo.PackageName.ToLower().StartsWith("com.facebook"))
					{
						intent.SetPackage(info.ActivityInfo.PackageName);
					}
				}
			}
			
			try
			{
				context.StartActivity(intent);
			}
			catch (Exception e)
			{ }
		}
	}
}
