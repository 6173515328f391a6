/*
 * Shows each fairy plant once its fairy's level is above zero. Init gives every plant its index
 * and sets its active state. RefreshPlant checks again after a delay but only turns plants on.
 */
using System.Collections;
using UnityEngine;

public class PlantManager : MonoBehaviour
{
    public FairyPlant[] fairyPlants = new FairyPlant[Config.fairyVariarity];

    public void Init()
    {
        for (int i = 0; i < this.fairyPlants.Length; i++)
        {
            this.fairyPlants[i].SetIndex(i);
            this.fairyPlants[i].gameObject.SetActive(PlayerData.GetFairyLevel(i) > 0);
        }
    }

    public void RefreshPlant(float time, bool withEffect)
    {
        this.StartCoroutine(this.RefreshPlantRoutine(time));
    }

    private IEnumerator RefreshPlantRoutine(float time)
    {
        // A plant is never hidden here. One whose level is zero stays as it is until Init runs.
        yield return new WaitForSeconds(time);

        foreach (FairyPlant plant in this.fairyPlants)
        {
            if (PlayerData.GetFairyLevel(plant.FairyIndex) > 0 && !plant.gameObject.activeSelf)
            {
                plant.gameObject.SetActive(true);
            }
        }
    }
}
