/*
 * Holds the Animator on the same object so other scripts can fire its triggers.
 */
using UnityEngine;

public class PlayerAnims : MonoBehaviour
{
    public Animator animator;
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }
}
