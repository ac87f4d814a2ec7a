/*
 * Steers an AI paddle along a fixed y. Think predicts where each attractor from SimulationManager
 * will cross the paddle's height and picks the earliest crossing. It then shifts toward the
 * time-weighted average of all crossings, sets targetPosition and reschedules itself. FixedUpdate
 * eases the paddle toward that target. The Think loop starts only from SetDifficulty, which also
 * sets the think interval and easing speed.
 */
using UnityEngine;

public class PongAI : MonoBehaviour
{
    public float xBounceMin;
    public float xBounceMax;
    private float paddleY;

    private Vector3 targetPosition;

    private float paddleHalfWidth = 2f;
    private float averageXPos;
    private float imminentPos;
    private float lerpSpeed;
    private float minThinkTime;
    private float maxThinkTime;

    void Start()
    {
        targetPosition = transform.position;
        paddleY = transform.position.y;

        Destroy(transform.Find("PaddleButton").gameObject);
    }

    void FixedUpdate()
    {
        // Moves a fixed fraction of the remaining gap each step: a 0.02 s step at lerpSpeed 10
        // covers 20%.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.fixedDeltaTime * lerpSpeed);
    }

    private void Think()
    {
        // get pandas from the SimulationManager
        System.Collections.Generic.List<Attractor> attractors = SimulationManager.GetInstance().GetAttractors();

        float xPos = 0f;
        float normConst = 0f;

        float bestTime = float.PositiveInfinity;
        averageXPos = 0f;

        foreach (Attractor a in attractors)
        {
            // Time until reaching the paddle's height; negative means moving away, and zero
            // vertical speed gives infinity, which never arrives and is skipped.
            float time = (paddleY - a.cachedTransform.position.y) / a.cachedRigidbody.velocity.y;

            if (time > 0f && !float.IsInfinity(time)) // only if ur moving towards it
            {
                float finalXPos = a.cachedTransform.position.x + (time * a.cachedRigidbody.velocity.x);

                bool shouldBounce = true;

                // Reflects the predicted x off the side limits until it lands inside: with
                // xBounceMin −5, x −7 becomes −3, and the loop repeats for several reflections.
                while (shouldBounce)
                {
                    if (finalXPos < xBounceMin)
                    {
                        finalXPos = xBounceMin + (xBounceMin - finalXPos);
                    }
                    else if (finalXPos > xBounceMax)
                    {
                        finalXPos = xBounceMax - (finalXPos - xBounceMax);
                    }
                    else
                    {
                        shouldBounce = false;
                    }
                }

                // Nearer crossings weigh more: a time of 1 gives weight 1, and a time of 2 gives
                // 0.25.
                float norm = 1f / (time * time);
                normConst += norm;

                if (time < bestTime)
                {
                    xPos = finalXPos;
                    bestTime = time;
                }

                averageXPos += (finalXPos * norm);
            }
        }

        imminentPos = xPos;

        // Divides by 1 when no attractor is approaching, which leaves the average at 0.
        averageXPos /= (normConst > 0f ? normConst : 1f);

        // Shifts the paddle centre half a width toward the weighted average, so the earliest
        // crossing meets one end and the rest of the paddle covers later ones.
        if (averageXPos < xPos)
        {
            xPos -= paddleHalfWidth;
        }
        else if (averageXPos > xPos)
        {
            xPos += paddleHalfWidth;
        }

        // Keeps the whole paddle inside the side limits.
        xPos = Mathf.Clamp(xPos, xBounceMin + paddleHalfWidth, xBounceMax - paddleHalfWidth);

        if (attractors.Count == 1)
        {
            targetPosition.x += (xPos > 0f ? -paddleHalfWidth : paddleHalfWidth);
        }

        targetPosition = new Vector3(xPos, paddleY, 0f);

        Invoke("Think", Random.Range(minThinkTime, maxThinkTime));
    }

    public void SetDifficulty(float v)
    {
        // v 0 thinks every 1–2 s with lerpSpeed 3; v 1 thinks every 0.2–0.4 s with lerpSpeed 10.
        minThinkTime = Mathf.Lerp(1f, 0.2f, v);
        maxThinkTime = Mathf.Lerp(2f, 0.4f, v);
        lerpSpeed = Mathf.Lerp(3f, 10f, v);

        // Cancels the pending Think so repeated calls do not stack loops.
        CancelInvoke("Think");

        Think();
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying) return;

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(new Vector3(averageXPos, paddleY, 0f), 0.5f);

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(new Vector3(imminentPos, paddleY, 0f), 0.5f);
    }
}
