/*
 * Holds the app's configuration as static fields, plus helpers that turn a site page address into
 * share text. Static initializers run in the order they are written, so each derived value (the
 * Google Play URL, the chosen cloud project id, the site base URL and the tab page URLs) is built
 * once from the fields above it. Reassigning a source field later does not rebuild the values
 * derived from it. Before calling ComposeTweet, callers set ShareUrl and ShareTitle, typically
 * after UrlSuitableForSharing has accepted the page address.
 */
using System;
using System.Linq;

namespace AppCore
{
    public class Settings
    {
        //### IMPORTANT - START

        #region DO NOT CHANGE

        public const String AppSubject = "Spectroscopy"; // please don't change!!! used for website

        #endregion

        #region Autos
        public Settings()
        {
        }
        #endregion

        #region Site - General

        public static String NLID = "37";
        public static String MobileAppId = "4";

        #endregion

        #region Theme

        public static int ThemeColorR = 255;
        public static int ThemeColorG = 60;
        public static int ThemeColorB = 0;

        #endregion

        #region Stores

        public static String StoreUrliTunes = "http://itunes.apple.com/gb/app/ixnoria/idYOUR_ITUNES_APP_ID?mt=8";
        public static String StoreUrlWindowsPhone = "http://www.windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000";
        public static String GooglePlayPackageName = "com.ixnoria.spectroscopy"; // application BundleId/AndroidPackageName - remember REVERSE DOMAIN
        /// <summary>
        /// Built from GooglePlayPackageName at type initialization. If this line moved above that
        /// field, the package name would still be null here and would add nothing to the URL.
        /// </summary>
        public static String StoreUrlGooglePlay = "https://play.google.com/store/apps/details?id=" + GooglePlayPackageName + "&hl=en";

        #endregion

        #region Google Cloud Platform

        public static Boolean GoogleCloudPlatformProduction = true;
        public static String GoogleCloudPlatformProjectIdDEV = "YOUR_DEV_PROJECT_ID";
        public static String GoogleCloudPlatformProjectIdPROD = "YOUR_PROD_PROJECT_ID";
        /// <summary>
        /// Chosen once when the type initializes, so changing GoogleCloudPlatformProduction at
        /// runtime does not switch the project id.
        /// </summary>
        public static String GoogleCloudPlatformProjectId = GoogleCloudPlatformProduction ?
            GoogleCloudPlatformProjectIdPROD : GoogleCloudPlatformProjectIdDEV;

        #endregion

        #region Windows Phone

        public static String WindowsPhoneChannelName = "com.ixnoria.spectroscopy";

        public static Boolean WindowsPlatformProduction = true;

        #endregion

        #region App - General

        public static String FullAppName = "Spectroscopy by IxnoRia"; // header text doesn't exceed ~34 chars

        #endregion

        #region Site

        public static String SiteHost = "www.ixnoria.com";

        public static String SiteBaseUrl = "http://" + SiteHost + "/_apps_/";

        #endregion

        #region Specific Navigation Tab Info

        /// <summary>
        /// Each tab has an index (vcPick 0, vcLatest 1, vcAbout 2, vcSearch 3) with its page URL,
        /// page title and short tab label.
        /// </summary>
        public static int vcPick = 0;
        /// <summary>
        /// Every tab URL ends with the nlid query parameter taken from NLID, for example
        /// Pick.aspx?nlid=37.
        /// </summary>
        public static String PickPageUrl = Settings.SiteBaseUrl + "Pick.aspx?nlid=" + Settings.NLID;
        public static String PickPageTitle = "Spectroscopy - Editor's Pick";
        public static String PickPageTabTitle = "Pick";

        public static int vcLatest = 1;
        public static String LatestPageUrl = Settings.SiteBaseUrl + "Latest.aspx?nlid=" + Settings.NLID;
        public static String LatestPageTitle = "Spectroscopy - Latest News";
        public static String LatestPageTabTitle = "Latest";

        public static int vcAbout = 2;
        public static String AboutPageUrl = Settings.SiteBaseUrl + "About.aspx?nlid=" + Settings.NLID;
        public static String AboutPageTitle = "About This App";
        public static String AboutPageTabTitle = "About";

        public static int vcSearch = 3;
        public static String SearchPageUrl = Settings.SiteBaseUrl + "Search.aspx?nlid=" + Settings.NLID;
        public static String SearchPageTitle = "Spectroscopy - Search";
        public static String SearchPageTabTitle = "Search";

        #endregion

        #region Data

        /// <summary>
        /// 5 * 60 = 300 seconds.
        /// </summary>
        public static double SecondsForScheduledHello = 5 * 60; // 5 minutes
        
        #endregion

        #region Web View

        public static Boolean OpenLinksInBrowser = false;

        #endregion


        #region Functions - Share

        /// <summary>
        /// Shared state that ComposeTweet reads. Both fields stay empty until a caller assigns
        /// them.
        /// </summary>
        public static String ShareUrl = String.Empty;
        public static String ShareTitle = String.Empty;

        public static String MakeShareUrl(String url)
        {
            try
            {
                String[] split = url.Split('&');
                String webSite = String.Empty;
                String typeStr = String.Empty;
                String idStr = String.Empty;

                foreach (String item in split)
                {
                    if (item.Contains("website="))
                    {
                        webSite = item.Split('=')[1];
                    }
                    if (item.Contains("type="))
                    {
                        typeStr = item.Split('=')[1];
                    }
                    if (item.Contains("id="))
                    {
                        idStr = item.Split('=')[1];
                    }
                }

                // If any of the three values is missing, the result is an empty string rather than
                // a partial link.
                if (webSite == String.Empty || typeStr == String.Empty || idStr == String.Empty)
                {
                    return String.Empty;
                }

                return "http://www." + webSite.ToLower() + ".com/redirector.axd?type=" + typeStr + "&cid=" + idStr;
            }
            catch (Exception)
            {
                // Any exception, such as a null url, also yields an empty string.
                return String.Empty;
            }
        }

        /// <summary>
        /// Uses the same split-and-match parsing as MakeShareUrl but extracts only the type value.
        /// It returns an empty string when no type is found or when parsing throws.
        /// </summary>
        public static String GetShareType(String url)
        {
            try
            {
                String[] split = url.Split('&');
                String typeStr = String.Empty;

                foreach (String item in split)
                {
                    if (item.Contains("type="))
                    {
                        typeStr = item.Split('=')[1];
                    }
                }

                if (typeStr == String.Empty)
                {
                    return String.Empty;
                }

                return typeStr;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Lays out a heading with the share type, the subject, the share link, then a closing line
        /// naming the app and platform with the store link, separating the blocks with blank lines.
        /// </summary>
        public static String GetEmailBody(String shareType, String subject, String shareUrl, String platform, String storeUrl)
        {
            return "Latest Spectroscopy " + shareType + ":\n" +
                subject + "\n" +
                "\n" +
                shareUrl + "\n" +
                "\n" +
                "Sent via the \"" + Settings.FullAppName + "\" app, for " + platform + ":" + "\n" + storeUrl + "\n";
        }

        /// <summary>
        /// All four substring checks must pass, and each may match anywhere in the address,
        /// including the query.
        /// </summary>
        public static Boolean UrlSuitableForSharing(String url)
        {
            return
                url.Contains(Settings.SiteHost) &&
                url.Contains("Content.aspx") &&
                url.Contains("&id=") &&
                (!url.Contains("request-a-quote"));
        }

        /// <summary>
        /// If MakeShareUrl cannot build a link, the tweet is only the title followed by a space,
        /// with the store text possibly appended.
        /// </summary>
        public static String ComposeTweet(String storeUrl)
        {
            String tweet = Settings.ShareTitle + " " + MakeShareUrl(Settings.ShareUrl);
            String limitedStoreSpace = " via Spectroscopy app " + storeUrl;

            // The store text is appended only for titles shorter than 70 characters. A title of 69
            // characters gets it, and one of 70 does not.
            if (Settings.ShareTitle.Length < 70) // 140 - 70 should allow enough for store link
            {
                tweet += limitedStoreSpace;
            }

            return tweet;
        }

        #endregion

        //### IMPORTANT - END
    }
}
