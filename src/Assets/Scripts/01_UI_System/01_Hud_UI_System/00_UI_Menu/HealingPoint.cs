/// <summary>
/// 플레이어의 총 치유력. 1000진법 자릿수로 정확하게 보관: values[i]는 1000^i 자리
/// </summary>
public class HealingPoint
{
    /// <summary>
    /// The array length only grows. After Subtract it can keep leading zero digits, which DegreeInt
    /// skips.
    /// </summary>
    private int[] values;

    public HealingPoint(int[] values)
    {
        if (values == null || values.Length == 0)
        {
            this.values = new int[1];
        }
        else
        {
            // The input is cloned so the caller's array is not shared, and any digit of 1000 or
            // more is carried up.
            this.values = (int[])values.Clone();
            Carry(0);
        }
    }

    /// <summary>
    /// This returns the internal array itself, so writing into it changes the total.
    /// </summary>
    public int[] Values
    {
        get { return values; }
    }

    /// <summary>
    /// 0이 아닌 가장 높은 자리의 인덱스 (없으면 0)
    /// </summary>
    public int DegreeInt
    {
        get
        {
            // The loop stops above index 0, so an all-zero total reports degree 0.
            for (int i = values.Length - 1; i > 0; i--)
            {
                if (values[i] != 0)
                    return i;
            }
            return 0;
        }
    }

    public void Add(SimpleHP amount)
    {
        if (amount == null)
            return;

        // For example, [999] plus SimpleHP(2), whose digits are [2], gives [1001]. Carry then
        // grows the array and yields [1, 1].
        int[] digits = amount.ToDigits();
        Grow(digits.Length);

        for (int i = 0; i < digits.Length; i++)
            values[i] += digits[i];

        Carry(0);
    }

    /// <summary>
    /// 총량이 부족하면 아무것도 바꾸지 않고 false
    /// </summary>
    public bool Subtract(SimpleHP amount)
    {
        if (amount == null)
            return true;

        int[] digits = amount.ToDigits();

        // The comparison pads the shorter array with zeros, so a longer amount can still be equal
        // or smaller.
        if (Compare(digits) < 0)
            return false;

        // For example, [0, 1] minus [1]: digit 0 becomes -1 + 1000 = 999 with a borrow of 1, and
        // digit 1 becomes 0, giving [999, 0].
        int borrow = 0;
        for (int i = 0; i < values.Length; i++)
        {
            int value = values[i] - borrow - (i < digits.Length ? digits[i] : 0);
            if (value < 0)
            {
                value += 1000;
                borrow = 1;
            }
            else
            {
                borrow = 0;
            }
            values[i] = value;
        }
        return true;
    }

    public override string ToString()
    {
        int degree = DegreeInt;
        if (degree == 0)
            return values[0].ToString();

        // For example, [500, 234, 1]: degree 2, and (1 × 1000 + 234) / 10 = 123 hundredths, which
        // formats as "1.23B".
        return SimpleHP.Format(((long)values[degree] * 1000 + values[degree - 1]) / 10, degree);
    }

    private int Compare(int[] digits)
    {
        int length = System.Math.Max(values.Length, digits.Length);
        for (int i = length - 1; i >= 0; i--)
        {
            int mine = i < values.Length ? values[i] : 0;
            int other = i < digits.Length ? digits[i] : 0;
            if (mine != other)
                return mine > other ? 1 : -1;
        }
        return 0;
    }

    private void Grow(int length)
    {
        if (values.Length < length)
            System.Array.Resize(ref values, length);
    }

    private void Carry(int from)
    {
        for (int i = from; i < values.Length; i++)
        {
            if (values[i] >= 1000)
            {
                if (i + 1 >= values.Length)
                    Grow(i + 2);
                // Growing inside the loop is fine because the loop bound reads values.Length again
                // on each pass.
                values[i + 1] += values[i] / 1000;
                values[i] %= 1000;
            }
        }
    }
}
