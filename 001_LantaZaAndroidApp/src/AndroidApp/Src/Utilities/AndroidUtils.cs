using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.App;
using Android.Net;
using Android.Util;
using Android.Graphics;
using Android.Webkit;
using Android.Content.PM;
using Android.OS;
using Android.Net.Wifi;
using Android.Provider;
using Android.Preferences;
using LantaZa.Data.Database;
using Android.Widget;
using LantaZa.Data.Database.Models;
using AndroidX.Core.Content;
using Java.IO;

namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// Static helpers for preferences, dialogs, device info and files. All preference helpers use
	/// the default SharedPreferences file.
	/// </summary>
	public static class AndroidUtils
	{
		private const string Tag = "***LantaZa.AndroidUtils***";

		/// <summary>Saves the int value in preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public static void SaveIntValueInPref(Context context, string key, int value)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefManager.Edit();
			editor.PutInt(key, value);
			// Apply updates the in-memory preferences at once and writes to disk in the
			// background, so a read straight after a save already sees the new value.
			editor.Apply();
		}

		/// <summary>Gets the int value from preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <returns>System.Int32.</returns>
		public static int GetIntValueFromPref(Context context, string key)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			// A missing key and a stored 0 read back the same.
			return prefManager.GetInt(key, AndroidConstants.DEFAULT_VALUE_ZERO);
		}

		/// <summary>Saves the array value in preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <param name="strList">The string list.</param>
		public static void SaveArrayValueInPref(Context context, string key, List<string> strList)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefManager.Edit();
			// Stored as a set: duplicates collapse and order is lost, so ["a","b","a"] reads back
			// as two items in any order.
			editor.PutStringSet(key, strList);
			editor.Apply();
		}

		/// <summary>Gets the array value from preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <returns>List&lt;System.String&gt;.</returns>
		public static List<string> GetArrayValueFromPref(Context context, string key)
		{
			List<string> strList;
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			// Returns null rather than an empty list when the key is absent. The set is copied
			// into a new list because Android does not allow changes to the set it returns.
			var set = prefManager.GetStringSet(key, null);
			if (set != null)
			{
				strList = new List<string>(set);
				return strList;
			}
			return null;
		}

		/// <summary>Saves the boolean in preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public static void SaveBooleanInPref(Context context, string key, bool value)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefManager.Edit();
			editor.PutBoolean(key, value);
			editor.Apply();
		}

		/// <summary>Gets the boolean from preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <returns>System.Boolean.</returns>
		public static bool GetBooleanFromPref(Context context, string key)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			// A missing key reads as false.
			return prefManager.GetBoolean(key, false);
		}

		/// <summary>Saves the string in preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public static void SaveStringInPref(Context context, string key, string value)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			var editor = prefManager.Edit();
			editor.PutString(key, value);
			editor.Apply();
		}

		/// <summary>Gets the string from preference.</summary>
		/// <param name="context">The context.</param>
		/// <param name="key">The key.</param>
		/// <returns>System.String.</returns>
		public static string GetStringFromPref(Context context, string key)
		{
			var prefManager = PreferenceManager.GetDefaultSharedPreferences(context);
			// A missing key reads as string.Empty. Saving null removes the key, so it also reads
			// back as empty.
			return prefManager.GetString(key, string.Empty);
		}

		/// <summary>Displays the dialog.</summary>
		/// <param name="context">The context.</param>
		/// <param name="title">The title.</param>
		/// <param name="message">The message.</param>
		public static void DisplayDialog(Context context, string title, string message)
		{
			// The context must be an Activity, and title must not be null; pass string.Empty to
			// show no title.
			var alert = new AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle);

			if (!title.Equals(string.Empty))
			{
				alert.SetTitle(title);
			}
			alert.SetMessage(message);
			alert.SetNeutralButton(Resource.String.ok, delegate{});

			AlertDialog dialog = alert.Create();
			dialog.SetCanceledOnTouchOutside(false);
			// A dialog shown on a finishing activity can fail for lack of a valid window, so it is
			// dropped instead.
			if (((Activity)context).IsFinishing)
			{
				return;
			}
			dialog.Show();

			// GetButton returns null until the dialog has been shown, so this must come after
			// Show.
			Button btn = dialog.GetButton(((int)DialogButtonType.Neutral));

			LinearLayout.LayoutParams neutralBtnLP = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			neutralBtnLP.Weight = 1f;
			neutralBtnLP.Gravity = GravityFlags.Center;
			btn.LayoutParameters = neutralBtnLP;
			// Subscribing to Click replaces the dialog's own auto-dismiss listener, so the dismiss
			// happens here.
			btn.Click += (object sender, System.EventArgs args) => {

				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};

			// The brand colour is applied only when a customisable element is set. IconColor must
			// be a colour string ParseColor accepts, or this call throws.
			if (Singleton.Instance.LoginDetails != null && Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
			{
				btn.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
			}
		}

		/// <summary>Displays the alert.</summary>
		/// <param name="context">The context.</param>
		/// <param name="title">The title.</param>
		/// <param name="message">The message.</param>
		/// <param name="ShouldActivityBeFinished">if set to <c>true</c> [should activity be finished].</param>
		public static void DisplayAlert(Context context, string title, string message, bool ShouldActivityBeFinished)
		{
			// Same as DisplayDialog, except that pressing OK can also finish the activity.
			var alert = new AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle);

			if (!title.Equals(string.Empty))
			{
				alert.SetTitle(title);
			}
			alert.SetMessage(message);
			alert.SetNeutralButton(Resource.String.ok, delegate { });

			AlertDialog dialog = alert.Create();
			dialog.SetCanceledOnTouchOutside(false);
			if (((Activity)context).IsFinishing)
			{
				return;
			}
			dialog.Show();

			Button btn = dialog.GetButton(((int)DialogButtonType.Neutral));

			LinearLayout.LayoutParams neutralBtnLP = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			neutralBtnLP.Weight = 1f;
			neutralBtnLP.Gravity = GravityFlags.Center;
			btn.LayoutParameters = neutralBtnLP;
			btn.Click += (object sender, System.EventArgs args) => {

				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}

				// The dialog is dismissed first so it does not outlive the activity's window.
				if (ShouldActivityBeFinished)
				{
					((Activity)context).Finish();
				}
			};

			if (Singleton.Instance.LoginDetails != null && Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
			{
				btn.SetTextColor(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor));
			}
		}

		/// <summary>Gets the progress bar.</summary>
		/// <param name="context">The context.</param>
		/// <param name="message">The message.</param>
		/// <returns>AlertDialog.</returns>
		public static AlertDialog GetProgressBar(Context context, string message)
		{
			// Returns null if any step fails; the exception is only written to the console. The
			// dialog is returned unshown.
			AlertDialog alertDialog = null;
			try
			{
				AlertDialog.Builder alert = new AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle);
				LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
				View customView = inflater.Inflate(Resource.Layout.LoaderLayout, null, false);
				TextView textView = customView.FindViewById<TextView>(Resource.Id.textView);
				ProgressBar spinner2 = customView.FindViewById<ProgressBar>(Resource.Id.loadingSpinner2);
				LinearLayout llLoader = customView.FindViewById<LinearLayout>(Resource.Id.llLoader);

				textView.Text = message;
				llLoader.SetBackgroundColor(Color.Transparent);

				// Check if LoginDetails is not null and apply custom color if available
				if (Singleton.Instance.LoginDetails != null && Singleton.Instance.LoginDetails.MobileCustomizableElementID > 0)
				{
					// BlendModeColorFilter exists only from API 29 (Q). Older versions use the
					// PorterDuff overload.
					if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
					{
						spinner2.IndeterminateDrawable.SetColorFilter(new BlendModeColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor), BlendMode.SrcAtop));
					}
					else
					{
						spinner2.IndeterminateDrawable.SetColorFilter(Color.ParseColor(Singleton.Instance.LoginDetails.IconColor), PorterDuff.Mode.Multiply);
					}
				}
				else
				{
					// Default color if LoginDetails is null or color is not available
					if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
					{
						var defaultColor = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.colorAccent));
						spinner2.IndeterminateDrawable.SetColorFilter(new BlendModeColorFilter(defaultColor, BlendMode.SrcAtop));
					}
					else
					{
						var defaultColor = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.colorAccent));
						spinner2.IndeterminateDrawable.SetColorFilter(defaultColor, PorterDuff.Mode.Multiply);
					}
				}

				// The back button cannot close it; only DismissDialog or an explicit Dismiss can.
				alert.SetCancelable(false);
				alert.SetView(customView);
				alertDialog = alert.Create();
				// Window features must be requested before the dialog is first shown.
				alertDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + "");
			}
			return alertDialog;
		}

		/// <summary>Dismisses the dialog.</summary>
		/// <param name="dialog">The dialog.</param>
		public static void DismissDialog(AlertDialog dialog)
		{
			try
			{
				// Any exception during dismissal is swallowed, including the one a null dialog
				// raises.
				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				dialog = null;
			}

		}

		/// <summary>Determines whether [is network available] [the specified context].</summary>
		/// <param name="context">The context.</param>
		/// <returns><c>true</c> if [is network available] [the specified context]; otherwise, <c>false</c>.</returns>
		public static bool IsNetworkAvailable(Context context)
		{
			// When offline this also shows a dialog, so the context must be an Activity. A true
			// result means a network is connected, not that any server can be reached.
			ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Android.Content.Context.ConnectivityService);
			NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
			if ((activeConnection != null) && activeConnection.IsConnected)
			{
				return true;
			}
			else
			{
				AndroidUtils.DisplayDialog(context, context.Resources.GetString(Resource.String.NoInternetAccess), "Please check your internet connection.");
				return false;
			}
		}

		/// <summary>
		/// Method to return DensityId of the device.
		/// </summary>
		/// <param name="context">activity content</param>
		/// <returns></returns>
		public static int GetDensityID(Context context)
		{
			// Maps density buckets to 1 to 4. Any other density, such as 640 dpi, falls through to
			// 2, the same as HDPI.
			var densityId = 1;
			switch (context.Resources.DisplayMetrics.DensityDpi)
			{
				case DisplayMetricsDensity.Medium: densityId = 1; break; //MDPI
				case DisplayMetricsDensity.High: densityId = 2; break; //HDPI
				case DisplayMetricsDensity.Xhigh: densityId = 3; break; //XHDPI
				case DisplayMetricsDensity.Xxhigh: densityId = 4; break; //XXHDPI
				default: densityId = 2; break;
			}
			return densityId;
		}

		/// <summary>
		/// Method to return Device Unique Id
		/// </summary>
		/// <param name="context">activity context</param>
		/// <returns>string - uniqueID</returns>
		public static string GetDeviceUniqueId(Context context)
		{
			// On API 23 (M) and later the MAC address is read but always replaced by ANDROID_ID.
			// Below that, ANDROID_ID is used only when the MAC is null or empty.
			WifiManager wifiManager = (WifiManager)context.GetSystemService(Android.Content.Context.WifiService);
			string id = wifiManager.ConnectionInfo.MacAddress;
			if (string.IsNullOrEmpty(id) || Build.VERSION.SdkInt >= BuildVersionCodes.M)
			{
				id = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
			}

			return id;
		}

		/// <summary>
		/// APp version - as we specified rin Manifest
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public static int GetAppVersion(Context context)
		{
			// Returns 0 if the package lookup fails.
			try
			{
				PackageInfo pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
				return pInfo.VersionCode;
			}
			catch (Exception ex)
			{
				Log.Error(Tag, ex.Message);
			}
			return 0;
		}

		/// <summary>
		/// Saves exceptions Locally - while offline in Local SQLite Databse
		/// </summary>
		/// <param name="exception"></param>
		/// <param name="pageID"></param>
		public static void LogLocalException(Context context, Exception ex, int pageID)
		{
			// Needs Singleton.Instance.LoginDetails to be non-null, or building the record throws.
			// LoggedDate uses the device's local time.
			MobileExceptionLog exception = new MobileExceptionLog
			{
				DeviceID = AndroidUtils.GetDeviceUniqueId(context),
				EmployerOrganizationID = Singleton.Instance.LoginDetails.OrganizationID,
				LoggedDate = DateTime.Now,
				LogTraceDetail = ex.ToString(),
				MobileDeviceTypeID = (int)Business.AppConstants.AppEnums.DeviceTypes.Android, //Android
				PageID = pageID,
				TpaID = Singleton.Instance.TpaID,
				TpaOrganizationID = Singleton.Instance.TpaOrganizationID,
				UserID = Singleton.Instance.LoginDetails.UserID
			};
			SQLiteDBHelper.GetInstance.InsertException(exception);
		}

		public static Bitmap ConvertByteArrayToBitmap(byte[] byteArray)
		{
			// DecodeByteArray returns null when the bytes are not a decodable image.
			return BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length);
		}

		public static Android.Content.Res.ColorStateList GetCustomThumbForSwitch(string customColor)
		{
			var color1 = (int)Color.ParseColor(customColor);
			var color2 = (int)Color.LightGray;
			// The first matching state set wins, so the checked entry must come before the empty
			// set, which matches every state.
			int[][] states = new int[][] {
					new int[] { Android.Resource.Attribute.StateChecked },
					new int[] { }
				};
			// Checked shows the custom colour; any other state shows white.
			int[] thumbColors = new int[] { color1, Color.White };

			return new Android.Content.Res.ColorStateList(states, thumbColors);
		}

		public static Android.Content.Res.ColorStateList GetCustomTrackForSwitch(string customColor)
		{
			var color2 = (int)Color.LightGray;
			int[][] states = new int[][] {
				new int[] { Android.Resource.Attribute.StateChecked }, // Checked state
                new int[] { } // Unchecked state
            };
			// Checked shows light gray; any other state shows gray.
			int[] trackColors = new int[] { color2, Color.Gray };

			return new Android.Content.Res.ColorStateList(states, trackColors);
		}

		public static Android.Content.Res.ColorStateList GetCustomColorForEditText(string customColor)
		{
			var color1 = (int)Color.ParseColor(customColor);

			int[][] states = new int[][]
							{
									new int[] { Android.Resource.Attribute.StateActivated }, // Activated state
                        new int[] { } // Other states
							};

			int[] colors = new int[]
			{
					color1, // Custom color when activated
                Color.Gray // Gray color otherwise
							};

			return new Android.Content.Res.ColorStateList(states, colors);
		}

		/// <summary>
		/// Gets years between 2 dates
		/// </summary>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public static int NoOfYears(DateTime startDate, DateTime endDate)
		{
			// Counts whole years completed. An end date one day short of the anniversary counts
			// one less, so a year gap of 10 gives 9. An end before the start gives a negative
			// count.
			int count = endDate.Year - startDate.Year;
			// LESS THAN CHECK
			if (endDate.Month < startDate.Month ||
			   (endDate.Month == startDate.Month
			   && endDate.Day < startDate.Day))
				count--;
			return count;
		}

		public static string GetSalt()
		{
			var key = Xamarin.Essentials.SecureStorage.GetAsync("XESS_Droid_Key_1qaz!QAZ").Result;

			return key;
		}

		/// <summary>
		/// Moves each RGB channel the given fraction of the way toward 255 and drops alpha. A
		/// fraction of 0 leaves the colour unchanged and 1 gives white. For example, red 100 with
		/// 0.5 becomes 177.
		/// </summary>
		public static Android.Graphics.Color TintAndParseColor(string hexColor, double fraction = 0.5)
		{
			// First, convert the hex color string to an Android color
			int originalColor = (int)Android.Graphics.Color.ParseColor(hexColor);
			int r = Android.Graphics.Color.GetRedComponent(originalColor);
			int g = Android.Graphics.Color.GetGreenComponent(originalColor);
			int b = Android.Graphics.Color.GetBlueComponent(originalColor);

			// Adjust the RGB values
			r = lightenColor(r, fraction);
			g = lightenColor(g, fraction);
			b = lightenColor(b, fraction);

			// Return the new color
			return Android.Graphics.Color.Rgb(r, g, b);
		}

		private static int lightenColor(int color, double fraction)
		{

			// The cast truncates, so 177.5 becomes 177.
			double lighterColor = (double)color + fraction * (255 - (double)color);
			return (int)lighterColor;
		}

		/// <summary>
		/// Writes to the app's own external Documents folder and then opens the file. Any failure
		/// shows an alert and finishes the calling activity, which must be an Activity.
		/// </summary>
		public static void SaveAndViewPdfFile(Android.Content.Context context, byte[] bytes, string fileName)
		{
			try
			{
				var downloadsDir = context.GetExternalFilesDir(Android.OS.Environment.DirectoryDocuments);
				// Inserts a MMddHHmmss stamp before every ".pdf", so "statement.pdf" becomes
				// "statement" plus ten digits plus ".pdf". A name without ".pdf" is saved
				// unchanged.
				fileName = fileName.Replace(".pdf",DateTime.Now.ToString("MMddHHmmss")+ ".pdf");
				var filePath = System.IO.Path.Combine(downloadsDir.AbsolutePath, fileName);

				// Save the PDF to the app's documents folder
				System.IO.File.WriteAllBytes(filePath, bytes);

				// Notify the media scanner about the new file
				Android.Media.MediaScannerConnection.ScanFile(context, new[] { filePath }, null, null);

				Java.IO.File file = new Java.IO.File(filePath);

				if (file.Exists())
				{
					// Get the URI for the file using FileProvider
					string authority = Android.App.Application.Context.PackageName + ".provider";
					// The authority must match a FileProvider declared for package name plus
					// ".provider", or GetUriForFile throws.
					Android.Net.Uri uri = FileProvider.GetUriForFile(Android.App.Application.Context, authority, file);

					// Get the MIME type for the file
					string mimeType = MimeTypeMap.GetFileExtensionFromUrl(Android.Net.Uri.FromFile(file).ToString());
					string type = MimeTypeMap.Singleton.GetMimeTypeFromExtension(mimeType);

					// Create an Intent to view the file
					Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
					// NewTask is required because the activity is started from the Application
					// context rather than an Activity.
					intent.SetFlags(Android.Content.ActivityFlags.ClearTop | Android.Content.ActivityFlags.NewTask);
					intent.SetDataAndType(uri, type);
					// Lets the receiving viewer app read the content URI.
					intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);

					// Start the activity to view the file
					try
					{
						Android.App.Application.Context.StartActivity(intent);
					}
					catch (ActivityNotFoundException)
					{
						AndroidUtils.DisplayAlert(context, "No supported apps found!", "Your device does not have a supported app to open the pdf file. Your account statement pdf file has been downloaded to your device's Downloads folder. Please install a pdf viewer app to view this file.", true);
					}
				}
			}
			catch (Exception e)
			{
				AndroidUtils.DisplayAlert(context, "Error", e.Message, true);
			}
		}
	}
}
