/*
 * Tests that drive the headset app from its Splash scene while the test plays the controller over
 * a ControllerLink socket. StartHeadset loads Splash, reads the address the app shows, connects to
 * it and returns the BLManager once it reports deviceConnected. Send turns a text line into a
 * frame and writes it to the link. Open sends OpenScene and waits for the named scene to load.
 * Next and Quiet read what the headset sends back, and Console captures what it prints. The link
 * field is shared by these helpers, so StartHeadset must run before any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ControllerStandIn;
using HostScenes;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The headset (VR) app from its start scene "Splash", the test acting as the doctor's controller
/// over the machine's own address (ControllerLink, port 10000): jobs H1–H8 and H10 of JOBS.md.
/// </summary>
public class HeadsetAppTests : EngineTest
{
    /// <summary>
    /// Null until StartHeadset runs. H1 disposes it and assigns a new one when the controller
    /// reconnects.
    /// </summary>
    ControllerLink link;

    public override void Dispose()
    {
        // The null check covers a test that fails before StartHeadset assigns the link. The socket
        // is closed before base.Dispose resets the engine and deletes the data folder.
        if (link != null) link.Dispose();
        base.Dispose();
    }

    [Fact]
    public void H1_StartShowsTheAddressAndTheLinkKeepsHeartAndWatchdog()
    {
        BLManager bl = StartHeadset();
        GameObject main = GameObject.Find("MainManager(Clone)");
        Assert.NotNull(main.GetComponent<SceneGroup>());

        // Seconds since 1970, taken from DateTime.Now. Setting m_TimeStamp 20 s back means only a
        // handled Heart can move it past now − 5.
        double now = (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        SceneKit.Set(bl, "m_TimeStamp", now - 20);
        Send("Heart");
        // Until steps frames, so the Heart is taken from the queue and the timestamp is refreshed.
        Until(() => (double)SceneKit.Get(bl, "m_TimeStamp") > now - 5);

        // 30 s without a Heart: the watchdog restarts the app (off Android it only says so).
        string said = Console(() =>
        {
            // At 31 s the timestamp is past the 30 s limit, and one Step lets the watchdog check
            // it.
            SceneKit.Set(bl, "m_TimeStamp", now - 31);
            Engine.Step();
        });
        Assert.Contains("重启", said);
        Send("Heart");
        Until(() => (double)SceneKit.Get(bl, "m_TimeStamp") > now - 5);
        // With a fresh Heart, three more frames print no restart message.
        Assert.DoesNotContain("重启", Console(() => Engine.Step(3)));

        // The last Heart came 31 s ago and the controller leaves: the link is free and the watchdog
        // waits for the next controller, which connects and drives the headset.
        SceneKit.Set(bl, "m_TimeStamp", now - 31);
        // Closing the controller's side must make BLManager drop deviceConnected; the next line
        // waits for that.
        link.Dispose();
        Until(() => !(bool)SceneKit.Get(bl, "deviceConnected"));
        link = new ControllerLink();
        // Same IPv4 address and default port as StartHeadset, with a 5 s connect timeout.
        link.Connect(HttpManager.GetIP(ADDRESSFAM.IPv4), ControllerLink.DefaultPort, TimeSpan.FromSeconds(5));
        Until(() => (bool)SceneKit.Get(bl, "deviceConnected"));
        // The timestamp is still 31 s old, yet after the reconnect three frames bring no restart
        // message.
        Assert.DoesNotContain("重启", Console(() => Engine.Step(3)));
        // Opening a scene proves the new link carries commands.
        Open(3, "Blend");

        // Closing (the app ends, every object is destroyed) ends the server's accept thread.
        var accept = (Thread)SceneKit.Get(bl, "_acceptClientConnectThread");
        Engine.Reset();
        // Join returns false if the accept thread still runs after 2 s, which fails the test.
        Assert.True(accept.Join(2000));
    }

    [Fact]
    public void H1_TwoQuickFramesAreHandedOutOneAFrameEachWithItsOwnBytes()
    {
        StartHeadset();
        Open(3, "Blend");
        Transform left = Engine.FindPath("Blend/LeftCanves").transform;
        Send("ChangeImage 30");
        // Waiting for the first ChangeImage also confirms the Blend scene handles frames before
        // the timing part starts.
        Until(() => left.localPosition.z == 30);

        // Both frames arrive before the headset's next frame; each is handed out on its own frame.
        Send("ChangeImage 60");
        Send("ChangeImage 90");
        // Queued waits without stepping, so both frames sit in the queue before any frame runs.
        // Each Step below must then apply exactly one of them, first 60 and then 90.
        Queued(2);
        Engine.Step();
        Assert.Equal(60, left.localPosition.z);
        Engine.Step();
        Assert.Equal(90, left.localPosition.z);
    }

    [Fact]
    public void H1_ShortFrameAndUnknownCommandAreDroppedAndTheLinkGoesOn()
    {
        StartHeadset();
        string said = Console(() =>
        {
            Send("raw 05 03");   // OpenScene cut to two bytes
            Send("raw 63");      // no such command
            // Half a second of frames, a pause for the receive thread, then 20 more frames give
            // both bad frames time to be read and handled.
            Engine.RunSeconds(0.5f);
            Thread.Sleep(300);
            Engine.Step(20);
        });
        Assert.Contains("BluethParamsOpenScene data err", said);
        // The short OpenScene frame changed nothing: Splash is still loaded and Blend was never
        // loaded.
        Assert.NotNull(Engine.FindPath("/Splash"));
        Assert.Null(Engine.FindPath("/Blend"));

        // A valid OpenScene afterwards shows the link survived both bad frames.
        Open(3, "Blend");
    }

    [Fact]
    public void H2_OpenSceneLoadsEachSceneAndKeepsTheLink()
    {
        StartHeadset();
        GameObject main = GameObject.Find("MainManager(Clone)");
        // Every scene id with its scene name. Id 0 returns to Main last.
        var scenes = new (int id, string name)[]
        {
            (1, "Same"), (2, "1-1YanWei"), (3, "Blend"), (4, "litishi"), (5, "Contrast"), (6, "Outline"), (7, "KongJian"),
            (8, "JingXi"), (9, "SeJue"), (10, "Contrast2"), (11, "Contrast4"), (0, "Main")
        };
        foreach (var s in scenes)
        {
            Open(s.id, s.name);
            // The MainManager instance survives every scene load.
            Assert.Same(main, GameObject.Find("MainManager(Clone)"));
        }
        // After twelve loads only one BLManager exists.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BLManager>());
    }

    [Fact]
    public void H3_ContrastShowsTheRingForOneEyeAndSendsTheAnswer()
    {
        StartHeadset();
        Open(5, "Contrast");
        var cm = UnityEngine.Object.FindObjectOfType<ContrastManager>();

        Send("SyncPoint 0 3 1");   // left eye, level 3 (0.3), ring opening down
        Until(() => cm.warring.text == "左眼");
        // The expected red is 0.5 − level·0.5. Level 0.3 gives 0.5 − 0.15 = 0.35.
        Assert.Equal(0.5f - 0.3f * 0.5f, cm.image.color.r, 3);
        // localEulerAngles reports a −90° turn as 270°.
        Assert.Equal(270, cm.image.transform.localEulerAngles.z, 1);   // -90
        Assert.Equal(LayerMask.NameToLayer("left"), cm.image.gameObject.layer);
        Assert.Equal(0f, cm.right_camera.backgroundColor.r);
        // The left camera's background keeps the 0.5 grey while the right one is black.
        Assert.Equal(0.5f, cm.left_camera.backgroundColor.r);

        // Down matches the ring's downward opening, so the headset answers OK.
        Engine.Click(Engine.FindPath("Contrast/Answers/Down"));
        Assert.Equal(Command.OK, Next().Type);
        Until(() => !cm.image.gameObject.activeSelf);

        Send("SyncPoint 1 8 2");   // right eye, faintest level, opening left
        Until(() => cm.warring.text == "右眼");
        // Level 8 gives 0.01, so the red is 0.5 − 0.005 = 0.495.
        Assert.Equal(0.5f - 0.01f * 0.5f, cm.image.color.r, 3);
        Engine.Click(Engine.FindPath("Contrast/Answers/Up"));
        // Up does not match the left opening, so the headset sends Cancel.
        Assert.Equal(Command.Cancel, Next().Type);
        Engine.Click(Engine.FindPath("Contrast/Answers/Left"));   // one answer per shown ring
        // The second click on the same ring must send nothing more.
        Quiet();

        Send("Cancel");
        Until(() => cm.Over.activeSelf);
    }

    [Fact]
    public void H4_Contrast2BuildsTheChartFromTheSeedAndTakesTheTicks()
    {
        StartHeadset();
        Open(10, "Contrast2");
        var m = UnityEngine.Object.FindObjectOfType<Contrast2Manager>();

        Send("Distance 250");
        // The chart canvas is placed at the sent distance as its z.
        Until(() => m.cavobj.transform.localPosition.z == 250);
        Send("ChangeImage 42");
        // The chart is ready when all six columns hold nine items.
        Until(() => m.parents.All(p => p.transform.childCount == 9));

        // This re-seeds the engine's generator with 42 and draws in the same order as the headset
        // does: columns outer, rows inner, one Range(0, 3) per item picking its label. The alpha
        // is set by row and the sprite by column.
        UnityEngine.Random.InitState(42);
        string[] label = { "右", "上", "左" };
        float[] grades = { 1f, 0.66f, 0.45f, 0.3f, 0.2f, 0.12f, 0.09f, 0.06f, 0.01f };
        for (int col = 0; col < 6; col++)
        {
            for (int row = 0; row < 9; row++)
            {
                var item = m.parents[col].transform.GetChild(row).GetComponent<ContrastChildInfo>();
                Assert.Equal(label[UnityEngine.Random.Range(0, 3)], item.fangxaing.text);
                Assert.Equal(grades[row], item.image.color.a, 3);
                Assert.Same(m.sprites[col], item.image.sprite);
            }
        }

        // A second chart asked for while the first still waits to be drawn: only the second is made.
        Send("ChangeImage 43");
        // Both charts are queued before a frame runs, as Queued ensures. After two seconds every
        // column still holds exactly nine items.
        Send("ChangeImage 44");
        Queued(2);
        Engine.RunSeconds(2f);
        Assert.All(m.parents, p => Assert.Equal(9, p.transform.childCount));
        // Re-seeding with 44 checks that the labels come from the second chart.
        UnityEngine.Random.InitState(44);
        for (int col = 0; col < 6; col++)
            for (int row = 0; row < 9; row++)
                Assert.Equal(label[UnityEngine.Random.Range(0, 3)], m.parents[col].transform.GetChild(row).GetComponent<ContrastChildInfo>().fangxaing.text);

        // The tick in column 2, row 4 turns on.
        Send("SyncPoint 2 4 1");
        Toggle tick = m.parents[2].transform.GetChild(4).GetComponent<Toggle>();
        Until(() => tick.isOn);
        // The first Next switches to the right eye: the left camera renders nothing (mask 0) and
        // the right one everything (mask −1). A second Next ends the test.
        Send("Next");
        Until(() => m.warring.text == "右眼");
        Assert.Equal(0, m.leftCamera.GetComponent<Camera>().cullingMask);
        Assert.Equal(-1, m.rightCamera.GetComponent<Camera>().cullingMask);
        Send("Next");
        Until(() => m.warring.text == "结束");
    }

    [Fact]
    public void H5_Contrast4SizesTheRowsByDistanceSendsThePickedRowAndDrawsTheE()
    {
        StartHeadset();
        Open(11, "Contrast4");
        var m = UnityEngine.Object.FindObjectOfType<Contrast4Manager>();
        Transform content = m.content;
        MoveHand("Contrast4");

        Send("OK");              // E symbols (4 directions)
        Send("Distance 300");    // 3 m: 16 rows
        // Distance 300 places the canvas at z 310, not 300.
        Until(() => m.cavobj.transform.localPosition.z == 310);
        Send("ChangeImage 7");
        // Rows are made before their texts are filled, so the wait also requires text in the last
        // row.
        Until(() => content.childCount == 16 && content.GetChild(15).GetComponent<Contrast4ItemL>().minText.text != "");
        var first = content.GetChild(0).GetComponent<Contrast4ItemL>();
        Assert.Equal("第1行：0.06", first.minText.text);
        Assert.Equal("3.8", first.fiveText.text);
        Assert.Equal("第16行：2", content.GetChild(15).GetComponent<Contrast4ItemL>().minText.text);

        // Row 1 holds two symbols sized d·5·angle·0.00290888·4, turned as the seed says.
        float five = 3.8f;                        // the seed offset of a 16-row band
        // The seed is 7 + (int)(3.8·10) = 45.
        UnityEngine.Random.InitState(7 + (int)(five * 10));
        // 300·5·15.849·0.00290888·4 ≈ 276.6.
        float size = 300 * 5 * 15.849f * 0.00290888f * 4;
        int[] angle = { 90, -90, 180, 0 };
        Assert.Equal(2, first.content.childCount);
        for (int i = 0; i < 2; i++)
        {
            Transform symbol = first.content.GetChild(i);
            Assert.Equal(size, symbol.GetComponent<RectTransform>().sizeDelta.x, 2);
            // Adding 360 and taking the remainder maps −90 to 270, matching the 0–360 range of
            // localEulerAngles.
            Assert.Equal((angle[UnityEngine.Random.Range(0, 4)] + 360) % 360, symbol.localEulerAngles.z, 1);
        }

        // The patient aims at row 4 and pulls the trigger: the row is sent and shown alone.
        Engine.RunSeconds(2f);
        // Child 3 is row 4, so the ids 3, 3, 3 are zero-based.
        Engine.Click(content.GetChild(3).gameObject);
        var picked = (BluethParamsLiTiImage)Next();
        Assert.Equal(new[] { 3, 3, 3 }, new[] { picked.LitiId, picked.Level, picked.ImageId });
        Assert.True(picked.IsFar);
        // After the pick only one row stays active.
        Until(() => content.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 1);
        Engine.Step();
        // One more frame, then the first child shows the picked row's label.
        Assert.Equal("第4行：0.12", content.GetChild(0).GetComponent<Contrast4ItemL>().minText.text);

        // The E calibration image: a size of 2.5 draws strokes of 2 px, the spine exactly 2 px wide.
        Send("SyncRotate 2.5 0 0");
        var drawE = UnityEngine.Object.FindObjectOfType<DrawE>();
        Until(() => drawE.inputCount.text == "2.5");
        // 3.5 s of frames give the headset time to draw the E texture.
        Engine.RunSeconds(3.5f);
        Texture2D e = drawE.mage.sprite.texture;
        // The texture is read as screen-sized, and its centre is where the strokes are checked.
        int w = Screen.width, h = Screen.height, cx = w / 2, cy = h / 2;
        Color32[] pixels = e.GetPixels32();
        // Texture rows count from the bottom, so screen row r sits at (h − 1 − r)·width + x. Red 0
        // is a black stroke and 255 is white.
        Func<int, int, int> at = (x, row) => pixels[(h - 1 - row) * e.width + x].r;
        Assert.Equal(0, at(cx + 9, cy));           // top stroke, 5·2 px long
        Assert.Equal(255, at(cx + 10, cy));
        Assert.Equal(0, at(cx + 1, cy + 3));       // spine in the gap band
        Assert.Equal(255, at(cx + 2, cy + 3));
        Assert.Equal(0, at(cx + 9, cy + 4));       // middle stroke
        Assert.Equal(255, at(cx + 5, cy + 10));    // below the E
    }

    [Fact]
    public void H6_OutlineShowsTheChoicesAndSendsTheAnswer()
    {
        StartHeadset();
        Open(6, "Outline");
        var m = UnityEngine.Object.FindObjectOfType<OutlineManager>();

        Send("ChangeImage 5");
        // The expected distance goes from distance 20 at angle 8 to a pixel size, then back to the
        // distance at which level 5 shows that pixel size.
        float dis = Tools.GetDistanceByAngleAndPixel(5, Tools.GetPixelByDistanceAndAngle(20, 8));
        Until(() => Mathf.Abs(m.wallObj.transform.localPosition.z - dis) < 0.001f);

        Send("SetOutLine 0 1 0 1 125 125");
        // The first wall hides while the choices are shown.
        Until(() => !m.walls[0].activeSelf);
        Assert.True(m.points[0].gameObject.activeSelf && m.points[1].gameObject.activeSelf);
        // Only two of the four points are shown for this outline.
        Assert.False(m.points[2].gameObject.activeSelf || m.points[3].gameObject.activeSelf);
        Assert.Same(m.guan1[1], m.points[1].GetComponent<Image>().sprite);
        Engine.Click(m.points[1].gameObject);
        Assert.Equal(Command.OK, Next().Type);
        // After the answer the first wall shows again.
        Assert.True(m.walls[0].activeSelf);

        Send("SetOutLine 1 2 3 2 0 125");
        Until(() => !m.walls[1].activeSelf);
        // The second wall's expected x is 0.5 − 0.146 = 0.354.
        Assert.Equal(0.5f - 0.146f, m.WallObj2.transform.localPosition.x, 3);
        Assert.Same(m.guan2[3], m.points[0].GetComponent<Image>().sprite);
        Engine.Click(m.points[0].gameObject);
        // Point 0 is the wrong choice here, so the headset sends Cancel.
        Assert.Equal(Command.Cancel, Next().Type);
        Engine.Click(m.points[1].gameObject);     // one answer per level
        Quiet();

        Send("Cancel");
        // Cancel ends the test and shows the finish panel.
        Until(() => m.finishPanle.activeSelf);
    }

    [Fact]
    public void H7_BlendAndSameMoveTheEyeCanvases()
    {
        StartHeadset();
        Open(3, "Blend");
        Transform left = Engine.FindPath("Blend/LeftCanves").transform, right = Engine.FindPath("Blend/RightCanves").transform;
        Send("ChangeImage 60");
        Until(() => left.localPosition.z == 60 && right.localPosition.z == 60);
        // One move is half the image size at distance 60 for one angle unit.
        float step = Tools.GetImageSizeByDistanceAndAngle(60, 1) / 2;
        // The canvas keeps the width it has at distance 50 and angle 8 even after its z changes to
        // 60.
        Assert.Equal(Tools.GetImageSizeByDistanceAndAngle(50f, 8f), left.GetComponent<RectTransform>().sizeDelta.x, 3);
        Send("OK");
        // OK moves the left canvas by −step and the right one by +step.
        Until(() => Mathf.Abs(left.localPosition.x + step) < 1e-4f);
        Assert.Equal(step, right.localPosition.x, 4);
        Send("Cancel");
        // Cancel returns the left canvas to x 0.
        Until(() => Mathf.Abs(left.localPosition.x) < 1e-4f);

        Open(1, "Same");
        left = Engine.FindPath("Same/LeftCanves").transform;
        right = Engine.FindPath("Same/RightCanves").transform;
        // The world size of one pixel at distance 50 and angle 8.
        float pixel = Tools.GetImageSizeByDistanceAndAngle(50, 8) / Tools.GetPixelByDistanceAndAngle(50, 8);
        Send("ChangeImage 40");
        Until(() => left.localPosition.z == 40);
        Send("OK");                               // the right canvas moves left by one pixel
        Until(() => Mathf.Abs(right.localPosition.x + pixel) < 1e-5f);
        Send("NotSee_CL");                        // now the left canvas moves
        Send("Next");
        Until(() => Mathf.Abs(left.localPosition.y + pixel) < 1e-5f);

        Engine.Click(Engine.FindPath("Same/Buttons/Up"));   // the patient's button is sent on too
        // The button's frame is the Last command, and the left canvas's y is back at 0.
        Assert.Equal(Command.Last, Next().Type);
        Assert.Equal(0, left.localPosition.y, 5);
    }

    [Fact]
    public void H8_LitishiBuildsTheGridsFromTheSeedMirrorsThePicksAndShowsTheResult()
    {
        StartHeadset();
        Open(4, "litishi");
        var m = UnityEngine.Object.FindObjectOfType<LitishiManagerNew>();
        Transform left = m.leftEyeContent, right = m.rightEyeContent;
        MoveHand("litishi");

        Send("SetLitiImage 42 0 0 1");            // far stage, seed 42
        // Both eyes get 16 items.
        Until(() => left.childCount == 16 && right.childCount == 16);
        Engine.Step();
        Assert.All(m.title, t => Assert.Equal("请找出离您最远的9个物体", t.text));
        // Each call re-seeds with 42. This gives 16 distinct sprites out of 20, 9 distinct item
        // indexes out of 16, and a shuffle of the levels 0–8.
        List<int> sprite = NoRepeat(42, 20, 16), depth3D = NoRepeat(42, 16, 9), level = NoRepeat(42, 9, 9);
        int k = 0;
        for (int i = 0; i < 16; i++)
        {
            var item = left.GetChild(i).GetComponent<LitiItemNew>();
            Assert.Same(m.sprites[sprite[i]], item.left.sprite);
            // Items whose index was drawn take the next level in draw order; all others hold −1.
            Assert.Equal(depth3D.Contains(i) ? level[k++] : -1, item.level);
        }

        // The patient aims and pulls the trigger on ten pictures: nine are taken, each mirrored and sent.
        for (int i = 0; i < 10; i++)
        {
            Engine.Click(left.GetChild(i).gameObject);
            // The tenth click sends nothing, so the loop leaves before waiting in Next.
            if (i == 9) break;
            var sent = (BluethParamsSyncPoint)Next();
            // Each pick sends the point (level, 1, index) and marks the matching item in the right
            // eye.
            Assert.Equal(new Vector3(left.GetChild(i).GetComponent<LitiItemNew>().level, 1, i), sent.Point);
            Assert.True(right.GetChild(i).GetComponent<LitiItemNew>().IsSelected);
        }
        Quiet();
        Assert.False(left.GetChild(9).GetComponent<LitiItemNew>().IsSelected);

        Engine.Click(Engine.FindPath("litishi/Canvas/Submit"));
        // Submit sends the Next command.
        Assert.Equal(Command.Next, Next().Type);
        Send("SyncRotate 1 400 0");               // the controller's result for the far stage
        Until(() => m.submitPanel.activeSelf);
        // The result sent by the controller appears in the submit panel's first child.
        Assert.Equal("远立体视：400\"", m.submitPanel.transform.GetChild(0).GetComponent<Text>().text);
        Engine.Click(Engine.FindPath("litishi/Canvas/SubmitPanel/OK"));
        Assert.Equal(Command.OK, Next().Type);
        Assert.False(m.submitPanel.activeSelf);

        Send("SetLitiImage 43 0 0 0");            // near stage
        Until(() => m.title[0].text == "请找出离您最近的9个物体");
        Engine.Click(Engine.FindPath("litishi/Canvas/Back"));
        // Back asks the controller to open scene 0, and the headset returns to Splash.
        Assert.Equal(0, ((BluethParamsOpenScene)Next()).SceneId);
        Until(() => Engine.FindPath("/Splash") != null);
    }

    [Fact]
    public void H10_TvOffsetComesFromConfig()
    {
        // The file is written into the test's copied Config before the headset starts.
        File.WriteAllText(Path.Combine(Root, "Config", "TV.txt"), "{\"Offset\":\"1.5,-2,3\"}");
        StartHeadset();
        Open(1, "Same");
        // The TV object sits at the offset read from the file.
        Assert.Equal(new Vector3(1.5f, -2, 3), Engine.FindPath("Same/TV").transform.localPosition);
    }

    // ---- the controller side ----

    /// <summary>The headset from its start; the controller connects to the address it shows.</summary>
    BLManager StartHeadset()
    {
        Load("Splash");
        string ip = Engine.FindPath("Splash/Canvas/IP").GetComponent<Text>().text;
        // The address shown must equal the machine's own IPv4 address.
        Assert.Equal(HttpManager.GetIP(ADDRESSFAM.IPv4), ip);
        link = new ControllerLink();
        link.Connect(ip, ControllerLink.DefaultPort, TimeSpan.FromSeconds(5));
        BLManager bl = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        // The test returns only once the headset has seen the connection.
        Until(() => (bool)SceneKit.Get(bl, "deviceConnected"));
        return bl;
    }

    void Send(string line)
    {
        string error;
        // ParseLine fills error on a bad line, and a null error is required before anything is
        // sent.
        byte[] frame = ControllerLink.ParseLine(line, out error);
        Assert.Null(error);
        link.SendRaw(frame);
    }

    void Open(int id, string scene)
    {
        Send("OpenScene " + id);
        Until(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded);
        // Three more frames let the new scene's objects start before the test reads them.
        Engine.Step(3);
    }

    /// <summary>The patient's hand moves after the scene started: the pointer's ray starts where it is now.</summary>
    static void MoveHand(string scene)
    {
        // Moving the pointer 200 units up after the scene started checks that its ray follows the
        // current position.
        Engine.FindPath(scene + "/PvrController").transform.position += new Vector3(0, 200, 0);
    }

    /// <summary>Waits, without running a frame, until count frames wait in the headset's queue.</summary>
    static void Queued(int count)
    {
        // The private queue is read through SceneKit.Get and cast to ICollection for its Count.
        var queue = (ICollection)SceneKit.Get(MessageHandler.Instance, "commandQueue");
        // After 5 s the loop ends even if fewer frames arrived; the test's later checks then fail
        // instead.
        DateTime end = DateTime.UtcNow.AddSeconds(5);
        while (queue.Count < count && DateTime.UtcNow < end) Thread.Sleep(5);
    }

    /// <summary>The next frame the headset sends.</summary>
    BluethParams Next()
    {
        BluethParams p = null;
        // Until steps frames between tries, so a reply made during a frame gets sent.
        Until(() => link.TryTake(out p));
        return p;
    }

    /// <summary>Nothing more comes from the headset.</summary>
    void Quiet()
    {
        Engine.RunSeconds(0.5f);
        Thread.Sleep(300);
        Engine.Step();
        // After half a second of frames, a pause and one more frame, nothing has reached the link.
        Assert.True(link.Received.IsEmpty);
    }

    /// <summary>What the program writes (Debug.Log and Console) while run runs.</summary>
    static string Console(Action run)
    {
        var text = new StringWriter();
        TextWriter output = System.Console.Out, error = System.Console.Error;
        // Both streams go to one synchronized writer because other threads may print while run
        // runs.
        System.Console.SetOut(TextWriter.Synchronized(text));
        System.Console.SetError(TextWriter.Synchronized(text));
        try { run(); }
        finally { System.Console.SetOut(output); System.Console.SetError(error); }
        return text.ToString();
    }

    /// <summary>The stereo test's draw of distinct numbers from a seed, as the controller repeats it.</summary>
    static List<int> NoRepeat(int seed, int max, int len)
    {
        var r = new List<int>();
        UnityEngine.Random.InitState(seed);
        // Repeats are redrawn, so len must not exceed max or the loop never ends.
        while (r.Count < len)
        {
            int n = UnityEngine.Random.Range(0, max);
            if (!r.Contains(n)) r.Add(n);
        }
        return r;
    }
}
