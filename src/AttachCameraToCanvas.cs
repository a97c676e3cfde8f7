/*
 * Keeps a canvas bound to a camera: each frame, while the canvas has no world camera, it assigns
 * the main camera or else any camera found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachCameraToCanvas: MonoBehaviour
{
    private Canvas thisCanvas;

    private void Start()
    {
        thisCanvas = GetComponent<Canvas>();
    }

    private void Update()
    {
        if (!thisCanvas.worldCamera)
        {
            if (Camera.main)
            {
                thisCanvas.worldCamera = Camera.main;
            }
            else if (FindObjectOfType<Camera>())
            {
                thisCanvas.worldCamera = FindObjectOfType<Camera>();
            }
        }
    }
}
