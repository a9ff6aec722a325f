/*
 * Moves a flock to a given spot and starts each chicken running in a random heading.
 */
using UnityEngine;

public class Chickens : MonoBehaviour {

	public Animator[] chickenAnims;
	public Transform[] chickenTr = new Transform[4];

	void Start () {
		for (int i = 0; i < chickenAnims.Length; i++) {
			chickenTr[i] = chickenAnims[i].transform;
		}
	}

	public void GoChickenGo(Vector3 position)
	{
		transform.position = position;
		// Needs chickenAnims to have at least as many entries as chickenTr.
		for (int i = 0; i < chickenTr.Length; i++) {
			chickenTr [i].eulerAngles = new Vector3 (0, Random.Range (0f, 360f), 0f);
			chickenAnims [i].SetTrigger ("GoChicken");
		}
	}
}
