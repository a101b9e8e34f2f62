/*
 * Loads the word runner and puzzle scenes and plays them through clicks, frame stepping and direct
 * WordManager calls. It checks HUD texts, shown states, track spacing, filtered pictures and the
 * stereo camera choice. The constructor resets static pool caches and the puzzle selection, which
 * survive between tests while scene objects do not. Spell and the small readers drive or inspect
 * the current word. Source decodes the shipped picture files, so the board and its reference can
 * be compared pixel by pixel with them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HostScenes;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The training games (JOBS.md P10) through their scenes: the word runner "WordRunner" and the
/// ChaoShiLi puzzle "ChaoShiLi".
/// </summary>
public class TrainingGamesTests : EngineTest
{
    public TrainingGamesTests()
    {
        // Static state of src and the puzzle kit that outlives a scene: the pool's prefab caches
        // (their prefabs are gone after a reset) and the kit's current selection.
        ClearPoolCaches();
        // Back to the first game and picture, no image, and a 3 by 3 grid, so no test depends on a
        // previous one's choice.
        Game.gameID = 0; Game.index = 0; Game.image = null; Game.piecesX = Game.piecesY = 3;
    }

    // ---- word runner -----------------------------------------------------------------------------

    static string Word() => WordManager.Instance.CurrentQuestion.WordItem.EN;

    /// <summary>Letters standing on the track now (spawned under a letter creator).</summary>
    static List<GameObject> TrackLetters() =>
        Find("Track").GetComponentsInChildren<KinectTouchStandIn>().Where(t => t.isLetter).Select(t => t.gameObject).ToList();

    /// <summary>
    /// Feeds each character as if its letter were touched; in the tests below a correct letter adds
    /// 5, and the word's last letter moves on to a new word.
    /// </summary>
    static void Spell(string word) { foreach (char c in word) WordManager.Instance.UseLetter(c.ToString()); }

    [Fact]
    public void WordRunner_LettersOfTheWordComeOnTheTrack_TouchScores_CountdownEndsInSleep()
    {
        Load("WordRunner");
        Click("Main/StartButton");
        Assert.True(Shown("Main/Gameing/Guan01"));
        string word = Word();
        Assert.Contains(word[0].ToString(), Txt("Main/Gameing/HUD/Word"));
        Assert.NotEqual("", Txt("Main/Gameing/HUD/Meaning"));

        // Three seconds into a 60 second level the clock reads 57, and letters have spawned by
        // then.
        Engine.RunSeconds(3);
        Assert.Equal("57", Txt("Main/Gameing/HUD/Time"));
        List<GameObject> letters = TrackLetters();
        Assert.NotEmpty(letters);
        // Takes any spawned letter that occurs in the word; the failure message lists what did
        // spawn.
        GameObject inWord = letters.FirstOrDefault(l => word.Contains(l.name));
        Assert.True(inWord != null, "no letter of " + word + " on the track: " + string.Join(",", letters.Select(l => l.name)));

        Engine.Click(inWord);   // the player's hand touches it
        // One correct letter scores 5 and turns green inside the HUD word.
        Assert.Equal("5", Txt("Main/Gameing/HUD/Score"));
        Assert.Contains("<color=#00FF00>" + inWord.name + "</color>", Txt("Main/Gameing/HUD/Word"));
        Engine.Click(inWord);   // the same letter counts once
        Assert.Equal("5", Txt("Main/Gameing/HUD/Score"));

        // The remaining 57 seconds end the countdown, Sleep shows the final score and play stops;
        // three more seconds leave the clock at 0.
        Engine.RunSeconds(57);
        Assert.True(Shown("Main/Gameing/Sleep"));
        Assert.False(Shown("Main/Gameing/Guan01"));
        Assert.False(GameManager.IsPlaying);
        Assert.Equal("0", Txt("Main/Gameing/HUD/Time"));
        Assert.Equal("5", Txt("Main/Gameing/Sleep/Score"));
        Engine.RunSeconds(3);
        Assert.Equal("0", Txt("Main/Gameing/HUD/Time"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WordRunner_TwoSpeltWordsPassTheLevel_WrongLetterScoresOne_LastLevelEndsInSleep()
    {
        Load("WordRunner");
        Click("Main/StartButton");
        Engine.RunSeconds(10);
        string first = Word();
        // The first alphabet letter absent from the word; for CAT that is B. UseLetter reports it
        // wrong but still adds 1 to the score.
        char wrong = TrainingLetters.First(c => !first.Contains(c));
        Assert.False(WordManager.Instance.UseLetter(wrong.ToString()));
        Assert.Equal("1", Txt("Main/Gameing/HUD/Score"));

        Spell(first);
        // For a three-letter word: 1 + 5 * 3 = 16.
        Assert.Equal((1 + 5 * first.Length).ToString(), Txt("Main/Gameing/HUD/Score"));
        Assert.True(Shown("Main/Gameing/Guan01"));     // one word: a new word, same level
        // 60 minus the 10 seconds run is 50, so finishing one word keeps the level's clock
        // running.
        Assert.Equal("50", Txt("Main/Gameing/HUD/Time"));

        Spell(Word());
        // The second word passes the level, restarting the clock at 60 and raising the track speed
        // to 15.
        Assert.True(Shown("Main/Gameing/Guan02"));     // two words: the next level, its time and speed
        Assert.False(Shown("Main/Gameing/Guan01"));
        Assert.Equal("60", Txt("Main/Gameing/HUD/Time"));
        Assert.Equal(15f, TrackManager.Instance.MoveSpeed);
        Assert.True(GameManager.IsPlaying);

        // Every level takes two words, and two words in the third level end the game.
        Spell(Word()); Spell(Word());
        Assert.True(Shown("Main/Gameing/Guan03"));
        Spell(Word()); Spell(Word());
        Assert.True(Shown("Main/Gameing/Sleep"));
        Assert.False(GameManager.IsPlaying);
    }

    /// <summary>
    /// The wrong letter comes from this alphabet, using only characters the current word lacks.
    /// </summary>
    const string TrainingLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    [Fact]
    public void WordRunner_SecondPlay_TrackPiecesKeepTheirSpacing()
    {
        Load("WordRunner");
        Click("Main/StartButton");
        Engine.RunSeconds(7);                                   // pieces have wrapped
        // Jumps straight to Sleep instead of waiting out the timer.
        GameStateHelper.ChangeGameState("/Main/Gameing/Sleep");
        Click("Main/Gameing/Sleep/AgainButton");
        Click("Main/StartButton");                              // the second play resets the track
        // Samples every 2 seconds for 12 seconds; sorting the six pieces by z, each gap must stay
        // between 19 and 21.
        for (int s = 0; s < 6; s++)
        {
            Engine.RunSeconds(2);
            float[] z = Enumerable.Range(1, 6).Select(i => Find("Track/Track0" + i).transform.localPosition.z).OrderBy(v => v).ToArray();
            for (int i = 1; i < z.Length; i++)
                Assert.InRange(z[i] - z[i - 1], 19f, 21f);
        }
    }

    // ---- ChaoShiLi puzzle ------------------------------------------------------------------------

    string PicturePath(int n) => Path.Combine(Engine.DataPath, "..", "Config", "ChaoShiLi2d", n.ToString("D3") + ".png");

    /// <summary>
    /// LoadImage replaces the 2 by 2 placeholder size with the file's own dimensions.
    /// </summary>
    Color32[] Source(int n)
    {
        var t = new Texture2D(2, 2);
        Assert.True(t.LoadImage(File.ReadAllBytes(PicturePath(n))));
        return t.GetPixels32();
    }

    static List<Sprite> Images(string gameType) => Find("Content/" + gameType).GetComponent<GameType>().images;
    /// <summary>
    /// Pixels of the material's main texture, compared below against Source to prove the reference
    /// is unfiltered.
    /// </summary>
    static Color32[] Reference() => ((Texture2D)PuzzleGameTypeManager.Instance.SourceImageMaterial.mainTexture).GetPixels32();
    static int Pieces() => Find("ChaoShiLi/Win_Board/Pieces").transform.childCount;
    static Sprite BoardPicture() => Find("ChaoShiLi/Win_Board/Picture").GetComponent<Image>().sprite;

    [Fact]
    public void ChaoShiLi_PicturesAreGaborFilteredAndGrey_ColourTypeKeepsColour()
    {
        Load("ChaoShiLi");
        Engine.RunUntilIdle();
        // Counts the shipped PNGs; Game1 must hold one sprite per file, with file n at index n -
        // 1.
        int shipped = Directory.GetFiles(Path.GetDirectoryName(PicturePath(1)), "*.png").Length;
        Assert.True(shipped >= 3);
        Assert.Equal(shipped, Images("Game1").Count);
        for (int n = 1; n <= shipped; n++)
        {
            Color32[] src = Source(n), grey = Images("Game1")[n - 1].texture.GetPixels32();
            Assert.Equal(src.Length, grey.Length);
            // Each Game1 pixel must be grey, some must be above black, and more than a quarter
            // must differ from the source in red or green.
            Assert.All(grey, p => Assert.True(p.r == p.g && p.g == p.b));
            Assert.Contains(grey, p => p.r > 0);                                 // edges come through
            Assert.True(Enumerable.Range(0, src.Length).Count(i => src[i].r != grey[i].r || src[i].g != grey[i].g) > src.Length / 4);
        }
        // Game2 keeps colour: at least one pixel has unequal channels.
        Color32[] colour = Images("Game2")[0].texture.GetPixels32();
        Assert.Contains(colour, p => p.r != p.g || p.g != p.b);
    }

    [Fact]
    public void ChaoShiLi_ChoosePictureAndPieces_BoardWithUnfilteredReference_GameOverButtons()
    {
        Load("ChaoShiLi");
        // Clicked before RunUntilIdle, so the loading panel and overlay mask stay up until the
        // pictures finish.
        Engine.Click(Find("ChaoShiLi/Win_MainMenu/Game1Button"));          // before the pictures are in
        Assert.True(Shown("Loading") && Shown("LoadingOverlay/Mask"));
        Engine.RunUntilIdle();
        Assert.False(Shown("Loading") || Shown("LoadingOverlay/Mask"));
        Assert.Equal("超视力拼图（黑白）", Txt("ChaoShiLi/Win_GameMenu/Title"));
        Assert.Null(Engine.FindPath("ChaoShiLi/Win_MainMenu"));
        // Menu item i shows the sprite at index i.
        Assert.Same(Images("Game1")[4], Find("ChaoShiLi/Win_GameMenu/Images/ImageItem4").GetComponent<Image>().sprite);

        Click("ChaoShiLi/Win_GameMenu/Levels/Level1");                     // 2 x 2
        // ImageItem2 is index 2 but file 003, because the indices start at 0 and the files at 1.
        Click("ChaoShiLi/Win_GameMenu/Images/ImageItem2");
        Assert.Null(Engine.FindPath("ChaoShiLi/Win_GameMenu"));
        Assert.Equal(4, Pieces());
        Assert.Same(Images("Game1")[2], BoardPicture());
        Assert.Equal(Source(3), Reference());                              // the unfiltered picture

        Click("ChaoShiLi/Win_Board/FinishButton");
        // Replay rebuilds the same picture and grid.
        Click("ChaoShiLi/Win_GameOver/ReplayButton");
        Assert.Null(Engine.FindPath("ChaoShiLi/Win_GameOver"));
        Assert.Equal(4, Pieces());
        Assert.Same(Images("Game1")[2], BoardPicture());
        Assert.Equal(Source(3), Reference());

        Click("ChaoShiLi/Win_Board/FinishButton");
        // The next picture moves from index 2 to index 3, file 004, keeping the 2 by 2 grid.
        Click("ChaoShiLi/Win_GameOver/NextPicButton");
        Assert.Same(Images("Game1")[3], BoardPicture());
        Assert.Equal(4, Pieces());
        Assert.Equal(Source(4), Reference());                              // the next picture's reference

        Click("ChaoShiLi/Win_Board/FinishButton");
        Click("ChaoShiLi/Win_GameOver/BackGameMenuButton");
        Assert.True(Shown("ChaoShiLi/Win_GameMenu"));
        Assert.Null(Engine.FindPath("ChaoShiLi/Win_Board"));
        // Level3 gives 16 pieces, and ImageItem0 maps to file 001.
        Click("ChaoShiLi/Win_GameMenu/Levels/Level3");                     // 4 x 4
        Click("ChaoShiLi/Win_GameMenu/Images/ImageItem0");
        Assert.Equal(16, Pieces());
        Assert.Equal(Source(1), Reference());

        Click("ChaoShiLi/Win_Board/FinishButton");
        Click("ChaoShiLi/Win_GameOver/BackMainMenuButton");
        Assert.True(Shown("ChaoShiLi/Win_MainMenu"));
        Assert.Null(Engine.FindPath("ChaoShiLi/Win_Board"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChaoShiLi_StereoModeChosenIsShownAgainAndKept()
    {
        Load("ChaoShiLi");
        Engine.RunUntilIdle();
        // The toggle only records the choice; the cameras switch when Game1Button closes the menu.
        Click("ChaoShiLi/Win_MainMenu/Stereo/FuChouToggle");
        Click("ChaoShiLi/Win_MainMenu/Game1Button");                       // closing the menu applies the mode
        Assert.False(Find("Puzzle3D/StereoCamera1").activeSelf);
        Assert.True(Find("Puzzle3D/StereoCamera2").activeSelf);

        Click("ChaoShiLi/Win_GameMenu/BackButton");
        // Returning to the main menu shows the earlier choice, and Game2 keeps camera 2 without
        // clicking the toggle again.
        Assert.True(Find("ChaoShiLi/Win_MainMenu/Stereo/FuChouToggle").GetComponent<Toggle>().isOn);
        Assert.False(Find("ChaoShiLi/Win_MainMenu/Stereo/FenKaiToggle").GetComponent<Toggle>().isOn);
        Click("ChaoShiLi/Win_MainMenu/Game2Button");
        Assert.True(Find("Puzzle3D/StereoCamera2").activeSelf);
        Assert.False(Find("Puzzle3D/StereoCamera1").activeSelf);
    }
}
