/*
 * Static state for the device's check-in with the site: the device fields are filled at runtime
 * and read again each time the Hello form body is built.
 */
using System;

namespace AppCore
{
    public class Data
    {

        #region AppEnvironment

        public static int AppEnvironmentDev = 1;
        public static int AppEnvironmentProd = 2;
        /// <summary>
        /// Sent as 1 or 2 in every Hello; dev is the default.
        /// </summary>
        public static int AppEnvironment = AppEnvironmentDev;

        #endregion

        #region Hello

        public static String DeviceId;
        public static String DeviceType;
        /// <summary>
        /// Null until push registration sets it, so earlier Hellos send it empty.
        /// </summary>
        public static String DeviceToken;

        /// <summary>
        /// Fixed when the type initialises; later changes to SiteBaseUrl do not reach it.
        /// </summary>
        public static String WebRequestHelloUrl = Settings.SiteBaseUrl + "data.asmx/Hello";
        public static String WebRequestHelloContentType = "application/x-www-form-urlencoded; charset=utf-8";
        /// <summary>
        /// Values are joined as they are, without URL encoding. A null device field becomes an
        /// empty value, e.g. "&amp;deviceToken=&amp;appEnvironment=...".
        /// </summary>
        public static String WebRequestHelloPostData()
        {
            return "mobileAppId=" + Settings.MobileAppId +
                "&deviceId=" + DeviceId +
                "&deviceType=" + DeviceType +
                "&deviceToken=" + DeviceToken +
                "&appEnvironment=" + AppEnvironment.ToString();
        }

        #endregion
    }
}
