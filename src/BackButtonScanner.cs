/*
 * Keeps one scanner alive across scene loads and turns Escape presses into
 * TELROZOEvents.OnBackEvent, at most once every 0.1 seconds. While a TELROZOShamusDialogue exists,
 * a press is passed on only when current_focus is the IAP screen.
 */
using UnityEngine;

public class BackButtonScanner : MonoBehaviour {
    public static eBackButtonFocus current_focus;
    private static BackButtonScanner _instance;

    void Awake () {
        if (null == _instance)
            _instance = this;

        DontDestroyOnLoad(gameObject);

        // Destroys the game object of every other scanner found, so the one running this Awake is
        // left.
        BackButtonScanner[] scanners = FindObjectsOfType<BackButtonScanner>();
        if(scanners.Length > 1) {
            for(int i = 0; i < scanners.Length; i++) {
                if (scanners[i] != this) {
                    Destroy(scanners[i].gameObject);
                }
            }
        }
    }
	
    float next_back_allowed_at;

    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape) && Time.time > next_back_allowed_at) {

            if (null == FindObjectOfType<TELROZOShamusDialogue>()) {
                TELROZOEvents.OnBackEvent();
            } else if (current_focus == eBackButtonFocus.IAPScreen) {
                TELROZOEvents.OnBackEvent();
            }

            // Debounce: a second press within 0.1 seconds of game time is ignored.
            next_back_allowed_at = Time.time + .1f;
        }
	}
}
