using UnityEngine;

public class PlantManager : MonoBehaviour
{
    public void Init()
    {
    }

    public void RefreshPlant(float time, bool withEffect)
    {
    }
}
