/*
 * While a non-kinematic object tagged Bullet is inside this trigger, predicts its x a quarter
 * second ahead and sends ScaredTriggerStraight upward if that x is within 0.5 of this one,
 * otherwise Left or Right.
 */
using UnityEngine;

public class ScaredTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider info)
    {
        CheckCollider(info);
    }

    void OnTriggerStay(Collider info)
    {
        CheckCollider(info);
    }

    void CheckCollider(Collider info)
    {
        if (info.gameObject.CompareTag("Bullet") && !info.rigidbody.isKinematic)
        {
            Vector3 infoPos = info.transform.position;
            float offsetX = infoPos.x + (info.rigidbody.velocity.x * 0.25f);
            // Example: own x 0, bullet at x 1 moving at −2 is predicted at 0.5, so dirX is −0.5
            // and Right is sent.
            float dirX = transform.position.x - offsetX;

            if (Mathf.Abs(dirX) < 0.5f)
            {
                SendMessageUpwards("ScaredTriggerStraight");
            }
            else
            {
                if (dirX > 0f)
                {
                    SendMessageUpwards("ScaredTriggerLeft");
                }
                else
                {
                    SendMessageUpwards("ScaredTriggerRight");
                }
            }
        }
    }
}
