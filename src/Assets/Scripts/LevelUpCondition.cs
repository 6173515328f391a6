/// <summary>
/// 레벨을 업그레이드 하기 위해 필요한 조건들
/// </summary>
public enum LevelUpCondition
{
    /// <summary>
    /// CanLvlUp is the one success state; the other values name what blocks a level up.
    /// </summary>
    AlreadyMaxLvl, ConditionNotSatisfied, NotEnoughCost, CanLvlUp
};
