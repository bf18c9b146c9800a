/*
 * Clicking sends this option's index up the hierarchy to ChosenResponse.
 */
using UnityEngine;
using UnityEngine.UI;

public class TELROZODialogueButton : MonoBehaviour
{
	public Text text;
	public int index;
	public void OnClicked ()
	{
		SendMessageUpwards ("ChosenResponse", index);
	}
}
