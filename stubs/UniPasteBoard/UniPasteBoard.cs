// Stand-in for the clipboard plug-in: holds the clipboard string, which the host can read and print.
public static class UniPasteBoard
{
	static string clipboard = string.Empty;

	public static void SetClipBoardString(string text)
	{
		clipboard = text;
		UnityEngine.Debug.Log("[clipboard]\n" + text);
	}

	public static string GetClipBoardString()
	{
		return clipboard;
	}
}
