using Android.Content;

namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// Finds the browser that opens the app's links in a Custom Tab.
	/// </summary>
	public static class CustomTabsHelper
	{
		static readonly string[] CustomTabsPackages = { "com.android.chrome", "com.chrome.beta", "com.chrome.dev", "com.google.android.apps.chrome" };

		/// <summary>
		/// Gives the package name of the first Custom Tabs browser installed on the device, or null when there is none.
		/// </summary>
		public static string GetPackageNameToUse(Context context)
		{
			foreach (var packageName in CustomTabsPackages)
			{
				try
				{
					if (context.PackageManager.GetPackageInfo(packageName, 0) != null)
					{
						return packageName;
					}
				}
				catch (Java.Lang.Exception)
				{
				}
			}
			return null;
		}
	}
}
