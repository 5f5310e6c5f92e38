using UnityEngine;

/// <summary>
/// A field zone: hands its state to a ball whose collider enters its trigger.
/// </summary>
public class ZoneScript : MonoBehaviour {
    public BallScript.BallState State;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        BallScript ball = coll.GetComponent<BallScript>();
        if (ball)
            ball.SetBallState(State);
    }
}
