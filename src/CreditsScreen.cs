/*
 * Any pointer click on this component destroys the assigned parent_root object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour, IPointerClickHandler
{
	public GameObject parent_root;

	public void OnPointerClick(PointerEventData data)
	{
		Destroy (parent_root);
	}
}
