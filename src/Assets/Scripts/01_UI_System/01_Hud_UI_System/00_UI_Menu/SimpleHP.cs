/*
 * An amount of healing power stored as a decimal mantissa times a power of 1000, kept in range by
 * Normalize after each change. ToDigits turns it into base-1000 digits for HealingPoint.Add and
 * Subtract, and Format and TierLetter build the display strings both classes use.
 */
using System;

/// <summary>
/// 치유력의 양: value × 1000^tier, value는 [1, 1000) 안에 유지 (0이면 tier도 0)
/// </summary>
public class SimpleHP
{
    private decimal value;
    private int tier;

    public decimal Value { get { return value; } }
    public int Tier { get { return tier; } }

    public SimpleHP()
    {
        value = 0m;
        tier = 0;
    }

    public SimpleHP(int value)
    {
        this.value = value;
        tier = 0;
        Normalize();
    }

    public SimpleHP(float value, int tier)
    {
        // NaN and non-positive inputs become zero. Values of 1e15 or more are divided by 1000 per
        // tier first, so the decimal conversion stays in range.
        double v = value;
        if (double.IsNaN(v) || v <= 0d)
            v = 0d;
        // decimal에 들어가지 않는 큰 값은 미리 줄여둔다 (float 정밀도 밖이라 손실 없음)
        while (v >= 1e15d)
        {
            v /= 1000d;
            tier++;
        }
        this.value = (decimal)(float)v;
        this.tier = tier;
        Normalize();
    }

    private SimpleHP(decimal value, int tier)
    {
        this.value = value;
        this.tier = tier;
    }

    public SimpleHP Clone()
    {
        return new SimpleHP(value, tier);
    }

    /// <summary>
    /// Mult changes this instance and returns it. A zero or negative amount makes it zero at tier
    /// 0.
    /// </summary>
    public SimpleHP Mult(int amount)
    {
        value *= amount;
        Normalize();
        return this;
    }

    public void Add(SimpleHP other)
    {
        if (other == null || other.value <= 0m)
            return;

        if (value <= 0m)
        {
            value = other.value;
            tier = other.tier;
            return;
        }

        int highTier = Math.Max(tier, other.tier);
        // Both amounts are aligned to the higher tier. For example, 5 at tier 2 plus 500 at tier 1
        // gives 5 + 0.5 = 5.5 at tier 2.
        value = Lower(value, highTier - tier) + Lower(other.value, highTier - other.tier);
        tier = highTier;
        Normalize();
    }

    public override string ToString()
    {
        if (tier == 0)
            return ((long)decimal.Floor(value)).ToString();

        // For example, 1234567 normalizes to 1.234567 at tier 2, floors to 123 hundredths, and
        // displays as "1.23B".
        return Format((long)decimal.Floor(value * 100m), tier);
    }

    /// <summary>
    /// 소수 둘째 자리까지 (내림) + 1000의 거듭제곱 문자: A = 1000, B = 1000^2, ...
    /// </summary>
    public static string Format(long hundredths, int tier)
    {
        return (hundredths / 100) + "." + (hundredths % 100).ToString("00") + TierLetter(tier);
    }

    public static string TierLetter(int tier)
    {
        string letters = string.Empty;
        while (tier > 0)
        {
            tier--;
            // The letters form a bijective base 26: tier 1 is "A", 26 is "Z", and 27 is "AA".
            letters = (char)('A' + tier % 26) + letters;
            tier /= 26;
        }
        return letters;
    }

    /// <summary>
    /// 치유력을 tier 자리부터 0 자리까지 1000진법 자릿수로 (0 자리 아래는 버림)
    /// </summary>
    public int[] ToDigits()
    {
        // For example, 1.5 at tier 1 gives digit 1 and then 0.5 × 1000 = 500, so the result is
        // [500, 1].
        int[] digits = new int[tier + 1];
        decimal rest = value;
        for (int i = tier; i >= 0; i--)
        {
            decimal digit = decimal.Floor(rest);
            digits[i] = (int)digit;
            rest = (rest - digit) * 1000m;
        }
        return digits;
    }

    private static decimal Lower(decimal v, int tierGap)
    {
        // Division stops early once the value has become zero.
        for (int i = 0; i < tierGap && v != 0m; i++)
            v /= 1000m;
        return v;
    }

    private void Normalize()
    {
        if (value <= 0m)
        {
            value = 0m;
            tier = 0;
            return;
        }

        while (value >= 1000m)
        {
            value /= 1000m;
            tier++;
        }

        // This loop raises a value below 1 back up by whole tiers, e.g. 0.5 at tier 1 becomes 500
        // at tier 0.
        while (value < 1m && tier > 0)
        {
            value *= 1000m;
            tier--;
        }
    }
}
