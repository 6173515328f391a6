/*
 * A clickable planet with two particle effects. PlanetFullCharged arms it and shows the parent
 * effect. A click on an armed planet spends the charge: it reports the index and position to
 * SpinnerManager and plays a sound. SpinStepOn/Off drive the child effect from outside.
 */
using UnityEngine;

public class HeartPlanet : MonoBehaviour
{
    public int planetIndex;
    public ParticleSystem parentParticle;
    public ParticleSystem childParticle;
    bool isCharged = false;

    /// <summary>
    /// Both effects start stopped each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        childParticle.Stop();
        parentParticle.Stop();
    }


    public void PlanetFullCharged()
    {
        isCharged = true;
        parentParticle.Play();
    }

    public void SpinStepOn()
    {
        childParticle.Play();
    }

    public void SpinStepOff()
    {
        childParticle.Stop();
    }

    void OnMouseDown()
    {
        // Without a prior PlanetFullCharged call, clicks do nothing.
        if (isCharged)
        {
            isCharged = false;
            SpinnerManager.instance.OnClickFullChargedPlanet(planetIndex, transform.position);
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_GetHp);

            parentParticle.Stop();
            // The child effect comes back only while the SpinTear bottom-UI effect is still
            // running.
            if(BottomUIManager.instance.IsDuration(BottomUIType.SpinTear))
            {
                childParticle.Play();
            }
        }
    }
}
