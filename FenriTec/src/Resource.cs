#pragma warning disable 1591

namespace FenriTec {
	
	
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
            global::Gcm.Client.Resource.String.library_name = global::FenriTec.Resource.String.library_name;
        }

		public class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int Button = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ButtonDown = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ButtonNormal = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int Icon = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int ShareFacebook = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int ShareMail = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int ShareTwitter = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int TabAbout = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int TabLatest = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int TabPick = 2130837513;
						
			// aapt resource value: 0x7f02000a
			public const int TabSearch = 2130837514;

			// aapt resource value: 0x7f02000b
			public const int TextBox = 2130837515;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			public const int btnBack = 2131034114;
			public const int btnCancel = 2131034125;
			public const int btnEmail = 2131034115;
			public const int imgFacebook = 2131034121;
			public const int imgMail = 2131034120;
			public const int imgTwitter = 2131034122;
			public const int layoutHome = 2131034112;
			public const int layoutSearch = 2131034123;
			public const int navBar = 2131034113;
			public const int progressBar = 2131034117;
			public const int radioGroup = 2131034126;
			public const int radioNews = 2131034129;
			public const int radioProducts = 2131034128;
			public const int radioSuppliers = 2131034127;
			public const int txtSearch = 2131034124;
			public const int viewOverlay = 2131034118;
			public const int viewSocialSet = 2131034119;
			public const int webView = 2131034116;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int Home = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int Main = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int Search = 2130903042;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f050002
			public const int app_name = 2130968578;
			
			// aapt resource value: 0x7f050001
			public const int hello = 2130968577;
			
			// aapt resource value: 0x7f050000
			public const int library_name = 2130968576;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
