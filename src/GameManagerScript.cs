/*
 * Runs turns and the tally. Each turn spawns a random ball prefab from the playing side's
 * remaining stock. Balls report back through the static Instance to score points, pass the turn or
 * be taken, and the game ends when both stocks are empty. Both ball panels are redrawn after each
 * stock change.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour {
    const int StartBallsCount = 6;

    public static GameManagerScript Instance;

    public Text BotScore;
    public Text TopScore;

    public BallsIndicatorScript BotBallsPanel;
    public BallsIndicatorScript TopBallsPanel;

    public Object[] TopBallsPref;
    public Object[] BotBallsPref;
    public Object[] FingersPref;

    public Transform BotSpot;
    public Transform TopSpot;

    bool _isTopTurn;

    int _topScore;
    int _botScore;

    int _topBalls;
    int _botBalls;

    private void Awake()
    {
        // Set in Awake so that balls spawned from Start onward can reach it.
        Instance = this;
    }

    private void Start()
    {
        InitParams();
        // _isTopTurn starts false, so the bottom side plays first.
        StartTurn(_isTopTurn);
    }

    private void InitParams()
    {
        _topBalls = StartBallsCount;
        _botBalls = StartBallsCount;
        BotBallsPanel.SetBalls(_botBalls);
        TopBallsPanel.SetBalls(_topBalls);
    }

    private void StartTurn(bool isTop)
    {
        // Checked first so that the mutual recursion with SwitchTurn ends: a side without balls
        // passes, and with both sides empty the game ends.
        if (_topBalls <= 0 && _botBalls <= 0)
        {
            GameMenu.Instance.OnEnd(true, _botScore, _topScore);
            return;
        }
        if (isTop)
        {
            if (_topBalls <= 0)
            {
                SwitchTurn();
                return;
            }
            // The stock drops on spawn, and SetCurrent marks the ball whose stop passes the turn.
            _topBalls--;
            GameObject obj = Instantiate(TopBallsPref[UnityEngine.Random.Range(0, TopBallsPref.Length)])as GameObject;
            obj.transform.position = TopSpot.position;
            BallScript ballScript = obj.GetComponent<BallScript>();
            ballScript.SetCurrent();
        }
        else
        {
            if (_botBalls <= 0)
            {
                SwitchTurn();
                return;
            }
            _botBalls--;
            GameObject obj = Instantiate(BotBallsPref[UnityEngine.Random.Range(0, BotBallsPref.Length)]) as GameObject;
            obj.transform.position = BotSpot.position;
            BallScript ballScript = obj.GetComponent<BallScript>();
            ballScript.SetCurrent();
        }
        BotBallsPanel.SetBalls(_botBalls);
        TopBallsPanel.SetBalls(_topBalls);
    }

    public void SwitchTurn()
    {
        _isTopTurn = !_isTopTurn;
        StartTurn(_isTopTurn);
    }

    public void TakeBall(GameObject ball, bool isTop)
    {
        // A taken ball goes back into that side's stock; for example, bottom with 2 left goes to
        // 3.
        if (isTop)
            _topBalls++;
        else
            _botBalls++;
        // The collider is turned off while the finger, spawned 2 units above the ball for top or
        // below it for bottom, carries the ball away; prefab 1 is the top finger.
        ball.GetComponent<Collider2D>().enabled = false;
        GameObject obj = Instantiate(FingersPref[(isTop) ? 1 : 0]) as GameObject;
        Vector3 pos = ball.transform.position;
        pos.y += (isTop)? 2 : -2;
        obj.transform.position = pos;
        obj.GetComponent<FingerScript>().SetTarget(ball);
        BotBallsPanel.SetBalls(_botBalls);
        TopBallsPanel.SetBalls(_topBalls);
    }

    public void SetScore(int score, bool isTop)
    {
        // score is a delta: BallScript passes 1 to award a point and -1 to undo one.
        if (isTop)
            _topScore += score;
        else
            _botScore += score;
        BotScore.text = _botScore.ToString();
        TopScore.text = _topScore.ToString();
    }
}
