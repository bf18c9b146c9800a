// A screen that offers a rewarded video and listens to TELROZOEvents' ad events while one plays.
public interface ISuperSonicAdHander
{
	void OnAdResponseSetup();
	void OnAdDisplayed();
	void OnAdDidntPlay();
	void OnAdCleanup();
}
