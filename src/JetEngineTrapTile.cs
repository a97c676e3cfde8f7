using UnityEngine;

// The trap tile for the jet engine trap. Plays a burst animation when triggered.
public class JetEngineTrapTile : TrapTile
{
    /// <summary>
    /// Same as the base trap, but it fires the animator's Burst trigger first. The animator must be
    /// set, either assigned or found by SearchForAnimator.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && isEnabled && !TrapTile.hasTrapActivated)
        {
            animator.SetTrigger("Burst");
            StartCoroutine(ActivateTrap(other.transform));
        }
    }

}
