/*
 * Checks idle income: HP each second from born fairies and the flowers they drop, fairy plants
 * growing, golden hearts on outer plants and the tree, and the special heart from crying. The
 * total is read from the private static hpTotal through reflection and compared as a digit string.
 * AssertPays snapshots the total before a tap and checks that the tap adds exactly the given
 * amount. Taps are sent as OnMouseDown messages through TestGame.Send.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlantTests
{
    private static void Tap(Component c) => TestGame.Send(c, "OnMouseDown");

    /// <summary>
    /// Joins entries 0 to DegreeInt only, so higher unused entries do not affect comparisons. For
    /// example, values {5, 3, 0, 0} with DegreeInt 1 give "5,3".
    /// </summary>
    private static string Digits(HealingPoint h) => string.Join(",", h.Values.Take(h.DegreeInt + 1));

    private static HealingPoint Hp() => (HealingPoint)typeof(PlayerData).GetField("hpTotal", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>Asserts that tap adds exactly pay to the total.</summary>
    private static void AssertPays(SimpleHP pay, Action tap)
    {
        // Expected is built from the total's values before tap runs.
        var expected = new HealingPoint(Hp().Values);
        expected.Add(pay);
        tap();
        Assert.Equal(Digits(expected), Digits(Hp()));
    }

    private static void NewWithFairy(int fairy)
    {
        TestGame.New();
        // Setting the fairy's level key before a restart makes the game load with that fairy
        // already born.
        PlayerPrefs.SetInt("fy_lv" + fairy, 1);
        TestGame.Restart();
    }

    private static GoldenHeart[] Hearts(Plant plant)
        => Enumerable.Range(0, plant.transform.childCount).Select(i => plant.transform.GetChild(i).GetComponent<GoldenHeart>()).ToArray();

    [Fact]
    public void ABornFairyEarnsEachSecondAndDropsAFlowerThatPaysFiftySecondsWhenTapped()
    {
        NewWithFairy(0);
        float born = Time.time;
        var perSecond = PlayerData.fairy_HpPerSecond[0];
        Engine.Run(10.5f);
        // Starts from an empty one-entry total. 10.5 seconds must pay exactly ten whole seconds.
        var tenSeconds = new HealingPoint(new int[1]);
        tenSeconds.Add(perSecond.Clone().Mult(10));
        Assert.Equal(Digits(tenSeconds), Digits(Hp()));

        FairyFlower flower = null;
        // Polls every half second, up to 120 seconds. The flower must appear 61 to 121 seconds
        // after the birth.
        for (int i = 0; i < 240 && flower == null; i++) { Engine.Run(0.5f); flower = TestGame.Get<FairyFlower>(); }
        Assert.NotNull(flower);
        Assert.InRange(Time.time - born, 61f, 121f);
        Engine.Run(3f);
        // Three seconds later it has fallen to between y = −12.5 and −7.5.
        Assert.InRange(flower.transform.position.y, -12.5f, -7.5f);

        AssertPays(perSecond.Clone().Mult(50), () => Tap(flower));
        // Its collider turns off on the tap. The object is destroyed within 1.1 seconds, which
        // Unity's null check on a destroyed object detects.
        Assert.False(flower.collider.enabled);
        Engine.Run(1.1f);
        Assert.True(flower == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFairysBirthFliesTheNewFairyThenGrowsItsPlant()
    {
        TestGame.New();
        var plant = TestGame.Get<PlantManager>().fairyPlants[1];
        var fairy = FairyManager.instance.fairies[1];
        Assert.False(plant.gameObject.activeSelf);
        Assert.False(fairy.gameObject.activeSelf);

        TestGame.Get<Menu_Fairy>().OnClickLevelUp(1);
        // Seven seconds after the level-up, the fairy is shown and the blocker is up, but the
        // plant is not yet active.
        Engine.Run(7f);
        Assert.Equal(1, PlayerData.GetFairyLevel(1));
        Assert.True(fairy.gameObject.activeSelf);
        Assert.True(FairyManager.instance.blocker.activeSelf);
        Assert.False(plant.gameObject.activeSelf);

        // 0.6 seconds later, the plant for fairy 1 appears in its Grow state. After two more
        // seconds the blocker is gone and the fairy is idle.
        Engine.Run(0.6f);
        Assert.True(plant.gameObject.activeSelf);
        Assert.Equal(1, plant.FairyIndex);
        Assert.Equal("Grow", plant.animator.CurrentState);
        Engine.Run(2f);
        Assert.False(FairyManager.instance.blocker.activeSelf);
        Assert.Equal("Idle", fairy.bodyAnimator.CurrentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlantsOfBornFairiesShowAtStartAndARefreshGrowsOnlyNewOnes()
    {
        NewWithFairy(2);
        var plants = TestGame.Get<PlantManager>().fairyPlants;
        // There is one plant per fairy variety, in index order, and only born fairies' plants are
        // active.
        Assert.Equal(Config.fairyVariarity, plants.Length);
        Assert.Equal(new[] { 2 }, plants.Where(p => p.gameObject.activeSelf).Select(p => p.FairyIndex));
        Assert.Equal(Enumerable.Range(0, plants.Length), plants.Select(p => p.FairyIndex));

        Engine.Run(1f);
        PlayerData.FairyLevelUp(4);
        // Refreshing after fairy 4 is born starts only plant 4's animation. Plant 2, already
        // grown, is well past its first loop.
        TestGame.Get<PlantManager>().RefreshPlant(0.5f, true);
        Engine.Run(0.6f);
        Assert.Equal(new[] { 2, 4 }, plants.Where(p => p.gameObject.activeSelf).Select(p => p.FairyIndex));
        Assert.True(plants[2].animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.5f);
        Assert.True(plants[4].animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AGoldenHeartGrowsOnAnOuterPlantWithinHalfAnHourAndPaysAHundredTaps()
    {
        TestGame.New();
        var plant = TestGame.Get<OuterPlant>();
        Assert.All(Hearts(plant), h => Assert.False(h.gameObject.activeSelf));

        // Within half an hour exactly one heart shows, in its Create state. The first tap pays 100
        // cries; a second tap pays nothing.
        Engine.Run(1800f);
        var heart = Assert.Single(Hearts(plant), h => h.gameObject.activeSelf);
        Assert.Equal("Create", heart.GetComponent<Animator>().CurrentState);

        AssertPays(PlayerData.hpPerCry_Original.Clone().Mult(100), () => Tap(heart));
        AssertPays(new SimpleHP(0), () => Tap(heart));
        Engine.Run(1.1f);
        Assert.False(heart.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GoldenHeartsPayMoreOnATreeAndAsNoonNaAndAPlantShowsOnlyHiddenOnes()
    {
        TestGame.New();
        var tree = TestGame.Get<Tree>();
        // The last OuterPlant found among the scene objects is the one used for the NoonNa heart.
        var noonNaPlant = Engine.Objects.Select(go => go.GetComponent<OuterPlant>()).Last(p => p != null);

        tree.MakeRandomGoldenHeart(false);
        tree.MakeRandomGoldenHeart(false);
        tree.MakeRandomGoldenHeart(false);
        Assert.All(Hearts(tree), h => Assert.Equal("Idle", h.GetComponent<Animator>().CurrentState));
        // Tree hearts start Idle and pay 200 cries each; the NoonNa heart pays 500.
        AssertPays(PlayerData.hpPerCry_Original.Clone().Mult(200), () => Tap(Hearts(tree)[0]));

        noonNaPlant.MakeRandomGoldenHeart(true);
        var noonNa = Assert.IsType<NoonNaHeart>(Assert.Single(Hearts(noonNaPlant), h => h.gameObject.activeSelf));
        AssertPays(PlayerData.hpPerCry_Original.Clone().Mult(500), () => Tap(noonNa));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithTheSpecialHeartUpgradeASpecialHeartAppearsAndGivesAGem()
    {
        TestGame.New(3);
        var crying = TestGame.Get<CryingSystem>();
        var special = crying.specialHeart;
        // 3000 cries without the upgrade never show the special heart. After the upgrade, crying
        // continues until it shows, up to 60000 taps.
        for (int i = 0; i < 150 * 20; i++) crying.OnClickBg();
        Assert.False(special.gameObject.activeSelf);

        PlayerData.UpgradeLevelUp((int)UpgradeCategory.SpecialHeart);
        for (int i = 0; i < 150 * 400 && !special.gameObject.activeSelf; i++) crying.OnClickBg();
        Assert.True(special.gameObject.activeSelf);

        // Tapping it gives one jewel, plays the jewel sound and hides it.
        Tap(special);
        Assert.Equal(1, PlayerData.Jewel);
        Assert.Equal(SoundManager.instance.sfx_GetJewel, SoundManager.instance.fxSource.lastPlayed);
        Assert.False(special.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
