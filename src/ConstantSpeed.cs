/*
 * Each physics step rescales a non-kinematic rigidbody's velocity to constantSpeed, keeping its
 * direction; kinematic bodies are untouched.
 */
using UnityEngine;

public class ConstantSpeed : MonoBehaviour
{
    public float constantSpeed;
    private Rigidbody cachedRigidbody;

    void Start()
    {
        cachedRigidbody = rigidbody;
    }

    void FixedUpdate()
    {
        if (!cachedRigidbody.isKinematic)
        {
            cachedRigidbody.velocity = cachedRigidbody.velocity.normalized * constantSpeed;
        }
    }
}
