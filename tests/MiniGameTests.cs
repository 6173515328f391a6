/*
 * Drives the bottom-bar tear skills and the 2048 and flappy mini-games through the test harness,
 * then checks what PlayerData and the on-screen texts show. Each test starts a fresh game with
 * TestGame.New, advances simulated time with Engine.Run or Engine.Frame, and ends by asserting
 * Engine.Errors is empty. The 2048 tests share three helpers. Board builds a chosen position by
 * destroying the spawned tiles and calling the private CreateNewElement through reflection. Swipe
 * feeds a two-frame drag through Input, and Cells reads the board back from where the tiles stand.
 * The flappy tests steer the fairy with a tap rule until the game-over panel shows.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
    /// <summary>
    /// Reaches non-public instance members by reflection: Game2048.CreateNewElement and the
    /// accumulateHp field of GameFlappyBird.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    [Fact]
    public void TearSkillsLastTheirDurationThenCoolDownAndGoOnAfterARestart()
    {
        TestGame.New();
        // Sets a tear level, levels up skills 1 to 3, then grants exactly tear_Cost HP for the
        // tear level-up that follows.
        PlayerData.Tear_Level = 200;
        for (int skill = 1; skill < 4; skill++) TestGame.Get<Menu_Tear>().OnClickLevelUpSkill(skill);
        PlayerData.GainHp(PlayerData.tear_Cost);
        TestGame.Get<Menu_Tear>().OnClickLevelUpTear();
        // Bottom-bar indices of the four skills, also cast to BottomUIType below.
        var skills = new[] { 2, 3, 4, 5 };
        foreach (int i in skills) BottomUIManager.instance.OnClickBottomUI(i);
        // With all four skills running, processed HP per cry should read six times the unprocessed
        // value.
        string sixTimes = PlayerData.hpPerCry_Original.Clone().Mult(6).ToString();

        Assert.Equal(new[] { "30.00B", "x2", "100.00B", "x5" },
            skills.Select(i => BottomUIManager.instance.txt_Value[i].text));
        Assert.Equal(sixTimes, PlayerData.hpPerCry_Processed.ToString());
        // One background tap, then one second: the total should be one processed cry plus one
        // second of the star skill's HP per second.
        TestGame.Get<CryingSystem>().OnClickBg();
        Engine.Run(1f);
        var expected = PlayerData.hpPerCry_Processed.Clone();
        expected.Add(PlayerData.skill_StarHpPerSecond);
        Assert.Equal(expected.ToString(), PlayerData.GetTotalHpStr());

        // At 21 seconds in, a restart must keep all four skills in their duration and keep the
        // six-fold HP per cry.
        Engine.Run(20f);
        TestGame.Restart();
        Assert.All(skills, i => Assert.True(BottomUIManager.instance.IsDuration((BottomUIType)i)));
        Assert.Equal(sixTimes, PlayerData.hpPerCry_Processed.ToString());
        // At 58 seconds only SnowTear is asserted to still be running.
        Engine.Run(37f);
        Assert.True(BottomUIManager.instance.IsDuration(BottomUIType.SnowTear));
        // After another restart and 3 seconds, every skill has ended: its cooldown image shows,
        // its value text is empty, and HP per cry is back to the original.
        TestGame.Restart();
        Engine.Run(3f);
        var bottom = BottomUIManager.instance;
        Assert.All(skills, i => Assert.False(bottom.IsDuration((BottomUIType)i)));
        Assert.All(skills, i => Assert.True(bottom.coolTimeImage[i].gameObject.activeSelf && bottom.txt_Value[i].text == ""));
        Assert.Equal(PlayerData.hpPerCry_Original.ToString(), PlayerData.hpPerCry_Processed.ToString());
        // Kept to show that nothing adds HP over the next 594 seconds without taps.
        string total = PlayerData.GetTotalHpStr();

        Engine.Run(300f);
        TestGame.Restart();
        bottom = BottomUIManager.instance;
        Engine.Run(294f);
        Assert.Equal(total, PlayerData.GetTotalHpStr());
        // Skill 2 is still cooling 294 seconds after the restart and has finished 8 seconds later,
        // while skill 3 is still cooling.
        Assert.True(bottom.coolTimeImage[2].gameObject.activeSelf);
        Engine.Run(8f);
        Assert.False(bottom.coolTimeImage[2].gameObject.activeSelf);
        Assert.True(bottom.coolTimeImage[3].gameObject.activeSelf);
        // These clicks include buttons 3 and 5 and two on button 6; none of them changes processed
        // HP per cry.
        foreach (int i in new[] { 6, 3, 5, 6 }) bottom.OnClickBottomUI(i);
        Assert.Equal(PlayerData.hpPerCry_Original.ToString(), PlayerData.hpPerCry_Processed.ToString());

        // Skill 3 is clicked and then still cooling after 1500 seconds; FeverCoolDown with
        // skill_Fever_Cool followed by a restart clears its cooldown image.
        bottom.OnClickBottomUI(3);
        Engine.Run(1500f);
        Assert.True(bottom.coolTimeImage[3].gameObject.activeSelf);
        bottom.FeverCoolDown(PlayerData.skill_Fever_Cool);
        TestGame.Restart();
        Assert.False(BottomUIManager.instance.coolTimeImage[3].gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Looks only at direct children and drops those without a T component.
    /// </summary>
    static T[] Children<T>(Transform parent) where T : Component
        => Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();

    static Slot2048[] Slots(Game2048 game) => Children<Slot2048>(game.transform);

    /// <summary>The board's numbers, row by row from the top, read from where the tiles stand.</summary>
    static int[] Cells(Game2048 game)
    {
        // The 3x3 layout is used when slots3 is active, otherwise 4x4.
        int n = game.slots3.activeSelf ? 3 : 4;
        var cells = new int[n * n];
        // Each tile adds its number to every cell whose grid position equals its anchored
        // position. Cell i is column i % n and row i / n; for example, with n = 3, i = 5 reads
        // GetPosition(2, 1). Because numbers are summed, two tiles standing on one spot read as
        // their sum.
        foreach (var slot in Slots(game))
            for (int i = 0; i < cells.Length; i++)
                if (slot.GetComponent<RectTransform>().anchoredPosition == game.GetPosition(i % n, i / n)) cells[i] += slot.Number;
        return cells;
    }

    static void Swipe(float dx, float dy)
    {
        // Press at (100, 100), move by (dx, dy) on the next frame, then release. A positive dy is
        // an upward swipe in the board tests.
        Input.Hold(new Vector2(100f, 100f));
        Engine.Frame();
        Input.Hold(new Vector2(100f + dx, 100f + dy));
        Engine.Frame();
        Input.Release();
        // 0.2 seconds of simulated time pass before any caller reads tile positions.
        Engine.Run(0.2f);
    }

    [Fact]
    public void A2048GameScoresMergesClearsEndsWithRewardsAndCoolsDown()
    {
        TestGame.New(3);
        // With tier 1, the 2048 stage-1 entry shows no lock, while the stage-2 entry still shows
        // its condition object.
        PlayerData.HeartHighestTier = 1;
        var bottom = TestGame.Get<BottomUIManager>();
        var game = TestGame.Get<Game2048>();
        bottom.OnClickBottomUI(0);
        Assert.True(bottom.panel2048.IsShow());
        Assert.False(bottom.element2048[1].go_Condition.activeSelf);
        Assert.True(bottom.element2048[2].go_Condition.activeSelf);

        game.GameStart(1);
        // Stage 1 is a 3x3 board that starts with 2s in cells 0 and 2.
        Assert.Equal(new[] { 2, 0, 2, 0, 0, 0, 0, 0, 0 }, Cells(game));
        // Swipes cycle down, left, down, right until the game-over panel shows.
        var dirs = new[] { new Vector2(0f, -50f), new Vector2(-50f, 0f), new Vector2(0f, -50f), new Vector2(50f, 0f) };
        int merges = 0;
        for (int move = 0; !game.gameOverPanel.IsShow(); move++)
        {
            int[] before = Cells(game);
            int tiles = Slots(game).Length;
            Swipe(dirs[move % 4].x, dirs[move % 4].y);
            // A move that changes the board adds one new tile, so merges = tiles before + 1 −
            // tiles after. For example, 5 tiles with one merge leave 4 plus the new tile: 5 + 1 −
            // 5 = 1.
            if (!Cells(game).SequenceEqual(before)) merges += tiles + 1 - Slots(game).Length;
        }

        // The run must end in a clear. HP earned is the score times the original HP per cry.
        // Jewels are reward2048[1] plus one per 30 merges, using integer division, so 65 merges
        // add 2. The best score is stored under "2048b3".
        int score = int.Parse(game.txt_Current.text);
        Assert.Equal("Clear", game.txt_Goal.text);
        Assert.Equal("STAGE CLEAR", game.txt_EndTitle.text);
        Assert.Equal(PlayerData.hpPerCry_Original.Clone().Mult(score).ToString(), PlayerData.GetTotalHpStr());
        Assert.Equal(Config.reward2048[1] + merges / 30, PlayerData.Jewel);
        Assert.Equal(PlayerData.Jewel.ToString(), game.txt_RewardJewel.text);
        Assert.Equal(score, PlayerPrefs.GetInt("2048b3"));

        game.Exit2048();
        // A frame lets the destroyed tiles go, and the 2048 cooldown image ends within 301
        // seconds.
        Engine.Frame();
        Assert.Empty(Slots(game));
        Assert.True(bottom.coolTimeImage[0].gameObject.activeSelf);
        Engine.Run(301f);
        Assert.False(bottom.coolTimeImage[0].gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Keeps only digit characters, so "222 404 224" becomes nine cells.
    /// </summary>
    static int[] Digits(string rows) => rows.Where(char.IsDigit).Select(c => c - '0').ToArray();

    /// <summary>A 2048 game of the given stage whose board holds rows (from the top, one digit a cell).</summary>
    static Game2048 Board(int stage, string rows)
    {
        int[] cells = Digits(rows);
        TestGame.New();
        var game = TestGame.Get<Game2048>();
        game.GameStart(stage);
        // The tiles spawned by GameStart are destroyed, and a frame passes so Slots no longer
        // finds them before the chosen tiles are placed.
        foreach (var slot in Slots(game)) Object.Destroy(slot.gameObject);
        Engine.Frame();
        // Odd stages use a 3x3 board and even stages a 4x4 one, matching the slots3 check in
        // Cells.
        int n = stage % 2 == 1 ? 3 : 4;
        for (int i = 0; i < cells.Length; i++)
            if (cells[i] > 0) typeof(Game2048).GetMethod("CreateNewElement", Private).Invoke(game, new object[] { i % n, i / n, cells[i] });
        Engine.Run(0.2f);
        return game;
    }

    [Theory]
    [InlineData(-50f, 0f, "222 404 224", "420 800 440")]
    [InlineData(50f, 0f, "222 404 224", "024 008 044")]
    [InlineData(0f, 50f, "242 202 244", "484 204 000")]
    [InlineData(0f, -50f, "242 202 244", "000 204 484")]
    public void A2048MoveSlidesAndMergesEachTileOnceTowardTheSwipe(float dx, float dy, string before, string rowsAfter)
    {
        var game = Board(1, before);
        Swipe(dx, dy);
        int[] cells = Cells(game), after = Digits(rowsAfter);
        // After the swipe, exactly one cell differs from the expected rows, and the expected value
        // there is 0: the spot where the new tile appeared.
        Assert.Equal(0, after[Enumerable.Range(0, 9).Single(i => cells[i] != after[i])]);
        // Each tile merges at most once per move. Swiping "222 404 224" left merges 2+2, 4+4 and
        // 2+2, for a score of 4 + 8 + 4 = 16.
        Assert.Equal("16", game.txt_Current.text);
    }

    [Fact]
    public void A2048BoardWithoutAMoveAddsNoTileAndEndsOnlyWhenNoMergeIsLeft()
    {
        var game = Board(2, "2222 0000 0000 0000");
        Swipe(-50f, 0f);
        // "2222" swiped left becomes 4 4, not 8. Three slots remain: two merged tiles and one new
        // tile.
        Assert.Equal(new[] { 4, 4 }, Cells(game).Take(2));
        Assert.Equal(3, Slots(game).Length);

        game = Board(1, "248 000 000");
        Swipe(0f, 50f);
        Swipe(-50f, 0f);
        // This board can move neither up nor left, so it stays unchanged and gains no tile.
        Assert.Equal(Digits("248 000 000"), Cells(game));

        game = Board(1, "242 424 882");
        // The board is full and the upward swipe changes nothing. The left swipe merges the two 8s
        // into 16, and the game goes on.
        Swipe(0f, 50f);
        Assert.False(game.gameOverPanel.IsShow());
        Swipe(-50f, 0f);
        Assert.Equal("16", game.txt_Current.text);
        Assert.False(game.gameOverPanel.IsShow());

        game = Board(1, "242 424 242");
        // A full board with no equal neighbours ends on the next swipe.
        Swipe(50f, 0f);
        Assert.True(game.gameOverPanel.IsShow());
        Assert.Equal("GAME OVER", game.txt_EndTitle.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFlappyGamePaysItsHeartsClearsAtTheLastHeartEndsOnAWallAndCoolsDown()
    {
        TestGame.New(5);
        PlayerData.FairyLevelUp(0);
        PlayerData.FairyLevelUp(2);
        var bottom = TestGame.Get<BottomUIManager>();
        var flappy = TestGame.Get<GameFlappyBird>();
        bottom.OnClickBottomUI(1);
        Assert.True(bottom.panelFlappy.IsShow());
        // Levelling fairies 0 and 2 leaves the flappy stage entries at index 1 and 3 showing their
        // condition objects.
        Assert.Equal(new[] { false, true, false, true }, bottom.elementFlappy.Take(4).Select(e => e.go_Condition.activeSelf));
        flappy.OnClickSelectStage(0);
        Assert.Equal(LanguageManager.fairyName[0, 0], flappy.txt_FairyName.text);
        // Moving right from fairy 0 lands on fairy 2, passing over fairy 1, which was not
        // levelled.
        flappy.OnClickFairyRight();
        Assert.Equal(LanguageManager.fairyName[2, 0], flappy.txt_FairyName.text);
        flappy.OnClickFairyRight();
        flappy.OnClickFairyLeft();
        flappy.OnClickFairyLeft();
        Assert.Equal(LanguageManager.fairyName[0, 0], flappy.txt_FairyName.text);

        flappy.OnClickSelectFairy();
        var fairy = TestGame.Get<MiniGameFairy>();
        Engine.Run(0.5f);
        // After selection the fairy sits at (-5, 0, 0).
        Assert.Equal(new Vector3(-5f, 0f, 0f), fairy.transform.position);
        flappy.GameStart();
        var first = flappy.obstacleParent.GetChild(0);
        Engine.Run(0.5f);
        Assert.True(fairy.transform.position.y > 2f);
        // Half a second after the start, the fairy has risen above y = 2 and the first obstacle is
        // between x = 6 and 7.
        Assert.InRange(first.position.x, 6f, 7f);

        HealingPoint total = null;
        for (int frame = 0; !flappy.gameOverPanel.IsShow() && frame < 10000; frame++)
        {
            // Each frame, total is rebuilt from the saved "thp" count and digit keys. After the
            // loop it holds the total from just before the game ended.
            PlayerData.SaveTotal();
            total = new HealingPoint(Enumerable.Range(0, PlayerPrefs.GetInt("thp") + 1).Select(i => PlayerPrefs.GetInt("thp" + i)).ToArray());
            // The nearest obstacle still ahead of x = −6.6, just behind the fairy at x = −5.
            var next = Children<FlappyObstacle>(flappy.obstacleParent).Where(o => o.transform.position.x > -6.6f).OrderBy(o => o.transform.position.x).First();
            // Once txt_Clear shows text, the aim point is 8 units higher.
            float target = next.transform.position.y + (flappy.txt_Clear.text == "" ? 0f : 8f);
            // Taps only while the fairy is falling and more than 1.5 units below the aim point.
            // The loop stops after 10000 frames even if the game never ends.
            if (fairy.transform.position.y < target - 1.5f && fairy.GetComponent<Rigidbody2D>().velocity.y < 0f) flappy.OnClickBg();
            Engine.Frame();
        }

        Assert.Equal("STAGE CLEAR", flappy.txt_EndTitle.text);
        // The game ended with an obstacle within 1.5 units of the fairy's x, meaning on a wall.
        Assert.Contains(Children<FlappyObstacle>(flappy.obstacleParent), o => Mathf.Abs(o.transform.position.x + 5f) < 1.5f);
        Assert.Equal(int.Parse(flappy.txt_Obstacle.text), PlayerPrefs.GetInt("best_fl"));
        // The clear reward is read from the private accumulateHp field and added to the pre-end
        // total.
        var reward = (SimpleHP)typeof(GameFlappyBird).GetField("accumulateHp", Private).GetValue(flappy);
        total.Add(reward);
        Assert.Equal(total.ToString(), PlayerData.GetTotalHpStr());
        Assert.Equal(reward.ToString(), flappy.txt_RewardHp.text);
        Assert.NotEqual("0", flappy.txt_RewardHp.text);
        Assert.Equal(int.Parse(flappy.txt_RewardJewel.text), PlayerData.Jewel);
        Assert.True(PlayerData.Jewel >= Config.flappyReward[0]);

        GameManager.instance.EndFlappy();
        // Ending the game and clearing, followed by a frame, removes the fairy and every obstacle,
        // and starts the flappy cooldown.
        flappy.ClearEverything();
        Engine.Frame();
        Assert.Null(TestGame.Get<MiniGameFairy>());
        Assert.Equal(0, flappy.obstacleParent.childCount);
        Assert.True(bottom.coolTimeImage[1].gameObject.activeSelf);
        Engine.Run(301f);
        Assert.False(bottom.coolTimeImage[1].gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheFlappyFairyDiesOnTheFloorOrTheCeilingAndGetsNoClearReward()
    {
        foreach (bool tapping in new[] { false, true })
        {
            TestGame.New();
            var flappy = TestGame.Get<GameFlappyBird>();
            flappy.OnClickSelectStage(0);
            flappy.OnClickSelectFairy();
            flappy.GameStart();
            var fairy = TestGame.Get<MiniGameFairy>();
            for (int frame = 0; frame < 100 && !flappy.gameOverPanel.IsShow(); frame++)
            {
                if (tapping) flappy.OnClickBg();
                Engine.Frame();
            }
            Assert.True(flappy.gameOverPanel.IsShow());
            // Without taps the fairy falls to the floor; with a tap every frame it rises to the
            // ceiling. The sign is flipped so both cases land between 12 and 14.
            float y = fairy.transform.position.y * (tapping ? 1f : -1f);
            Assert.InRange(y, 12f, 14f);
            Assert.Equal("GAME OVER", flappy.txt_EndTitle.text);
            Engine.Run(1f);
            // A further second moves the dead fairy not at all.
            Assert.Equal(y, fairy.transform.position.y * (tapping ? 1f : -1f));
            Assert.Empty(Engine.Errors);
        }
    }
}
