/*
 * Behaviour whose per-frame update is empty, so it does nothing at runtime.
 */
using UnityEngine;

public class AndroidOnly : MonoBehaviour
{
	void Update() {
	}
}
