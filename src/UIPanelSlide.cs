using System;
using System.Collections;
using UnityEngine;

// Slides a panel in from hidden_offset to where it was placed, or back out, and tells when it is out.
public class UIPanelSlide : MonoBehaviour
{
	public Vector3 hidden_offset = new Vector3(0f, -2000f, 0f);
	public float slide_time = 0.3f;
	public Action onFinshSlideOut;

	Vector3 shown_position;
	bool placed;

	public void SlideIn()
	{
		StopAllCoroutines();
		StartCoroutine(Slide(true));
	}

	public void SlideOut()
	{
		StopAllCoroutines();
		StartCoroutine(Slide(false));
	}

	IEnumerator Slide(bool slide_in)
	{
		if (!placed)
		{
			shown_position = transform.localPosition;
			placed = true;
		}
		Vector3 from = slide_in ? shown_position + hidden_offset : transform.localPosition;
		Vector3 to = slide_in ? shown_position : shown_position + hidden_offset;
		for (float t = 0f; t < 1f; t += Time.deltaTime / slide_time)
		{
			transform.localPosition = Vector3.Lerp(from, to, t);
			yield return null;
		}
		transform.localPosition = to;
		if (!slide_in && null != onFinshSlideOut)
		{
			onFinshSlideOut();
		}
	}
}
