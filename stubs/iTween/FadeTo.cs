// Stand-in for the iTween library's GameObject.FadeTo extension: after the delay, fades the alpha
// of the object's GUITexture, GUIText or SpriteRenderer colour to the given alpha over the given
// time, driven by the engine's frames. A new fade replaces the one still running.
using UnityEngine;

public static class iTweenExtensions {
	public static void FadeTo(this GameObject target, float alpha, float time, float delay) {
		Fade fade = target.GetComponent<Fade>() ?? target.AddComponent<Fade>();
		fade.begin(alpha, time, delay);
	}
}

public class Fade : MonoBehaviour {
	private float from;
	private float to;
	private float time;
	private float delay;
	private float elapsed = -1;

	internal void begin(float alpha, float time, float delay) {
		from = this.alpha(float.NaN);
		to = alpha;
		this.time = time;
		this.delay = delay;
		elapsed = 0;
	}

	private void Update() {
		if(elapsed < 0) {
			return;
		}
		if(elapsed < delay) {
			elapsed += Time.deltaTime;
			from = alpha(float.NaN);
			return;
		}
		elapsed += Time.deltaTime;
		float done = time <= 0 ? 1 : System.Math.Min(1, (elapsed - delay) / time);
		alpha(from + (to - from) * done);
		if(done >= 1) {
			elapsed = -1;
		}
	}

	/// <summary>
	/// Reads the alpha, and sets it unless value is NaN.
	/// </summary>
	private float alpha(float value) {
		GUITexture texture = GetComponent<GUITexture>();
		GUIText text = GetComponent<GUIText>();
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if(!float.IsNaN(value)) {
			if(texture != null) texture.color.a = value;
			if(text != null) text.color.a = value;
			if(sprite != null) sprite.color.a = value;
		}
		return texture != null ? texture.color.a : text != null ? text.color.a : sprite != null ? sprite.color.a : 0;
	}
}
