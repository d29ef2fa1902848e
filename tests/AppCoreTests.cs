/*
 * Checks AppCore's static helpers without a device: the share url and type derived from a content
 * url, which urls may be shared, the e-mail and tweet texts, and the Hello form body.
 */
using AppCore;

using Xunit;

namespace FenriTec.Tests
{
	public class AppCoreTests
	{
		const string ContentUrl = "http://www.ixnoria.com/_apps_/Content.aspx?nlid=37&website=Spectroscopy&type=news&id=5";

		[Fact]
		public void ShareUrlAndTypeComeFromTheContentUrl()
		{
			Assert.Equal("http://www.spectroscopy.com/redirector.axd?type=news&cid=5", Settings.MakeShareUrl(ContentUrl));
			Assert.Equal("news", Settings.GetShareType(ContentUrl));
			// A missing piece, or no url at all, gives nothing to share.
			Assert.Equal("", Settings.MakeShareUrl("http://www.ixnoria.com/_apps_/Content.aspx?nlid=37&type=news&id=5"));
			Assert.Equal("", Settings.MakeShareUrl(null));
			// Pick.aspx carries no type parameter, so the type is empty.
			Assert.Equal("", Settings.GetShareType("http://www.ixnoria.com/_apps_/Pick.aspx?nlid=37"));
			Assert.Equal("", Settings.GetShareType(null));
		}

		[Fact]
		public void OnlyTheSitesContentPagesAreSuitableForSharing()
		{
			Assert.True(Settings.UrlSuitableForSharing(ContentUrl));
			// An extra page=request-a-quote parameter makes an otherwise shareable content url
			// unsuitable.
			Assert.False(Settings.UrlSuitableForSharing(ContentUrl + "&page=request-a-quote"));
			Assert.False(Settings.UrlSuitableForSharing("http://www.other.com/Content.aspx?nlid=37&id=5"));
			Assert.False(Settings.UrlSuitableForSharing("http://www.ixnoria.com/_apps_/Pick.aspx?nlid=37"));
		}

		[Fact]
		public void EmailBodyCarriesSubjectLinkAndStore()
		{
			Assert.Equal("Latest Spectroscopy news:\nA title\n\nhttp://s/1\n\nSent via the \"Spectroscopy by IxnoRia\" app, for Android:\nhttp://store\n",
				Settings.GetEmailBody("news", "A title", "http://s/1", "Android", "http://store"));
		}

		[Fact]
		public void TweetAddsTheStoreOnlyForAShortTitle()
		{
			Settings.ShareUrl = ContentUrl;
			Settings.ShareTitle = "Short";
			// The tweet holds the title, a space and the share url made from ShareUrl, not the raw
			// content url; a short title leaves room for the store link.
			Assert.Equal("Short http://www.spectroscopy.com/redirector.axd?type=news&cid=5 via Spectroscopy app http://store", Settings.ComposeTweet("http://store"));
			Settings.ShareTitle = new string('x', 70);
			// With a 70-character title the " via Spectroscopy app" part and the store link are
			// dropped.
			Assert.Equal(new string('x', 70) + " http://www.spectroscopy.com/redirector.axd?type=news&cid=5", Settings.ComposeTweet("http://store"));
		}

		[Fact]
		public void HelloPostDataLeavesUnsetFieldsEmpty()
		{
			AppCore.Data.DeviceId = "d1";
			AppCore.Data.DeviceType = null;
			AppCore.Data.DeviceToken = null;
			// Null fields become empty values, and mobileAppId stays 4 whatever the device fields
			// hold.
			Assert.Equal("mobileAppId=4&deviceId=d1&deviceType=&deviceToken=&appEnvironment=" + AppCore.Data.AppEnvironment, AppCore.Data.WebRequestHelloPostData());
		}
	}
}
