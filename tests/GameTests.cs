/*
 * Plays scripted mouse and key input through the stub frame loop, then checks where pieces end up,
 * which virtual camera is live, and the label, panel and quit-menu state. xUnit makes a new class
 * instance for each test, so the constructor rebuilds the scene every time. Engine, Input and the
 * Scene fields are static and shared, which is why parallel runs are turned off. The helpers turn
 * world (x, z) into cursor pixels, and Drag presses, moves and releases in a fixed order of
 * frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and plays the player's input through the frame loop.
public class GameTests
{
    public GameTests() => Build();

    static Transform Piece(string name) => GameObject.Find(name).transform;

    // Runs frames with the cursor over world (x, z).
    static void Frames(int count, float x = 0, float z = 0)
    {
        // The inverse of the scene's camera mapping: x -1.8, z -3 gives pixel (765.6, 216).
        Input.mousePosition = new Vector3(960 + 108 * x, 540 + 108 * z, 0);
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>
    /// One pressed frame over the start, ten moving frames over the target, then release and ten
    /// more frames so the drop finishes before anything is checked.
    /// </summary>
    static void Drag(float x, float z, float toX, float toZ)
    {
        Input.SetMouseButton(true);
        Frames(1, x, z);
        Frames(10, toX, toZ);
        Input.SetMouseButton(false);
        Frames(10, toX, toZ);
    }

    static void Near(float x, float y, float z, Vector3 v)
    {
        Assert.Equal(x, v.x, .01f);
        Assert.Equal(y, v.y, .01f);
        Assert.Equal(z, v.z, .01f);
    }

    [Fact]
    public void GrabAndDragMovesThePieceOnTheDragPlane()
    {
        var loaf = Piece("Loaf");
        Input.SetMouseButton(true);
        // The loaf spans x -2.5 to -1.5, so x -1.8 presses on it rather than its centre.
        Frames(1, -1.8f, -3);
        Frames(30, 1.2f, -1);
        // Height 1.3 is the loaf's starting centre, so the drag keeps the piece at the height it
        // was picked up at.
        Near(1, 1.3f, -1, loaf.position);
        Assert.True(loaf.GetComponent<Rigidbody>().isKinematic);
        Input.SetMouseButton(false);
        Frames(1);
        Assert.False(loaf.GetComponent<Rigidbody>().isKinematic);
        // A bare click does not sink the piece.
        Input.SetMouseButton(true);
        Frames(1, 1, -1);
        Input.SetMouseButton(false);
        Frames(10);
        Near(1, 1.3f, -1, loaf.position);
    }

    [Fact]
    public void FoodOnThePlateRidesWithIt()
    {
        // Ham starts at (0, 3); dropping it at (-2, 0) lands it on the plate's centre.
        Drag(0, 3, -2, 0);
        Assert.Equal(Piece("Plate"), Piece("Ham").parent);
        // (-1, 1) is on the plate but outside the ham's box (x -2.5 to -1.5, z -0.5 to 0.5), so
        // the plate moves by 2 in x and the ham goes from x -2 to 0.
        Drag(-1, 1, 1, 1);
        Near(0, 1.1f, 0, Piece("Ham").position);
    }

    [Fact]
    public void PlateSetDownOnTheWinAreaTurnsTheOrbitCamera()
    {
        Input.SetMouseButton(true);
        Frames(1, -1, 1);
        // (4, 1) lies over the Win box (x 2 to 4, z -1 to 1); while the plate is still held, the
        // orbit camera stays at priority 0.
        Frames(10, 4, 1);
        Assert.Equal(0, Rotate.rotateCam.m_Priority);
        Input.SetMouseButton(false);
        Frames(1);
        Assert.Same(Rotate.rotateCam, View());
        Assert.Equal(150, Rotate.rotateCam.m_Priority);
        Assert.True(Rotate.transform.rotation.eulerAngles.y > 0);
    }

    [Fact]
    public void LabelNamesTheSandwichAndThePanelFadesIn()
    {
        Drag(-4, 3, -2, 0);
        Drag(2, 3, -2, 0);
        Drag(-1, 1, 4, 1);
        Assert.Equal("You made a minimalist grilled cheese sandwich!", Label.text);
        // At 60 frames a second, the panel is still transparent after about 1.7 s and fully shown
        // after about 3.3 s.
        Frames(100);
        Assert.Equal(0, Panel.alpha);
        Frames(100);
        Assert.Equal(1, Panel.alpha);
    }

    [Fact]
    public void ReturnStartsOverAndTheNextServeIsNamedAgain()
    {
        Drag(0, 3, -2, 0);
        Drag(-1, 1, 1, 1);
        Input.PressKey(KeyCode.Return);
        Frames(1);
        Near(0, 1.1f, 0, Piece("Ham").position);
        Drag(1, 1, 4, 1);
        // Two hundred frames lets the serve finish before Return starts over; sixty more frames
        // then give the reset time to finish.
        Frames(200);
        Input.PressKey(KeyCode.Return);
        Frames(60);
        Near(-2, 1.1f, 0, Piece("Ham").position);
        Assert.Same(Rotate.panCam, View());
        Assert.Equal(0, Rotate.transform.rotation.eulerAngles.y);
        Assert.Equal(0, Panel.alpha);
        Drag(2, 3, -2, 0);
        Drag(-1, 1, 4, 1);
        Assert.Equal("You made a minimalist deconstructed meaty sandwich!", Label.text);
    }

    [Fact]
    public void EdgePanStopsAtItsBounds()
    {
        var pan = Rotate.panCam;
        // World x -8 is pixel 96, near the left screen edge; six hundred frames pan long enough to
        // hit the left bound.
        Frames(600, -8, 0);
        Assert.InRange(pan.transform.position.x, -55.2f, -55);
        Assert.Same(pan, View());
        // World x 8 is pixel 1824, near the right edge.
        Frames(800, 8, 0);
        Assert.InRange(pan.transform.position.x, 25, 25.2f);
    }

    [Fact]
    public void ZoneTriggerGivesTheViewToItsCamera()
    {
        // A trigger on the pan camera's path that has no virtual camera, so entering it must leave
        // the view alone.
        Box("No Camera", null, -8, 5, -6, 1, 1).GetComponent<Collider>().isTrigger = true;
        Frames(160, -8, 0);
        // The default cursor (0, 0) is the screen's middle, which stops the pan before the view is
        // checked.
        Frames(1);
        Assert.Equal("Zone Camera", View().name);
        Frames(60, -8, 0);
        Frames(1);
        Assert.Same(Rotate.panCam, View());
    }

    [Fact]
    public void EscapeOpensTheQuitMenuWithCloseAndQuit()
    {
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        Assert.True(QuitMenu.gameObject.activeSelf);
        Pan.CloseMenu();
        Assert.False(QuitMenu.gameObject.activeSelf);
        var output = new StringWriter();
        Console.SetOut(output);
        Pan.CloseApp();
        Assert.Equal("quitting", output.ToString().Trim());
        Assert.True(Application.hasQuit);
    }

    [Theory]
    [InlineData("meat", "This is a plate.")]
    [InlineData("tool bread meat", "You made a inedible minimalist meaty sandwich!")]
    [InlineData("bread cheese vegetable", "You made a minimalist veggie sandwich!")]
    [InlineData("unsliced cheese", "You made a minimalist artisanal deconstructed sandwich!")]
    [InlineData("bread bread bread bread bread", "You made a sandwich!")]
    [InlineData("bread bread bread bread bread bread bread bread bread bread bread bread bread", "You made a oppulent sandwich!")]
    public void LabelNamesWhatLiesOnThePlate(string tags, string label)
    {
        // Each tag becomes a piece named after it, all at the plate's centre (-2, 0), and the
        // plate then goes to the Win area.
        foreach (var tag in tags.Split(' ')) Food(tag, tag, -2, 0);
        Drag(-1, 1, 4, 1);
        Assert.Equal(label, Label.text);
    }

    [Fact]
    public void PressPicksFoodAheadOfThePlateAndNothingOnEmptyTable()
    {
        Drag(0, 3, -2, 0);
        // At (-2, 0) the ham and the plate overlap; the ham is taken, so it alone moves to (1, -1)
        // and the plate keeps its start position.
        Drag(-2, 0, 1, -1);
        Near(1, 1.1f, -1, Piece("Ham").position);
        Near(-2, 1.05f, 0, Piece("Plate").position);
        var before = Engine.objects.Select(o => o.transform.position).ToList();
        // After the ham's move, (1, 1.5) is over no box (plate x -3.5 to -0.5, ham z -1.5 to
        // -0.5), so the drag must move nothing.
        Drag(1, 1.5f, 3, 1.5f);
        Assert.Equal(before, Engine.objects.Select(o => o.transform.position));
    }
}
