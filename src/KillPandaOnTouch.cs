/*
 * Kills any Panda whose object collides with this object.
 */
using UnityEngine;

public class KillPandaOnTouch : MonoBehaviour {

	void OnCollisionEnter(Collision info){
		Panda p = info.gameObject.GetComponent(typeof(Panda)) as Panda;
		if(p != null)
			p.Kill();
	}
}
