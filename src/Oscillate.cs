/*
 * Moves the object back and forth along axis around its starting local position, as a sine wave or
 * a linear ping-pong, with frequency acting as the period in seconds.
 */
using UnityEngine;

public class Oscillate : MonoBehaviour {
	public enum OscillateType {
		Sin = 0,
		PingPong = 1
	}

	public Vector3 axis;
	public float amplitude;
	public float frequency;
	public float offset;
	public OscillateType oscillateType = OscillateType.Sin;

	Vector3 startingPosition;

	// Use this for initialization
	void Start()
	{
		startingPosition = transform.localPosition;
	}

	// Update is called once per frame
	void Update()
	{
		if(oscillateType == OscillateType.Sin) {
			// Phase is the elapsed fraction of the current period plus offset: with frequency 2 at
			// 3 s it is 0.5, so the sine is 0.
			transform.localPosition = startingPosition + axis * Mathf.Sin(2 * Mathf.PI * (offset + Time.time % frequency / frequency)) * amplitude;
		} else {
			// PingPong runs from 0 to frequency, so this term spans -frequency to frequency, and
			// dividing by frequency keeps the swing within plus or minus amplitude.
			transform.localPosition = startingPosition + axis * (-frequency + 2 * Mathf.PingPong(Time.time, frequency))*amplitude/frequency;
		}
	}
}
