/*
 * Each physics step clamps a non-kinematic rigidbody's speed to maxSpeed, keeping its direction;
 * slower bodies are left as they are.
 */
using UnityEngine;

public class LimitSpeed : MonoBehaviour
{
    public float maxSpeed;

    private Rigidbody cachedRigidbody;
    private float maxSpeedSqrd;

    void Start()
    {
        cachedRigidbody = rigidbody;
        // Squared once so FixedUpdate can compare sqrMagnitude without a square root; maxSpeed 5
        // gives 25.
        maxSpeedSqrd = maxSpeed * maxSpeed;
    }

    void FixedUpdate()
    {
        if (!cachedRigidbody.isKinematic)
        {
            float speed = cachedRigidbody.velocity.sqrMagnitude;

            if (speed > maxSpeedSqrd)
            {
                cachedRigidbody.velocity = cachedRigidbody.velocity.normalized * maxSpeed;
            }
        }
    }
}
