// Unity's scene and the player can't be had here, so this builds the scene in code and
// plays the player's input from standard input, one line a frame (see README).
using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;

/// <summary>
/// Static hub for the scene: Build fills these fields, and Show, Main and the tests (through using
/// static) read them, so each Build replaces what the last one set.
/// </summary>
public static class Scene
{
    public static PanCam Pan;
    public static RotateCam Rotate;
    public static CanvasGroup QuitMenu, Panel;
    public static TextMeshProUGUI Label;

    // Begins a new scene. The table top is at y 1; the main camera shows 108 pixels a world unit,
    // so pixel (960 + 108 x, 540 + 108 z) lies over world (x, z).
    public static void Build()
    {
        // NewScene empties the object list, the trigger pairs, running tweens and input, and
        // clears hasQuit, so Build can run again for each test and start from nothing.
        Engine.NewScene();
        // With the stub camera's orthographicSize of 5 over 1080 pixels, one pixel is 10 / 1080 =
        // 1/108 unit; a camera at x 0, z 0 puts pixel (960, 540) over world (0, 0).
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 10, 0);
        new GameObject("Grabber").AddComponent<Grabber>();

        // Height .1 centred at y 1.05 spans 1.0 to 1.1, so the plate lies on the table top; width
        // 3 covers x -3.5 to -0.5 and z -1.5 to 1.5.
        var plate = Box("Plate", "Plate", -2, 1.05f, 0, 3, .1f);
        plate.AddComponent<Rigidbody>();
        plate.AddComponent<Pickable>().IsFood = false;
        // The food pieces form a row at z 3 and the knife and loaf a row at z -3, one unit wide
        // and two apart, so their boxes don't overlap.
        Food("Bread 1", "bread", -4, 3);
        Food("Bread 2", "bread", -2, 3);
        Food("Ham", "meat", 0, 3);
        Food("Cheese", "cheese", 2, 3);
        Food("Lettuce", "vegetable", 4, 3);
        Food("Knife", "tool", -4, -3);
        // Height .6 puts the loaf's centre at 1 + .3 = 1.3.
        Food("Loaf", "unsliced", -2, -3, .6f);
        // Height .1 centred at .95 spans 0.9 to 1.0, flush with the table top; width 2 covers x 2
        // to 4 and z -1 to 1.
        Box("Win", "Win", 3, .95f, 0, 2, .1f);

        QuitMenu = new GameObject("Quit Menu").AddComponent<CanvasGroup>();
        // An inactive object is skipped by Engine.All and GameObject.Find, so the menu gets no
        // frames until something activates it.
        QuitMenu.gameObject.SetActive(false);
        Panel = new GameObject("Panel").AddComponent<CanvasGroup>();
        Panel.alpha = 0;
        Label = new GameObject("Label").AddComponent<TextMeshProUGUI>();

        // A null layer leaves layer 0, which the Food, Plate and Win layers don't include.
        var panCamera = Box("Pan Camera", null, 0, 5, -6, 1, 1);
        var panView = panCamera.AddComponent<CinemachineVirtualCamera>();
        panCamera.AddComponent<Rigidbody>().isKinematic = true;
        Pan = panCamera.AddComponent<PanCam>();
        Pan.QuitMenu = QuitMenu;

        // A 4 by 4 trigger far left at x -20; its own virtual camera keeps the default priority
        // 10.
        var zone = Box("Zone Camera", null, -20, 5, -6, 4, 4);
        zone.GetComponent<Collider>().isTrigger = true;
        zone.AddComponent<CinemachineVirtualCamera>();

        var rotateCamera = new GameObject("Rotate Camera");
        Rotate = rotateCamera.AddComponent<RotateCam>();
        Rotate.rotateCam = rotateCamera.AddComponent<CinemachineVirtualCamera>();
        // Priority 0 keeps this camera below the pan and zone cameras (10) in View until something
        // raises it.
        Rotate.rotateCam.m_Priority = 0;
        Rotate.panCam = panView;
        Rotate.panel = Panel;
        Rotate.label = Label;
        Rotate.QuitMenu = QuitMenu;
    }

    public static GameObject Box(string name, string layer, float x, float y, float z, float width, float height)
    {
        var o = new GameObject(name);
        // NameToLayer gives -1 for a name outside Food, Plate and Win.
        if (layer != null) o.layer = LayerMask.NameToLayer(layer);
        o.transform.position = new Vector3(x, y, z);
        // The box footprint is square (width by width) with the given height.
        o.AddComponent<Collider>().size = new Vector3(width, height, width);
        return o;
    }

    // A food piece lying on the table at (x, z).
    public static GameObject Food(string name, string tag, float x, float z, float height = .2f)
    {
        // Centring at 1 + height / 2 sets the bottom on the table top: height .2 gives y 1.1,
        // spanning 1.0 to 1.2.
        var o = Box(name, "Food", x, 1 + height / 2, z, 1, height);
        o.tag = tag;
        o.AddComponent<Rigidbody>();
        o.AddComponent<Pickable>();
        return o;
    }

    // No brain: the live view is the virtual camera with the highest priority.
    public static CinemachineVirtualCamera View() =>
        Engine.objects.Select(o => o.GetComponent<CinemachineVirtualCamera>()).Where(c => c != null).OrderByDescending(c => c.m_Priority).First();

    static string At(Vector3 v) => $"({v.x:0.00}, {v.y:0.00}, {v.z:0.00})";

    /// <summary>
    /// Walks the full object list, inactive objects included, printing each pickable piece and the
    /// Win area, then the live view, the orbit camera's yaw and the UI state.
    /// </summary>
    static void Show()
    {
        foreach (var o in Engine.objects.Where(o => o.GetComponent<Pickable>() != null || o.name == "Win"))
        {
            var t = o.transform;
            Console.WriteLine($"{o.name} {o.tag} {At(t.position)}" + (t.parent != null ? " on " + t.parent.name : "")
                + (o.GetComponent<Pickable>()?.grabbed == true ? " held" : ""));
        }
        var view = View();
        Console.WriteLine($"view {view.name} at {At(view.transform.position)} turn {Rotate.transform.rotation.eulerAngles.y:0.0}");
        Console.WriteLine($"label \"{Label.text}\" panel {Panel.alpha:0.00}" + (QuitMenu.gameObject.activeSelf ? " quit menu open" : ""));
    }

    public static void Main()
    {
        // Invariant culture keeps the decimal point a dot in both the number parsing below and
        // At's formatting.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Build();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // Dropping empty entries makes a blank line an empty array, whose FirstOrDefault is
            // null and hits case null.
            var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            switch (word.FirstOrDefault())
            {
                // Screen pixels; for example, move 1176 864 puts the cursor over world (2, 3).
                case "move": Input.mousePosition = new Vector3(int.Parse(word[1]), int.Parse(word[2]), 0); break;
                case "down": Input.SetMouseButton(true); break;
                case "up": Input.SetMouseButton(false); break;
                // Only the names Escape and Return parse; any other name throws.
                case "key": Input.PressKey(Enum.Parse<KeyCode>(word[1])); break;
                case "close": Pan.CloseMenu(); break;
                case "quit": Pan.CloseApp(); break;
                case "wait": frames = int.Parse(word[1]); break;
                case "show": Show(); frames = 0; break;
                case null: frames = 0; break;
                default: Console.WriteLine("unknown input: " + line); frames = 0; break;
            }
            // Commands that change input run one frame, wait runs n, and show, blank and unknown
            // lines run none; the loop stops early once a quit is asked for.
            for (int i = 0; i < frames && !Application.hasQuit; i++) Engine.Frame();
        }
    }
}
