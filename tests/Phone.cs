using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;

using Android;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenriTec.Tests
{
	/// <summary>
	/// Starts the app as the device host does, with .NET's HTTP pointed at a listener of the tests'
	/// own on 127.0.0.1 that answers each page with its path as the title and records Hellos.
	/// </summary>
	public static class Phone
	{
		public static readonly ConcurrentQueue<(string ContentType, string Body)> Hellos = new ConcurrentQueue<(string, string)>();

		static Phone()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			WebApplicationBuilder builder = WebApplication.CreateBuilder();
			builder.Logging.ClearProviders();
			WebApplication site = builder.Build();
			site.MapPost("/_apps_/data.asmx/Hello", async (HttpRequest request) => Hellos.Enqueue((request.ContentType, await new StreamReader(request.Body).ReadToEndAsync())));
			site.MapGet("/{**page}", (HttpRequest request) => Results.Content("<html><title>" + request.Path + request.QueryString + "</title></html>", "text/html"));
			site.Urls.Add(url);
			site.StartAsync().Wait();
			HttpClient.DefaultProxy = new WebProxy(url);
		}

		public static TabActivity Launch()
		{
			Device.InstalledPackages.Clear();
			Device.StartedOutside.Clear();
			TabActivity main = (TabActivity)Device.Launch(typeof(MainActivity).Assembly);
			Looper.RunFor(1000);
			return main;
		}

		public static T View<T>(this Activity activity, int id) where T : View => activity.FindViewById<T>(id);

		public static void Tap(this Activity activity, int id)
		{
			activity.FindViewById<View>(id).PerformClick();
			Looper.RunFor(1000);
		}

		/// <summary>The user taps a link to url in the current tab's page.</summary>
		public static WebView Link(this TabActivity main, string url)
		{
			WebView webView = main.CurrentActivity.View<WebView>(Resource.Id.webView);
			if (!webView.WebViewClient.ShouldOverrideUrlLoading(webView, url))
				webView.LoadUrl(url);
			Looper.RunFor(1000);
			return webView;
		}
	}
}
