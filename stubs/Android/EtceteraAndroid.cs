// Stand-in for the Etcetera Android plugin: native alerts, the e-mail composer, the progress dialog
// and saving an image to the gallery. The device UI is not rebuilt: each call prints what the device
// would show, the shown alert is remembered so the host can press one of its buttons, and the gallery
// is a folder under the host's data root.

using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	static string shownAlertTitle;
	static List<string> shownAlertButtons;

	// Title of the alert on screen, or null when none is shown.
	public static string ShownAlertTitle
	{
		get { return shownAlertTitle; }
	}

	public static void showAlert(string title, string message, string button)
	{
		ShowAlert(title, message, new string[] { button });
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		ShowAlert(title, message, new string[] { positiveButton, negativeButton });
	}

	static void ShowAlert(string title, string message, string[] buttons)
	{
		shownAlertTitle = title ?? string.Empty;
		shownAlertButtons = new List<string>(buttons);
		string line = "[alert] " + title + ": " + message;
		foreach (string button in buttons)
			line += " [" + button + "]";
		EngineHost.Log(line);
	}

	// Host hook: the user presses the button with this label on the shown alert. The alert closes and
	// EtceteraAndroidManager.alertButtonClickedEvent is raised with the label.
	public static bool PressAlertButton(string label)
	{
		if (shownAlertTitle == null || shownAlertButtons == null || !shownAlertButtons.Contains(label))
		{
			EngineHost.Log("[alert] no button " + label);
			return false;
		}
		shownAlertTitle = null;
		shownAlertButtons = null;
		EngineHost.Log("[alert] pressed " + label);
		EtceteraAndroidManager.RaiseAlertButtonClicked(label);
		return true;
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		showEmailComposer(toAddress, subject, text, isHTML, null);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
	{
		string line = "[email] to " + toAddress + ", subject " + subject;
		if (!string.IsNullOrEmpty(attachmentFilePath))
		{
			if (File.Exists(attachmentFilePath))
				line += ", attachment " + attachmentFilePath + " (" + new FileInfo(attachmentFilePath).Length + " bytes)";
			else
				line += ", attachment " + attachmentFilePath + " (missing)";
		}
		EngineHost.Log(line);
	}

	public static void showProgressDialog(string title, string message)
	{
		EngineHost.Log("[progress] \"" + title + "\" \"" + message + "\"");
	}

	// Copies the image at imagePath into the gallery folder as TITLE.png. Returns whether it was saved.
	public static bool saveImageToGallery(string imagePath, string title)
	{
		if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
		{
			EngineHost.Log("[gallery] no image " + imagePath);
			return false;
		}
		string fileName = title ?? string.Empty;
		foreach (char c in Path.GetInvalidFileNameChars())
			fileName = fileName.Replace(c, '_');
		string folder = Path.Combine(EngineHost.DataRoot, "gallery");
		Directory.CreateDirectory(folder);
		string target = Path.Combine(folder, fileName + ".png");
		File.Copy(imagePath, target, true);
		EngineHost.Log("[gallery] saved " + title + " (" + new FileInfo(target).Length + " bytes)");
		return true;
	}
}
