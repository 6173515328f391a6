/// <summary>
/// 요정이 부딪힐 수 있는 대상들을 표현하기 인터페이스
/// </summary>
public interface HittableWithFairy
{
    /// <summary>
    /// Implementers report their kind here, and OnHitWithFairy handles the hit itself.
    /// </summary>
    HittableType GetHittableType();

    void OnHitWithFairy();
}
