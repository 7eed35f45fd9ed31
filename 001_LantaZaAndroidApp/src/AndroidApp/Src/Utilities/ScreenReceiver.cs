using Android.Content;
using Xamarin.Essentials;

namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// Keeps whether the screen is off for the session timer (BaseActivity and SessionActivity register it for SCREEN_ON and SCREEN_OFF).
	/// </summary>
	public class ScreenReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			if (intent.Action == Intent.ActionScreenOff)
			{
				Preferences.Set(AndroidConstants.SCREEN_ON_OFF_KEY, true);
			}
			else if (intent.Action == Intent.ActionScreenOn)
			{
				Preferences.Set(AndroidConstants.SCREEN_ON_OFF_KEY, false);
			}
		}
	}
}
