using UnityEngine;

public class SpinnerManager : MonoBehaviour
{
    public static SpinnerManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
    }

    public void OnGameQuit()
    {
    }

    public void CheckNewTierStar()
    {
    }

    public void SetOrbitScale()
    {
    }

    public void SpinStepEffectOn()
    {
    }

    public void SpinStepEffectOff()
    {
    }

    public void OnClickFullChargedPlanet(int planetIndex, Vector3 position)
    {
    }
}
