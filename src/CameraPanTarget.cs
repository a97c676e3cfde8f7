using UnityEngine;

/// <summary>
/// Holds only a speed value and has no behaviour of its own.
/// </summary>
public class CameraPanTarget : MonoBehaviour {
    public float speed = 1;
}
