using UnityEngine;

/// <summary>
/// Counts the rounds collected with the plain Collect, which shows the interstitial every fifth time.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static int sessionNum;
}
