/*
 * Brings this object to the front when a selected scene's name matches the object's name.
 */
using UnityEngine;

public class TELROZOTavernMask : MonoBehaviour
{
	void Start()
	{
        TELROZOEvents.Instance.onSelectScene += ShowScene;
    }

    void ShowScene(eTELROZOLevelNames level)
    {
        if (name == level.ToString())
        {
            transform.SetAsLastSibling();
        }
    }
}
