// Stand-in for the iOS screen recorder and share sheets: recording starts and stops, the share
// dialog and the posts are recorded and answer as done.
using System;
using UnityEngine;

public class ISN_Result
{
	public bool IsSucceeded { get; private set; }

	public ISN_Result(bool succeeded)
	{
		IsSucceeded = succeeded;
	}
}

public class ReplayKitVideoShareResult
{
}

public class ISN_ReplayKit : ISN_Singleton<ISN_ReplayKit>
{
	public static event Action<ISN_Result> ActionRecordStarted;
	public static event Action<bool> ActionRecorderDidChangeAvailability;
	public static event Action<ReplayKitVideoShareResult> ActionShareDialogFinished;

	bool recording;

	/// <summary>
	/// Always true in this stub, while the plug-in reports whether the device's screen recorder is
	/// available.
	/// </summary>
	public bool IsAvailable { get { return true; } }
	public bool IsRecodingAvailableToShare { get; private set; }

	public void StartRecording(bool microphone)
	{
		recording = true;
		IsRecodingAvailableToShare = false;
		NativeCalls.Record("replay: recording started");
		if (ActionRecordStarted != null)
			ActionRecordStarted(new ISN_Result(true));
	}

	public void StopRecording()
	{
		if (!recording)
			return;
		recording = false;
		IsRecodingAvailableToShare = true;
		NativeCalls.Record("replay: recording stopped");
	}

	public void ShowVideoShareDialog()
	{
		NativeCalls.Record("replay: share dialog shown");
		if (ActionShareDialogFinished != null)
			ActionShareDialogFinished(new ReplayKitVideoShareResult());
	}
}

public class IOSSocialManager : ISN_Singleton<IOSSocialManager>
{
	public static event Action<ISN_Result> OnFacebookPostResult, OnTwitterPostResult, OnMailResult;

	public void ShareMedia(string text, Texture2D image)
	{
		NativeCalls.Record("share: " + text);
	}

	public void TwitterPost(string text, string url, Texture2D image)
	{
		NativeCalls.Record("twitter post: " + text);
		if (OnTwitterPostResult != null)
			OnTwitterPostResult(new ISN_Result(true));
	}

	public void FacebookPost(string text, string url, Texture2D image)
	{
		NativeCalls.Record("facebook post: " + text);
		if (OnFacebookPostResult != null)
			OnFacebookPostResult(new ISN_Result(true));
	}
}
