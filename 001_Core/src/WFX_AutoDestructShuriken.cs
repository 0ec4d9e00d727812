/*
 * Checks the attached ParticleSystem every half second after each enable. Once neither the system
 * nor its child systems are alive, it deactivates or destroys the GameObject and stops checking.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;

	void OnEnable () {
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive () {
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if(!GetComponent<ParticleSystem>().IsAlive(true)) {
				if(OnlyDeactivate) {
					this.gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(this.gameObject); 
				break;
			}
		}
	}
}
