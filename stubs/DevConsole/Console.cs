// Stand-in for the in-game developer console plug-in: the console opens and closes.
using UnityEngine;

namespace DevConsole
{
	public static class Console
	{
		public static bool isOpen { get; private set; }

		public static void Open()
		{
			isOpen = true;
			Debug.Log("[console] opened");
		}

		public static void Close()
		{
			isOpen = false;
			Debug.Log("[console] closed");
		}
	}
}
