/// <summary>
/// 업그레이드 항목들 (Menu_Upgrade의 원소 순서, "upg_lv" + 인덱스로 저장)
/// </summary>
public enum UpgradeCategory
{
    TouchPerOneStar, MaxHeartInMain, MaxHeartInEvolution, AutoCreate, HighSpeedCreate, DoubleEvolution, TripleEvolution, SpecialHeart, Count
}
