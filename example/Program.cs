// Does the player's part: builds the scene in code and plays a match from the flicks given as arguments.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Field.Build();
// Each argument is a flick step parsed with the invariant culture, so "0.25" reads the same under
// any locale; with no arguments the steps 0.2, 0.1 and 0.25 are used.
Field.Play(args.Length > 0 ? args.Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray() : new[] { 0.2f, 0.1f, 0.25f });

/// <summary>
/// The scene, bottom of the field at y = -5 and top at 5, and the pointer that flicks its balls.
/// </summary>
public static class Field
{
    public static void Build()
    {
        Player.NewScene();
        New().AddComponent<Camera>();
        for (int i = 1; i <= 4; i++)
            Box(New(2.5f * i - 6.25f), 6, 2.5f).gameObject.AddComponent<ZoneScript>().State = (BallScript.BallState)i;
        GameManagerScript manager = New().AddComponent<GameManagerScript>();
        manager.BotScore = Label();
        manager.TopScore = Label();
        manager.BotBallsPanel = Panel();
        manager.TopBallsPanel = Panel();
        // The two spots sit at y = -4 and y = 4, inside the first and fourth zones.
        manager.BotSpot = New(-4).transform;
        manager.TopSpot = New(4).transform;
        manager.BotBallsPref = Balls(false);
        manager.TopBallsPref = Balls(true);
        // Two finger templates are made, each inactive with a 0.5 by 0.5 box.
        manager.FingersPref = new Object[] { Finger(), Finger() };
        GameMenu menu = New().AddComponent<GameMenu>();
        menu.EndPanel = New(0, false);
        menu.ResultText = menu.EndPanel.AddComponent<Text>();
    }

    // Flicks until the end panel shows, or 100 times, printing what the screen shows after each flick.
    public static void Play(float[] flicks)
    {
        GameManagerScript manager = GameManagerScript.Instance;
        Player.Frame();
        for (int n = 0; n < 100 && !GameMenu.Instance.EndPanel.activeSelf; n++)
        {
            // The steps repeat in turn, so with the three defaults the fourth flick uses 0.2
            // again.
            Flick(flicks[n % flicks.Length]);
            System.Console.WriteLine($"bottom {manager.BotScore.text} ({manager.BotBallsPanel.transform.childCount} balls), top {manager.TopScore.text} ({manager.TopBallsPanel.transform.childCount} balls)");
        }
        System.Console.WriteLine(GameMenu.Instance.ResultText.text);
    }

    // Drags the newest ball toward the other side by the given distance a frame, releases it, and runs
    // frames until the balls rest and the hands are gone.
    public static void Flick(float step)
    {
        BallScript ball = Object.FindObjectsOfType<BallScript>().Last();
        Vector3 pointer = ball.transform.position;
        // The ball is held for 11 frames, and the pointer moves one step after each, so it is
        // released 11 steps from where it started; a step of 0.2 gives a release 2.2 units away.
        for (int frame = 0; frame <= 10; frame++)
        {
            Point(pointer, true);
            // A top-owned ball is dragged downward and a bottom-owned ball upward, each toward the
            // other side.
            pointer.y += ball.TopOwner ? -step : step;
        }
        Point(pointer, false);
        // Two quiet frames in a row are needed, and any moving body or remaining finger sets the
        // count back to zero.
        for (int quiet = 0; quiet < 2; )
        {
            Player.Frame();
            // Only an exact zero velocity counts as resting.
            bool resting = Object.FindObjectsOfType<Rigidbody2D>().All(r => r.velocity == Vector2.zero);
            quiet = (resting && Object.FindObjectsOfType<FingerScript>().Length == 0) ? quiet + 1 : 0;
        }
    }

    public static void Point(Vector3 world, bool held)
    {
        // The pointer is given in world units and turned into screen coordinates through the main
        // camera.
        Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        Player.MouseHeld = held;
        Player.Frame();
    }

    static GameObject New(float y = 0, bool active = true)
    {
        GameObject obj = new GameObject();
        // An object built inactive serves as a template.
        obj.SetActive(active);
        obj.transform.position = new Vector3(0, y);
        return obj;
    }

    static Collider2D Box(GameObject obj, float width, float height)
    {
        Collider2D box = obj.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static Text Label()
    {
        Text text = New().AddComponent<Text>();
        text.text = "0";
        return text;
    }

    static BallsIndicatorScript Panel()
    {
        BallsIndicatorScript panel = New().AddComponent<BallsIndicatorScript>();
        panel.BallPrefab = New(0, false);
        return panel;
    }

    static Object[] Balls(bool top)
    {
        // The three balls of one side share this one pair of sprites.
        Sprite[] sprites = { new Sprite(), new Sprite() };
        return Enumerable.Range(0, 3).Select(index =>
        {
            GameObject obj = New(0, false);
            obj.AddComponent<Rigidbody2D>();
            obj.AddComponent<SpriteRenderer>();
            Box(obj, 0.5f, 0.5f);
            BallScript ball = obj.AddComponent<BallScript>();
            ball.BallIndex = index;
            ball.TopOwner = top;
            ball.BallSprites = sprites;
            // The child box keeps its local position at the ball's origin because
            // worldPositionStays is false.
            Box(New(), 0.5f, 0.5f).transform.SetParent(obj.transform, false);
            return (Object)obj;
        }).ToArray();
    }

    static Object Finger()
    {
        GameObject obj = New(0, false);
        Box(obj, 0.5f, 0.5f);
        obj.AddComponent<FingerScript>();
        return obj;
    }
}
