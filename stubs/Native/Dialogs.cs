// Stand-in for the native pop-ups: every dialog and message is recorded and printed; a yes/no dialog
// is answered on the next frame with AndroidDialog.Answer (the positive button unless the host sets it).
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

public enum IOSDialogResult { YES, NO, DECLINED }

public class AndroidDialog : MonoBehaviour
{
	public static AndroidDialogResult Answer = AndroidDialogResult.YES;
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		NativeCalls.Record("dialog '" + title + "': " + message + " [" + yes + "] [" + no + "]");
		return new GameObject("AndroidDialog").AddComponent<AndroidDialog>();
	}

	void Update()
	{
		NativeCalls.Record("dialog answered " + Answer);
		if (ActionComplete != null)
			ActionComplete(Answer);
		Destroy(gameObject);
	}
}

public static class AndroidMessage
{
	public static void Create(string title, string message, string ok = "OK")
	{
		NativeCalls.Record("message '" + title + "': " + message + " [" + ok + "]");
	}
}

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
		NativeCalls.Record("message '" + title + "': " + message);
	}
}
