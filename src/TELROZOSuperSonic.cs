// Rewarded videos through the ad service; the outcome goes out as TELROZOEvents' ad events.
public static class TELROZOSuperSonic
{
	public static bool videos_available
	{
		get { return AdService.IsRewardedVideoAvailable(); }
	}

	public static bool ShowRewardsVideo(string placement = "DefaultRewardedVideo")
	{
		bool shown = AdService.ShowRewardedVideo(placement, OnVideoFinished);
		if (!shown)
		{
			OnVideoFinished(false);
		}
		return shown;
	}

	static void OnVideoFinished(bool watched)
	{
		if (watched)
		{
			TELROZOEvents.OnAdDisplayed();
		}
		else
		{
			TELROZOEvents.OnAdDidntPlay();
		}
		TELROZOEvents.OnAdClosed();
	}
}
