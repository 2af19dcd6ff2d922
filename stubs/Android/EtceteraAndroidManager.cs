// Stand-in for the Etcetera Android plugin's event manager: raises alertButtonClickedEvent with the
// label of the alert button the user pressed (the host presses it through EtceteraAndroid).

using System;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void RaiseAlertButtonClicked(string label)
	{
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(label);
	}
}
