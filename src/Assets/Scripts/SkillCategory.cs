/// <summary>
/// Skill categories; the trailing Count equals four, the number of categories.
/// </summary>
public enum SkillCategory
{
    Spin, Fever, Star, Storm, Count
}
