/*
 * Hides the child sprites once the line moves past z = -22. While hidden, SetPosition either parks
 * it at z = -25 or brings it back at z = 1 with its sprites shown again.
 */
using UnityEngine;

public class CenterLine : MonoBehaviour {

	public Transform tr;
	SpriteRenderer[] renderers;

	bool isHidden = false;

	void Awake()
	{
		tr = transform;
		renderers = GetComponentsInChildren<SpriteRenderer> ();
	}

	void Update()
	{
		if (tr.position.z < -22) {
			ToggleRendering (false);
		}
	}

	public void SetPosition(bool isAppearing)
	{
		if (isHidden) {
			if (isAppearing) {
				tr.position = new Vector3 (tr.position.x, tr.position.y, -25f);
			} else {
				tr.position = new Vector3 (tr.position.x, tr.position.y, 1f);
				ToggleRendering (true);
			}
		}
	}

	public void ResetPosition()
	{
		ToggleRendering (false);
	}

	void ToggleRendering(bool on)
	{
		isHidden = !on;
		for (int i = 0; i < renderers.Length; i++) {
			renderers [i].enabled = on;
		}
	}
}
