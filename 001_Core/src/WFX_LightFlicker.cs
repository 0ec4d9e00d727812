/*
 * Toggles the attached Light on and off forever, counting frame deltas down from time between
 * toggles. Start begins the loop once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {
	float timer;
	public float time = 0.05f;

	void Start () {
		timer = time;
		StartCoroutine("Flicker");
	}

	IEnumerator Flicker() {
		while(true) {
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;

			//Sleep
			do {
				timer -= Time.deltaTime;
				yield return null;
			}
			while(timer>0);

			timer = time;
		}
	}
}
