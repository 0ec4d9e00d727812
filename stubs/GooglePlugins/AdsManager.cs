// Stand-in for the ad service: no ad is ever available, showing one only logs a line.
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    public void Show()
    {
        Debug.Log("Ads: no ad available");
    }
}
