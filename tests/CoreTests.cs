/*
 * Checks the core value types and player data: a background tap adding healing power, and SimpleHP
 * printing a value in tiers of a thousand with a letter per tier. It also checks HealingPoint
 * carrying, borrowing and refusing to go negative, and an upgrade level surviving LoadAll.
 */
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ATapAddsItsHealingPowerToTheTotal()
    {
        TestGame.New();
        string perTap = PlayerData.hpPerCry_Processed.ToString();

        TestGame.Get<CryingSystem>().OnClickBg();
        Engine.Frame();

        Assert.Equal(perTap, PlayerData.GetTotalHpStr());
        TestGame.Get<CryingSystem>().OnClickBg();
        // The second tap brings the total to 20, so each tap here is worth 10.
        Assert.Equal("20", PlayerData.GetTotalHpStr());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SimpleHpNormalisesAndPrintsWithTierLetters()
    {
        Assert.Equal("667", new SimpleHP(667).ToString());
        // 1000 becomes 1.00 at tier 1, printed with A. 12345 prints with two decimals as 12.34A.
        Assert.Equal("1.00A", new SimpleHP(1000).ToString());
        Assert.Equal("12.34A", new SimpleHP(12345).ToString());
        // The second argument sets the starting tier, so 9333.5 at tier 1 becomes 9.33 at tier 2,
        // letter B.
        Assert.Equal("9.33B", new SimpleHP(9333.5f, 1).ToString());
        Assert.Equal("0", new SimpleHP().ToString());
        var sum = new SimpleHP(999);
        sum.Add(new SimpleHP(334));
        Assert.Equal("1.33A", sum.ToString());
        Assert.Equal("2.00B", new SimpleHP(1000).Mult(2000).ToString());
    }

    [Fact]
    public void HealingPointCarriesBorrowsAndRefusesToGoBelowZero()
    {
        var total = new HealingPoint(new[] { 999, 999 });
        total.Add(new SimpleHP(1));
        // 999, 999 plus 1 carries into a third slot. Values are kept lowest tier first, up to 999
        // per slot.
        Assert.Equal(new[] { 0, 0, 1 }, total.Values[..3]);
        Assert.Equal(2, total.DegreeInt);
        Assert.Equal("1.00B", total.ToString());

        total.Add(new SimpleHP(9333.5f, 1));
        // 9333.5 at tier 1 splits into 9 at tier 2, 333 at tier 1 and the half as 500 at tier 0,
        // giving 500, 333, 10.
        Assert.Equal(new[] { 500, 333, 10 }, total.Values[..3]);

        Assert.True(total.Subtract(new SimpleHP(501)));
        // 500 minus 501 borrows one from slot 1, leaving 999 and 332.
        Assert.Equal(new[] { 999, 332, 10 }, total.Values[..3]);
        // 11 at tier 2 is more than the 10 held there, so Subtract returns false and every slot is
        // left as it was.
        Assert.False(total.Subtract(new SimpleHP(11, 2)));
        Assert.Equal(new[] { 999, 332, 10 }, total.Values[..3]);
        Assert.Equal("10.33B", total.ToString());
        Assert.Equal(0, new HealingPoint(new int[1]).DegreeInt);
    }

    [Fact]
    public void AnUpgradeLevelSavedByLevelUpComesBackFromLoadAll()
    {
        TestGame.New();
        PlayerData.UpgradeLevelUp((int)UpgradeCategory.HighSpeedCreate);
        Assert.Equal(1, PlayerData.GetUpgradeLevel(UpgradeCategory.HighSpeedCreate));

        PlayerData.LoadAll();

        Assert.Equal(1, PlayerData.GetUpgradeLevel(UpgradeCategory.HighSpeedCreate));
        Assert.Equal(0, PlayerData.GetUpgradeLevel(UpgradeCategory.AutoCreate));
        // On a new game MaxHeartInEvolution reads 1 while AutoCreate reads 0.
        Assert.Equal(1, PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInEvolution));
    }
}
