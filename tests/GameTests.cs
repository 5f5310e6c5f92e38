/*
 * Drives the example scene through the engine stub's player loop and checks the game's rules:
 * spawning from each side's supply, scoring and carrying by zone, dragging and flicking, the end
 * of a match, and the ball panel's count.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps one scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Builds example/'s scene with one ball type a side and runs its first frame.
    static GameManagerScript Scene(int botBall, int topBall)
    {
        // timeScale is static and one test sets it to 0, so each scene starts at normal speed.
        Time.timeScale = 1;
        Field.Build();
        GameManagerScript manager = GameManagerScript.Instance;
        // The prefab arrays are narrowed before the first Frame, where the stub calls Start, so
        // every spawned ball uses the chosen entry.
        manager.BotBallsPref = new[] { manager.BotBallsPref[botBall] };
        manager.TopBallsPref = new[] { manager.TopBallsPref[topBall] };
        Player.Frame();
        return manager;
    }

    /// <summary>
    /// The stub appends each new GameObject to its list and searches in that order, so the last
    /// ball found is the newest active one.
    /// </summary>
    static BallScript Newest() => Object.FindObjectsOfType<BallScript>().Last();

    [Fact]
    public void PanelShowsItsCountAfterEachFrame()
    {
        // Clears the objects and input state that earlier tests left in the static scene.
        Player.NewScene();
        BallsIndicatorScript panel = new GameObject().AddComponent<BallsIndicatorScript>();
        panel.BallPrefab = new GameObject();
        // The counts rise and then fall, so the panel must both add and drop children.
        foreach (int count in new[] { 4, 2, 5 })
        {
            panel.SetBalls(count);
            Player.Frame();
            Assert.Equal(count, panel.transform.childCount);
        }
        // No frame follows, so the count must already be 1 when SetBalls returns.
        panel.SetBalls(1);
        Assert.Equal(1, panel.transform.childCount);
    }

    [Fact]
    public void StartSpawnsTheBottomBallFromItsSupply()
    {
        GameManagerScript manager = Scene(0, 0);
        Assert.Equal(5, manager.BotBallsPanel.transform.childCount);
        Assert.Equal(6, manager.TopBallsPanel.transform.childCount);
        Assert.Equal(manager.BotSpot.position, Newest().transform.position);
    }

    [Fact]
    public void BallInTheFarZoneScoresUntilPushedOut()
    {
        GameManagerScript manager = Scene(0, 0);
        BallScript ball = Newest();
        Field.Flick(0.2f);
        Assert.Equal("1", manager.BotScore.text);
        Assert.True(Newest().TopOwner);
        ball.transform.position = new Vector3(0, -1);
        Player.Frame();
        Assert.Equal("0", manager.BotScore.text);
    }

    [Fact]
    public void BallInTheOpponentsNearZoneIsCarriedToTheirSupply()
    {
        GameManagerScript manager = Scene(2, 0);
        BallScript ball = Newest();
        Field.Flick(0.2f);
        Assert.False((bool)ball.gameObject);
        Assert.Empty(Object.FindObjectsOfType<FingerScript>());
        // The top player's ball is out, and the carried ball made up for it.
        Assert.True(Newest().TopOwner);
        Assert.Equal(6, manager.TopBallsPanel.transform.childCount);
        Assert.Equal("0", manager.BotScore.text);
    }

    [Fact]
    public void MatchEndsWhenBothSuppliesAreEmpty()
    {
        Scene(0, 2);
        Field.Play(new[] { 0.2f });
        Assert.True(GameMenu.Instance.EndPanel.activeSelf);
        Assert.Equal("Bottom 12 : 0 top, bottom wins", GameMenu.Instance.ResultText.text);
    }

    [Fact]
    public void DragFollowsThePointerInTheOwnNearZoneButNotWhilePausedAndFlicksOnce()
    {
        Scene(0, 0);
        Transform ball = Newest().transform;
        Vector3 start = ball.position, target = start + new Vector3(0, 0.5f);
        // With timeScale 0 the stub's deltaTime is 0, so this press and drag must leave the ball
        // where it is.
        Time.timeScale = 0;
        Field.Point(start, true);
        Field.Point(target, true);
        Assert.Equal(start, ball.position);
        Time.timeScale = 1;
        // The stub sends OnMouseDown only when the mouse goes from released to held, so a release
        // comes first.
        Field.Point(start, false);
        Field.Point(start, true);
        Field.Point(target, true);
        Assert.Equal(target.y, ball.position.y, 3);
        // Released in its own near zone, the ball flies through the next zones on that one impulse.
        Field.Point(target, false);
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        float speed = body.velocity.magnitude;
        // The first check runs before any frame, and the speed may never exceed its value at
        // release, so there is no second impulse.
        for (int frame = 0; frame < 20; frame++, Player.Frame())
            Assert.InRange(body.velocity.magnitude, 0, speed);
    }
}
