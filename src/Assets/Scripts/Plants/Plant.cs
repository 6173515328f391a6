using UnityEngine;

public class Plant : MonoBehaviour
{
    protected virtual void OnEnable()
    {
    }

    public void MakeRandomGoldenHeart(bool withCreateAction)
    {
    }
}
