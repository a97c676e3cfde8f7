using UnityEngine;

// Connect an animation to the sound of the underlying trap
public class TrapAnimation : MonoBehaviour
{
    public TrapType trapType;
    public TrapTile trap;

    /// <summary>
    /// Called from an animation, so the used sound stays in time with the trap animation.
    /// </summary>
    public void PlaySound()
    {
      trap.PlayTrapUsed();
    }
}
