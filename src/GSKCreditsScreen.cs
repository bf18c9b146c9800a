/*
 * Closes a credits overlay when it is clicked, or when a back event arrives while the shared focus
 * equals Credits. Closing plays the clip named by clip_id, hands focus back to MainMenu,
 * unsubscribes from back events and destroys the parent object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GSKCreditsScreen : MonoBehaviour, IPointerClickHandler, IBackButton
{
    public string clip_id = "QUIT";

    void Start()
    {
        RegisterBackButton();
    }

    public void OnPointerClick(PointerEventData data)
    {
        CloseScreen();
    }

    void CloseScreen()
    {
        TELROZOAudioLoader.Instance.Play(clip_id, AUDIO_FILES.STING);
        UnregisterBackButton();
        Destroy(transform.parent.gameObject);
    }

    public eBackButtonFocus Focus = eBackButtonFocus.Credits;
    public void RegisterBackButton()
    {
        BackButtonScanner.current_focus = Focus;
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {
        // Focus is reset before the null check, so it changes even when the events instance is
        // already gone.
        BackButtonScanner.current_focus = eBackButtonFocus.MainMenu;
        if (null != TELROZOEvents.Instance)
        {
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
        }
    }

    public void BackButtonResponse()
    {
        if (BackButtonScanner.current_focus == Focus)
        {
            CloseScreen();
        }
    }
}
