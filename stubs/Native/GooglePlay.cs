// Stand-in for the Google Play games plug-in: signing in connects at once as the machine's user;
// achievements unlocked are recorded and printed.
using System;
using System.Collections.Generic;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public enum GP_ConnectionResultCode { SUCCESS, CANCELED }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState State { get; private set; }
	public static event Action<GPConnectionState> ActionConnectionStateChanged;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public void Connect()
	{
		SetState(GPConnectionState.STATE_CONNECTED);
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
	}

	public void Disconnect()
	{
		SetState(GPConnectionState.STATE_DISCONNECTED);
	}

	static void SetState(GPConnectionState state)
	{
		State = state;
		NativeCalls.Record("google play: " + state);
		if (ActionConnectionStateChanged != null)
			ActionConnectionStateChanged(state);
	}
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayResult
{
	public bool IsSucceeded;
	public string Message;
}

public class GooglePlayer
{
	public string playerId;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;

	public readonly List<string> Achievements = new List<string>();

	public string currentAccount { get { return Environment.UserName; } }
	public GooglePlayer player { get { return new GooglePlayer { playerId = currentAccount }; } }

	/// <summary>
	/// Always SUCCESS in this stub; the real call reports whether Google Play services are
	/// installed and usable on the device.
	/// </summary>
	public GP_ConnectionResultCode GetPlayServicesStatus()
	{
		return GP_ConnectionResultCode.SUCCESS;
	}

	/// <summary>
	/// This stub answers at once from the local list, always with success; the real plug-in loads
	/// the achievements from Google Play and can fail.
	/// </summary>
	public void LoadAchievements()
	{
		if (ActionAchievementsLoaded != null)
			ActionAchievementsLoaded(new GooglePlayResult { IsSucceeded = true, Message = Achievements.Count + " unlocked" });
	}

	public void UnlockAchievementById(string id)
	{
		if (!Achievements.Contains(id))
			Achievements.Add(id);
		NativeCalls.Record("google play: achievement unlocked " + id);
	}

	public void ShowAchievementsUI()
	{
		NativeCalls.Record("google play: achievements shown (" + string.Join(", ", Achievements) + ")");
	}
}
