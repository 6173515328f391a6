/*
 * Golden heart whose bonus is always 500 times the base, whatever its parent.
 */
using UnityEngine;

public class NoonNaHeart : GoldenHeart
{
    protected override SimpleHP GetBonusHp()
    {
        return PlayerData.hpPerCry_Original.Clone().Mult(500);
    }
}
