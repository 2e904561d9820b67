using UnityEngine;

/// <summary>
/// The money that a fruit is worth when the player catches it.
/// </summary>
public class friutPrice : MonoBehaviour
{
    public float price;
}
