using UnityEngine;
using DG.Tweening;

public class WaterWorldScript : MonoBehaviour
{
    public Transform water;
    public Transform vortex;
    public Transform[] corks;
    public float[] waterY;
    public int waterLevel; 

    /// <summary>
    /// Each call uses waterLevel to index corks and waterY, then increments it, so both arrays need
    /// one entry per drain.
    /// </summary>
    public void DrainWater()
    {
        vortex.transform.position = corks[waterLevel].position;
        water.DOMoveY(waterY[waterLevel], 3).SetDelay(1);
        vortex.DOScale(1, 0.3f);
        vortex.DOScale(0, 0.3f).SetDelay(3);
        waterLevel++;
    }
}
