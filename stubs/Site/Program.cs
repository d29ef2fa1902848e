// Replacement for the web site that the app shows and checks in with: serves its pages, each with a
// <title> and a link to a content page that can be shared, and records each device's latest
// data.asmx/Hello. The app keeps its real host names; start the device with
// http_proxy=http://127.0.0.1:PORT so that its HTTP comes here.
using System;
using System.Collections.Concurrent;
using System.Linq;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var hellos = new ConcurrentDictionary<string, string>();
var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
var site = builder.Build();

site.MapPost("/_apps_/data.asmx/Hello", async (HttpRequest request) =>
{
	var form = await request.ReadFormAsync();
	string hello = string.Join("&", form.Select(f => f.Key + "=" + f.Value));
	hellos[form["deviceId"].ToString()] = hello;
	Console.WriteLine("[site] " + DateTime.Now.ToString("u") + " Hello " + hello);
	return Results.Ok();
});

site.MapGet("/_apps_/{page}.aspx", (string page, string nlid, string type, string id) =>
{
	string title = page + (type == null ? "" : " " + type) + (id == null ? "" : " " + id);
	string link = "http://www.ixnoria.com/_apps_/Content.aspx?nlid=" + nlid + "&website=Spectroscopy&type=news&id=" + (id == null ? 1 : int.Parse(id) + 1);
	return Results.Content("<html><head><title>" + title + "</title></head><body><a href=\"" + link + "\">" + link + "</a></body></html>", "text/html");
});

site.Run("http://127.0.0.1:" + args[0]);
