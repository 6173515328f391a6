/// <summary>
/// Static tuning tables for levels, costs, rewards and flappy obstacles. Arrays are indexed from 0,
/// so their lengths must match the matching Variarity counts.
/// </summary>
public class Config {
    public static readonly int[] maxGoldenHeartPerTree = new int[] { 0, 3, 4, 5, 6, 7 };

    /// <summary>
    /// Ten entries, one per fairy, the same as fairyVariarity.
    /// </summary>
    public static readonly int[] fairy_UnlockLevel = { 30, 50, 100, 200, 300, 400, 500, 600, 700, 800 };
    public static readonly int[] gift_UnlockLevel = { 50, 100, 200, 300, 500 };
    public const int maxFlowerCountPerFariy = 10;
    public const int maxFlowerCountTotal = 50;

    public const int fairyVariarity = 10;
    public const int heartVariarity = 30;
    public const int skinVariarity = 12;
    public const int hatVariarity = 10;
    public const int staffVariarity = 10;
    public const int wingVariarity = 10;
    public const int tierUpgrade_NeedCount = 2;

    public const int quest_demandHeartCreate = 100;
    public const int quest_demandHeartEvolution = 200;

    /// <summary>
    /// These three arrays have twelve entries each, matching skinVariarity; index 0 is free and
    /// gives no bonus.
    /// </summary>
    public static readonly int[] skin_UnlockLevel = { 0, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
    public static readonly int[] skin_Cost = { 0, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };
    public static readonly int[] skin_Bonus = { 0, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000 };
    public static readonly int[] hat_Cost = { 30, 50, 70, 100, 120, 150, 200, 250, 300, 400 };
    public static readonly int[] staff_Cost = { 40, 60, 80, 110, 140, 180, 220, 280, 350, 450 };
    public static readonly int[] wing_Cost = { 50, 70, 90, 120, 160, 210, 260, 320, 400, 500 };

    public static readonly int[] obstacleCount = { 50, 50, 50, 50, 50, 50, 50, 50, 50, 50 };
    /// <summary>
    /// These flappy tables have ten entries each. Path width and interval shrink while speed grows,
    /// so index 9 gives 0.8 width, 0.8 interval and 1.2 speed.
    /// </summary>
    public static readonly float[] obstaclePathWidthRate = { 2f, 1.5f, 1.2f, 1.1f, 1f, 0.9f, 0.86f, 0.84f, 0.82f, 0.8f };
    public static readonly float[] obstacleIntervalRate = { 1f, 0.96f, 0.94f, 0.92f, 0.9f, 0.88f, 0.86f, 0.84f, 0.82f, 0.8f };
    public static readonly float[] obstacleSpeedRate = { 1f, 1.04f, 1.06f, 1.08f, 1.1f, 1.12f, 1.14f, 1.16f, 1.18f, 1.2f };

    public static readonly int[] flappyReward = { 10, 20, 30, 40, 50, 60, 80, 100, 150, 200 };

    /// <summary>
    /// Thirty entries, matching heartVariarity; index 0 is zero.
    /// </summary>
    public static readonly int[] reward2048 = { 0, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 220, 240, 260, 280, 300 };
    /// <summary>
    /// Odd indexes rise by 500 (300, 800, 1300, and on), and even indexes from 2 rise by 2000
    /// (2000, 4000, 6000, and on).
    /// </summary>
    public static readonly int[] life2048 = { 0, 300, 2000, 800, 4000, 1300, 6000, 1800, 8000, 2300, 10000, 2800, 12000, 3300, 14000, 3800, 16000, 4300, 18000, 4800, 20000, 5300, 22000, 5800, 24000, 6300, 26000, 6800, 28000, 7300 };

    public const float flappyGravityScale = 6f;
    public const int doubleObstacleStage = 6;
    public const float obstacleInterval = 11f;
    public const float obstacleSpeed = 7f;
    public const float obstaclePathWidth = 5f;
}
