// Stand-in for the ad service: an interstitial prints one line instead of showing an ad.
using UnityEngine;

public class AdMobHelper : MonoBehaviour
{
    public void ShowInterstitial()
    {
        Debug.Log("[ad] interstitial");
    }
}
