/*
 * Animates the taking of a ball. The finger moves toward the ball, and once its trigger touches a
 * collider parented to that ball, it travels back carrying the ball with it. Near its starting
 * height it destroys both itself and the ball.
 */
using UnityEngine;

public class FingerScript : MonoBehaviour {

    GameObject _target;
    Transform _targetTrns;
    Transform _trns;

    Vector3 _startPosition;

    bool _isOn;
    bool _targetReached;

    Vector3 _targetPosition;

	private void Awake()
    {
        _trns = transform;
    }

    public void SetTarget(GameObject target)
    {
        _target = target;
        _targetTrns = target.transform;
        _isOn = true;
        _startPosition = _trns.position;
        _targetPosition = _targetTrns.position;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        Transform parent = coll.transform.parent;
        if (!parent)
            return;
        GameObject parGO = parent.gameObject;
        if (!parGO)
            return;
        if (parGO == _target)
            _targetReached = true;
    }

    private void Update()
    {
        if (!_isOn)
            return;
        if(_targetReached)
        {
            // Each frame moves by the whole start-to-target offset times deltaTime, so each leg
            // takes about one second whatever the distance.
            Vector3 delta = (_targetPosition - _startPosition) * Time.deltaTime;
            Vector3 pos = _trns.position - delta;
            _trns.position = pos;
            _targetTrns.position = pos;
            // The return ends when |y| comes within 0.1 of the start's |y|; for example, with a
            // start y of -3 it ends once y reaches -2.9.
            if(Mathf.Abs(_trns.position.y) + 0.1f >= Mathf.Abs(_startPosition.y))
            {
                Destroy(_target.gameObject);
                Destroy(this.gameObject);
            }
        }
        else
        {
            Vector3 delta = (_targetPosition - _startPosition) * Time.deltaTime;
            Vector3 pos = _trns.position + delta;
            _trns.position = pos;
        }
    }
}
