// Stand-in for the MBS screen fader: fades its Graphic's alpha to clear (FadeIn) or opaque (FadeOut)
// over fade_time seconds, then raises onFadedIn / onFadedOut. It starts opaque and fades in by itself.
using System;
using UnityEngine;
using UnityEngine.UI;

public class mbsScreenFader : MonoBehaviour
{
	public float fade_time = 0.5f;
	public Action onFadedIn, onFadedOut;
	float alpha = 1f, target;
	bool fading;

	void Awake() { FadeIn(); }

	public void FadeIn() { target = 0f; fading = true; }
	public void FadeOut() { target = 1f; fading = true; }

	void Update()
	{
		if (!fading) return;
		float step = Time.deltaTime / fade_time;
		alpha = target > alpha ? Math.Min(target, alpha + step) : Math.Max(target, alpha - step);
		Graphic g = GetComponent<Graphic>();
		if (g != null)
		{
			Color c = g.color;
			c.a = alpha;
			g.color = c;
		}
		if (alpha != target) return;
		fading = false;
		Action done = target == 0f ? onFadedIn : onFadedOut;
		if (done != null) done();
	}
}
