/*
 * Drives one flickable ball on a top-down board. While the ball is held, it follows the pointer,
 * and the first zone change accepted by SetBallState releases it with an impulse taken from the
 * last drag movement. Once the ball is moving, Update waits for it to stop and then reports to
 * GameManagerScript, which scores it, hands it to a side, or passes the turn. TopOwner mirrors
 * which zones count for the ball's owner.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BallScript : MonoBehaviour {
    private const float DragCoef = 1;
    private BallState _curState;
    private int _stillFrameCount;
    /// <summary>
    /// Starts true so that Update ignores the ball until SetBallState marks it as moving;
    /// OnBallStoped sets it back, so each stop is reported once.
    /// </summary>
    private bool _isStay = true;

    public int BallIndex;
    public Sprite[] BallSprites;
    SpriteRenderer _render;
    Transform _trns;
    Camera _mainCam;

    float _mass;
    float _linearDrag;

    Rigidbody2D _rig;

    public bool TopOwner;
    bool _isCurrentBall;
    /// <summary>
    /// Zones resolved in SetParams: _pointState scores for the owner, _enemyTake gives the ball to
    /// the other side, and _playerTake returns it to the owner.
    /// </summary>
    BallState _pointState;
    BallState _enemyTake;
    BallState _playerTake;
    bool _isPoint;

    Vector2 _lastPosition;
    Vector2 _distanceDelta;


    private void Awake()
    {
        _render = GetComponent<SpriteRenderer>();
        _mainCam = Camera.main;
        _trns = transform;
    }

    private void Start()
    {
        SetParams();
        InitRig();
    }

    private void Update()
    {
        if (_isStay)
            return;
        // The test is for exactly zero speed, so a ball that is still creeping does not end its
        // move.
        if (_rig.velocity.magnitude == 0)
            OnBallStoped();
    }

    private void OnMouseDown()
    {
        // Input counts only before release (state CanMove) and while the game is not paused at
        // timeScale 0.
        if (_curState != BallState.CanMove || Time.timeScale == 0)
            return;
        _lastPosition = _trns.position;
        _distanceDelta = Vector2.zero;
    }

    private void OnMouseDrag()
    {
        if (_curState != BallState.CanMove || Time.timeScale == 0)
            return;
        Vector2 pos = _mainCam.ScreenToWorldPoint(Input.mousePosition);
        _trns.position = pos;
        // While the pointer rests, the previous frame's delta is kept, so a short pause keeps the
        // flick. The still count is cleared only when it reaches 15, and that frame zeroes the
        // delta, so holding still long enough cancels the throw.
        if ((Vector2)_trns.position == _lastPosition)
        {
            _stillFrameCount++;
            if (_stillFrameCount >= 15)
            {
                _stillFrameCount = 0;
                _distanceDelta = (Vector2)_trns.position - _lastPosition;
            }
        }
        else
            _distanceDelta = (Vector2)_trns.position - _lastPosition;
        _lastPosition = _trns.position;
    }

    private void OnMouseUp()
    {
        if (_curState != BallState.CanMove || Time.timeScale == 0)
            return;
        Release();
    }

    private void Release()
    {
        // The flick impulse is the last per-frame drag delta scaled by 200, e.g. a 0.05 unit move
        // gives an impulse of 10; it is spent, so a zone entered after mouse-up adds nothing.
        _rig.AddForce(_distanceDelta * 200, ForceMode2D.Impulse);
        _distanceDelta = Vector2.zero;
    }

    private void OnBallStoped()
    {
        _isStay = true;
        if (_curState == _pointState)
        {
            _isPoint = true;
            GameManagerScript.Instance.SetScore(1, TopOwner);
        }
        else if (_curState == _enemyTake)
            GameManagerScript.Instance.TakeBall(gameObject, !TopOwner);
        else if (_curState == _playerTake)
            GameManagerScript.Instance.TakeBall(gameObject, TopOwner);
        // Only the ball spawned for this turn passes the turn; other balls that are knocked to a
        // stop only score or change hands.
        if (_isCurrentBall)
        {
            _isCurrentBall = false;
            GameManagerScript.Instance.SwitchTurn();
        }
    }

    #region Движение и направления

    private void SetParams()
    {
        _curState = BallState.CanMove;
        // A bottom ball (TopOwner false) scores in FarEnemySide, goes to the opponent in
        // NearEnemySide, and returns home in NearPlayerSide; a top ball mirrors this.
        _pointState = (TopOwner) ? BallState.FarPlayerSide : BallState.FarEnemySide;
        _enemyTake = (TopOwner) ? BallState.NearPlayerSide : BallState.NearEnemySide;
        _playerTake = (TopOwner) ? BallState.NearEnemySide : BallState.NearPlayerSide;
        _linearDrag = DragCoef;
        // With the same drag impulse, index 2 at mass 3 gets four times the velocity change of
        // index 0 at mass 12.
        switch (BallIndex)
        {
            case 0: _mass = 12; break;
            case 1: _mass = 8; break;
            case 2: _mass = 3; break;
        }
    }

    public void SetCurrent()
    {
        _isCurrentBall = true;
    }

    public enum BallState
    {
        CanMove,
        NearPlayerSide,
        FarPlayerSide,
        FarEnemySide,
        NearEnemySide
    }

    private void InitRig()
    {
        _rig = GetComponent<Rigidbody2D>();
        _rig.mass = _mass;
        _rig.drag = _linearDrag;
        // Rotation is frozen and gravity is off so the ball only slides on the board.
        _rig.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        _rig.fixedAngle = true;
        _rig.gravityScale = 0;
    }

    public void SetBallState(BallState state)
    {
        if (_curState == BallState.CanMove)
        {
            // While the ball is still held, entering the owner's own near zone is ignored, so its
            // start area does not release it.
            if ((state == BallState.NearPlayerSide && !TopOwner) || (state == BallState.NearEnemySide && TopOwner))
                return;
        }
        // Dragging across the first accepted zone boundary is what throws the ball; leaving
        // CanMove also shuts off the mouse handlers.
        if (_curState == BallState.CanMove)
            Release();
        // A ball that scored and is then knocked into another zone gives its point back, e.g. a
        // score of 3 drops to 2.
        if (_isPoint && state != _pointState)
        {
            _isPoint = false;
            GameManagerScript.Instance.SetScore(-1, TopOwner);
        }
        _isStay = false;
        _curState = state;
        switch (_curState)
        {
            case BallState.FarPlayerSide: OnFarPlayerEnter(); break;
            case BallState.FarEnemySide: OnFarEnemyEnter(); break;
            case BallState.NearPlayerSide: OnNearPlayerEnter(); break;
            case BallState.NearEnemySide: OnNearEnemyEnter(); break;
        }
    }

    private void OnFarPlayerEnter()
    {
        // Sprite 1 marks the ball inside its owner's scoring zone; other zones show sprite 0.
        if (TopOwner)
            _render.sprite = BallSprites[1];
        else
            _render.sprite = BallSprites[0];
    }

    private void OnNearPlayerEnter()
    {
        _render.sprite = BallSprites[0];
    }

    private void OnFarEnemyEnter()
    {
        if (TopOwner)
            _render.sprite = BallSprites[0];
        else
            _render.sprite = BallSprites[1];
    }

    private void OnNearEnemyEnter()
    {
        _render.sprite = BallSprites[0];
    }

    #endregion
}
