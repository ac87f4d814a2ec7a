/*
 * When another collider enters this trigger, raises its ConstantSpeed by speedupOnCollideAmount,
 * capped at maxSpeed; colliders without ConstantSpeed are ignored.
 */
using UnityEngine;

public class IncreaseConstantSpeedOnCollide : MonoBehaviour
{
    public float speedupOnCollideAmount;
    public float maxSpeed;

    void OnTriggerEnter(Collider info)
    {
        ConstantSpeed speedTrigger = (ConstantSpeed)info.gameObject.GetComponent(typeof(ConstantSpeed));

        if (speedTrigger != null)
        {
            speedTrigger.constantSpeed += speedupOnCollideAmount;
            // Example: 9 plus 2 with maxSpeed 10 ends at 10.
            speedTrigger.constantSpeed = Mathf.Min(speedTrigger.constantSpeed, maxSpeed);
        }
    }
}
