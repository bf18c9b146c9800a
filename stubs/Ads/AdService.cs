// Stand-in for the rewarded-video ad network: a video is always on offer (unless the host says none is)
// and "plays" at once, watched to the end, calling back the caller.
using System;
using UnityEngine;

public static class AdService
{
	public static bool RewardedVideoAvailable = true;

	public static bool IsRewardedVideoAvailable()
	{
		return RewardedVideoAvailable;
	}

	// false: no video to show (finished is not called); else finished(true) = watched to the end.
	public static bool ShowRewardedVideo(string placement, Action<bool> finished)
	{
		if (!RewardedVideoAvailable)
			return false;
		Debug.Log("[ads] rewarded video '" + placement + "' watched to the end");
		if (finished != null)
			finished(true);
		return true;
	}
}
