/// <summary>
/// Costume slot kinds; Count, last, equals the number of kinds, three.
/// </summary>
public enum CostumeType
{
    Hat, Staff, Wing, Count
}
