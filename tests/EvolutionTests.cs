/*
 * Drives the evolution view through TestGame and the engine's frame loop. Hearts are read back
 * from the heart pool and moved with simulated mouse messages. They are then checked against
 * PlayerData's stored-star counts, the highest tier and the planets in the main view. Create
 * switches views and waits out the swap and the landing; Merge drops one heart of a tier beside
 * another of the same tier. Several tests seed tiers with StarCreatePermission and then call
 * Restart, so those hearts are built from saved data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EvolutionTests
{
    static List<EvolutionStar> Hearts()
    {
        // Returns the EvolutionStar of every child of the heart pool, in child order.
        var pool = EvolutionSystem.instance.heartPool;
        return Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).GetComponent<EvolutionStar>()).ToList();
    }

    static void Drag(EvolutionStar heart, Vector3 to)
    {
        TestGame.Send(heart, "OnMouseDown");
        Assert.True(heart.IsSelected);
        Input.mousePosition = to;
        TestGame.Send(heart, "OnMouseDrag");
        TestGame.Send(heart, "OnMouseUp");
        Assert.False(heart.IsSelected);
        // One frame after the drop lets the drop's results settle before the caller checks them.
        Engine.Frame();
    }

    /// <summary>In the evolution view, turns n tear hearts into tier-0 hearts and lets them land.</summary>
    static void Create(int n)
    {
        GameManager.instance.OnClickGotoEvolution();
        // 0.6 s covers the view swap, which changes the view type between 0.4 s and 0.6 s (see the
        // swap test).
        Engine.Run(0.6f);
        // Sets the main-view tear heart count directly, so each of the n creation clicks has a
        // heart to spend.
        PlayerData.CurrentHeartInMain = n;
        for (int i = 0; i < n; i++) EvolutionSystem.instance.OnClickCreatePlanet();
        // Gives the created hearts 1.2 s to fall from their spawn point and land.
        Engine.Run(1.2f);
    }

    /// <summary>Drops the first heart of tier on the second one, and returns where.</summary>
    static Vector3 Merge(int tier)
    {
        var same = Hearts().Where(h => h.tier == tier).ToList();
        // Half a unit off the target, so the drop lands near it rather than on it. The merged
        // heart appears at this point.
        Vector3 at = same[1].transform.position + new Vector3(0.5f, 0f, 0f);
        Drag(same[0], at);
        return at;
    }

    /// <summary>
    /// Planets are indexed from tier 1, so tier t is slot t - 1.
    /// </summary>
    static HeartPlanet Planet(int tier) => SpinnerManager.instance.planets[tier - 1];

    [Fact]
    public void TheSwapAnimationReachesTheEvolutionViewAndComesBack()
    {
        TestGame.New();
        GameManager.instance.OnClickGotoEvolution();
        // At 0.4 s the view is still Main; by 0.6 s it is Evolution and the evolution world sits
        // at the origin.
        Engine.Run(0.4f);
        Assert.Equal(ViewType.Main, GameManager.instance.CurrentViewType);
        Engine.Run(0.2f);
        Assert.Equal(ViewType.Evolution, GameManager.instance.CurrentViewType);
        Assert.Equal(Vector3.zero, GameManager.instance.evolution_World.position);

        GameManager.instance.OnClickGotoMain();
        Engine.Run(0.6f);
        Assert.Equal(ViewType.Main, GameManager.instance.CurrentViewType);
        Assert.NotEqual(Vector3.zero, GameManager.instance.evolution_World.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CreateTurnsATearHeartIntoATierZeroHeartOrRefuses()
    {
        TestGame.New();
        var evolution = EvolutionSystem.instance;
        // With no tear hearts in the main view, creation plays Cannot on the main-view max
        // animator and makes no heart.
        evolution.OnClickCreatePlanet();
        Assert.Equal("Cannot", evolution.maxAnimator_InMain.CurrentState);
        Assert.Empty(Hearts());

        Create(5);
        Assert.Equal(5, PlayerData.GetStoredStars(0));
        Assert.Equal(0, PlayerData.CurrentHeartInMain);
        // Counts tier-0 hearts that are no longer at the spawn point (0, 1.3, 0), meaning the ones
        // that have landed.
        Assert.Equal(5, Hearts().Count(h => h.tier == 0 && h.transform.localPosition != new Vector3(0, 1.3f, 0)));
        Assert.Equal("5 / 5", evolution.txt_StoredHeart.text);
        Assert.Equal("", GlobalMessageSystem.instance.txt_Message.text);

        // With storage full at 5 / 5, the next creation plays Cannot in the evolution view and
        // shows a message. The tear heart stays unspent.
        PlayerData.CurrentHeartInMain = 1;
        evolution.OnClickCreatePlanet();
        Engine.Frame();
        Assert.Equal("Cannot", evolution.maxAnimator_InEvolution.CurrentState);
        Assert.NotEqual("", GlobalMessageSystem.instance.txt_Message.text);
        Assert.Equal(5, Hearts().Count);
        Assert.Equal(1, PlayerData.CurrentHeartInMain);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HighSpeedCreationGivesSomeHeartsAtAnUnlockedTier()
    {
        TestGame.New(3);
        // After raising the highest tier to 3 and buying the upgrade, the rate is forced to 2. The
        // assertions then accept any mix of tiers 0 to 3, as long as each tier's stored count
        // matches the hearts on screen.
        for (int i = 0; i < 3; i++) PlayerData.HeartHighestTier++;
        PlayerData.UpgradeLevelUp((int)UpgradeCategory.HighSpeedCreate);
        PlayerData.upgrade_HighSpeedCreateRate = 2;
        Create(5);

        var tiers = Hearts().Select(h => h.tier).ToList();
        Assert.Equal(5, tiers.Count);
        Assert.Contains(0, tiers);
        Assert.Contains(tiers, t => t > 0);
        Assert.All(tiers, t => Assert.InRange(t, 0, 3));
        Assert.All(tiers, t => Assert.Equal(tiers.Count(x => x == t), PlayerData.GetStoredStars(t)));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TwoTierZeroHeartsBecomeATierOneHeartAndUnlockIt()
    {
        TestGame.New();
        Create(2);
        Vector3 at = Merge(0);

        // Two tier-0 hearts merge into one tier-1 heart at the drop point. The stored counts go
        // from 2, 0 to 0, 1 and the storage reads 1 / 5.
        var heart = Assert.Single(Hearts());
        Assert.Equal(1, heart.tier);
        Assert.Equal(at, heart.transform.position);
        Assert.Equal(new[] { 0, 1 }, new[] { PlayerData.GetStoredStars(0), PlayerData.GetStoredStars(1) });
        Assert.Equal(1, PlayerData.Quest_HeartEvolutionCount);
        Assert.Equal("1 / 5", EvolutionSystem.instance.txt_StoredHeart.text);
        // A new tier raises the highest tier and shows that heart's name. It also sets the heart
        // menu row to Lv.1 and turns on the 2048 notice.
        Assert.Equal(1, PlayerData.HeartHighestTier);
        Assert.Equal(LanguageManager.heartName[1, 0], EvolutionSystem.instance.newHeartText.text);
        Assert.Equal("Lv.1", TestGame.Get<Menu_Heart>().elements[1].txt_Level.text);
        Assert.True(BottomUIManager.instance.notice2048.activeSelf);

        GameManager.instance.OnClickGotoMain();
        Engine.Run(0.6f);
        // In the main view, only the planet for the unlocked tier 1 is shown.
        Assert.True(Planet(1).gameObject.activeSelf);
        Assert.False(Planet(2).gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADropOnAnotherTierTooFarAwayOrAtTheTopTierDoesNothing()
    {
        TestGame.New();
        // Seeds one tier-1 heart and two tier-29 hearts; after Restart, Create adds two tier-0
        // hearts, for five in all.
        PlayerData.StarCreatePermission(1, 1);
        PlayerData.StarCreatePermission(29, 2);
        TestGame.Restart();
        Create(2);
        var hearts = Hearts();
        var zero = hearts.First(h => h.tier == 0);

        // Three drops that must not merge: onto another tier, between two hearts at tier 29, and
        // onto a same-tier heart 2.5 units away.
        Drag(zero, hearts.First(h => h.tier == 1).transform.position);
        Drag(hearts.First(h => h.tier == 29), hearts.Last(h => h.tier == 29).transform.position);
        Drag(zero, hearts.Last(h => h.tier == 0).transform.position + new Vector3(2.5f, 0f, 0f));

        Assert.Equal(5, Hearts().Count);
        Assert.Equal(new[] { 2, 1, 2 }, new[] { 0, 1, 29 }.Select(PlayerData.GetStoredStars));
        Assert.Equal(0, PlayerData.Quest_HeartEvolutionCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DoubleAndTripleEvolutionNeedTheirUpgradeAndNeverPassTier29()
    {
        TestGame.New();
        PlayerData.UpgradeLevelUp((int)UpgradeCategory.MaxHeartInEvolution);
        PlayerData.StarCreatePermission(27, 2);
        TestGame.Restart();
        // Both rates are forced to 1 before either upgrade is bought, yet the first merge still
        // gives tier 1.
        PlayerData.upgrade_DoubleEvolutionRate = PlayerData.upgrade_TripleEvolutionRate = 1;
        Create(4);
        Merge(0);
        Assert.Equal(1, Hearts().Count(h => h.tier == 1));

        PlayerData.UpgradeLevelUp((int)UpgradeCategory.DoubleEvolution);
        PlayerData.upgrade_DoubleEvolutionRate = 1;
        // With DoubleEvolution bought, a tier-0 merge jumps to tier 2.
        Merge(0);
        Assert.Equal(1, Hearts().Count(h => h.tier == 2));

        PlayerData.UpgradeLevelUp((int)UpgradeCategory.TripleEvolution);
        PlayerData.upgrade_TripleEvolutionRate = 1;
        // A triple step from tier 27 would pass tier 29, yet the single high heart ends at exactly
        // 29.
        Merge(27);
        Assert.Equal(29, Assert.Single(Hearts(), h => h.tier > 2).tier);
        Assert.Equal(1, PlayerData.GetStoredStars(29));
        Assert.Equal(29, PlayerData.HeartHighestTier);
        // Skipped tiers are unlocked too: every tier from 1 to 29 ends at heart level 1.
        Assert.All(Enumerable.Range(1, 29), t => Assert.Equal(1, PlayerData.GetHeartLevel(t)));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFullPlanetPaysItsHealingPowerAndChargesAgain()
    {
        TestGame.New();
        Create(2);
        Merge(0);
        var planet = Planet(1);
        // At 20 s the planet pays nothing and shows no particles. By 31 s it is full, and one
        // click pays 30 times the tier-1 heart power; a second click pays nothing.
        Engine.Run(20f);
        TestGame.Send(planet, "OnMouseDown");
        Assert.Equal("0", PlayerData.GetTotalHpStr());
        Assert.False(planet.parentParticle.isPlaying);

        Engine.Run(11f);
        Assert.True(planet.parentParticle.isPlaying);
        TestGame.Send(planet, "OnMouseDown");
        string paid = PlayerData.heart_Power[1].Clone().Mult(30).ToString();
        Assert.Equal(paid, PlayerData.GetTotalHpStr());
        Assert.False(planet.parentParticle.isPlaying);
        TestGame.Send(planet, "OnMouseDown");
        Assert.Equal(paid, PlayerData.GetTotalHpStr());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DraggingTheOrbitPaysPerThirtyDegreesOnlyWhileSpinTearLasts()
    {
        TestGame.New();
        var spinner = SpinnerManager.instance;
        Input.mousePosition = Vector3.zero;
        TestGame.Send(spinner, "OnMouseDown");
        Input.mousePosition = new Vector3(120f, 0f, 0f);
        TestGame.Send(spinner, "OnMouseDrag");
        // 120 pixels turn the orbit by -60 degrees, that is 0.5 degrees per pixel. This drag pays
        // nothing because SpinTear is not active.
        Assert.Equal(-60f, spinner.orbit.localRotation.eulerAngles.z, 3);
        Assert.Equal("0", PlayerData.GetTotalHpStr());

        BottomUIManager.instance.OnClickBottomUI((int)BottomUIType.SpinTear);
        // With SpinTear active, the mouse travels 120 and then 50 pixels (85 degrees at the rate
        // above). The test expects exactly two per-spin payments.
        TestGame.Send(spinner, "OnMouseDown");
        Input.mousePosition = new Vector3(0f, 0f, 0f);
        TestGame.Send(spinner, "OnMouseDrag");
        Input.mousePosition = new Vector3(50f, 0f, 0f);
        TestGame.Send(spinner, "OnMouseDrag");
        Assert.Equal(PlayerData.skill_SpinHpPerSpin.Clone().Mult(2).ToString(), PlayerData.GetTotalHpStr());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HeartsHighestTierAndPlanetChargeSurviveARestart()
    {
        TestGame.New();
        Create(3);
        Merge(0);
        Engine.Run(20f);
        // Restart keeps both hearts, their counts, the highest tier and the charge. The planet,
        // charged 20 s before the restart, is not full at 28 s and is full at 31 s.
        TestGame.Restart();

        Assert.Equal(new[] { 0, 1 }, Hearts().Select(h => h.tier).OrderBy(t => t));
        Assert.Equal(new[] { 1, 1 }, new[] { PlayerData.GetStoredStars(0), PlayerData.GetStoredStars(1) });
        Assert.Equal(1, PlayerData.HeartHighestTier);
        Assert.True(Planet(1).gameObject.activeSelf);
        Engine.Run(8f);
        Assert.False(Planet(1).parentParticle.isPlaying);
        Engine.Run(3f);
        Assert.True(Planet(1).parentParticle.isPlaying);
        Assert.Empty(Engine.Errors);
    }
}
