using UnityEngine;

public class StickPandaOnTouch : MonoBehaviour {

	void OnCollisionEnter(Collision info)
	{
		Panda p = (Panda) info.gameObject.GetComponent(typeof(Panda));
		if(p != null)
		{
			// weaken panda outgoing connection strength when it arrives
			p.outgoingAttractionStrength *= 0.5f;
			p.Trap(transform);
		}
	}
}
