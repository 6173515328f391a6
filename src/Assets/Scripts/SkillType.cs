/// <summary>
/// Skill kinds; the trailing Count equals four, the number of kinds.
/// </summary>
public enum SkillType
{
    SpinTear, FeverTear, StarTear, StormTear, Count
}
