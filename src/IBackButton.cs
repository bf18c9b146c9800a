// A screen that answers TELROZOEvents.onBackEvent while BackButtonScanner.current_focus is its Focus.
public interface IBackButton
{
	void RegisterBackButton();
	void UnregisterBackButton();
	void BackButtonResponse();
}
