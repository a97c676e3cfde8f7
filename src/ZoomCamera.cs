/*
 * Sets the camera's orthographic size. Players zoom by pinch or scroll wheel only while panning,
 * within the configured minimum and maximum. Timed death zooms override player zooming while
 * running.
 */
using UnityEngine;
using System.Collections;

public class ZoomCamera : MonoBehaviour {
	
	private const float touchZoomSpeed = 0.0001f;
	private const string scrollWheel = "Mouse ScrollWheel";

	public int orthographicSizeMin = 8;
	public int orthographicSizeMax = 14;
	public float deathZoomTime = 1.5f;
	
	
	[HideInInspector]
	public Camera cam;

	private bool doDeathZoomIn;
	private bool doDeathZoomOut;
	private float orthoSizeDeath;
	private float deathStartTime;

	public static ZoomCamera instance;

	void Awake() 
	{
		instance = this;
		cam = GetComponent<Camera>();
		// The minimum stays at least 1; the camera starts fully zoomed out at the maximum.
		if (orthographicSizeMin < 1f)
			orthographicSizeMin = 1;
		cam.orthographicSize = orthographicSizeMax;
	}
	
	void Update()
	{
		// A running death zoom blocks all player zooming until it finishes.
		if (doDeathZoomIn)
		{
			ZoomInOnDeath();
			return;
		}

		if (doDeathZoomOut)
		{
			ZoomOutOnDeath();
			return;
		}

		// only zoom in pan mode
		if (WinstonCamera.mode != WinstonCamera.CameraMode.Pan)
			return;

		// don't zoom if game is inactive
		if (!GameManager.isGameActive)
			return;

		
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			DoTouchZoom();
		}
		else
		{
			DoScrollZoom();
		}
	}



	/// <summary>
	/// Maps size to 0 at the minimum and 1 at the maximum: size 11 with 8 and 14 gives 3 / 6 = 0.5.
	/// </summary>
	public static float ZoomPercent () {
		return (instance.cam.orthographicSize -  instance.orthographicSizeMin) / (instance.orthographicSizeMax -  instance.orthographicSizeMin);
	}

	public static void StartDeathZoomIn () {
		instance.doDeathZoomIn = true;
		instance.orthoSizeDeath = instance.cam.orthographicSize;
		instance.deathStartTime = Time.time;
	}

	public IEnumerator StartDeathZoomOut () {
		doDeathZoomOut = true;
		orthoSizeDeath = instance.cam.orthographicSize;
		deathStartTime = Time.time;
		// Update also calls ZoomOutOnDeath while the flag is set; progress comes from Time.time,
		// so both calls in a frame set the same size.
		while (doDeathZoomOut) {
			ZoomOutOnDeath();
			yield return new WaitForEndOfFrame();
		}
	}

	void ZoomInOnDeath () {
		// Mathf.Lerp clamps diff, so the size stops at the minimum; from 14 with deathZoomTime
		// 1.5, after 0.75 seconds it is 11.
		float diff = (Time.time - deathStartTime) / deathZoomTime;
		cam.orthographicSize = Mathf.Lerp(orthoSizeDeath, orthographicSizeMin, diff);
			
		if (diff >= 1) 
		{
			doDeathZoomIn = false;
		}
	}

	void ZoomOutOnDeath () {
		// Zooming out takes a quarter of deathZoomTime, 0.375 seconds by default.
		float diff = (Time.time - deathStartTime) / (deathZoomTime / 4);
		cam.orthographicSize = Mathf.Lerp(orthoSizeDeath, orthographicSizeMax, diff);
			
		if (diff >= 1) 
		{
			doDeathZoomOut = false;
		}
	}
	
	void DoScrollZoom () { 
		// zoom with mouse scroll wheel
		if (Input.GetAxis(scrollWheel) > 0)
		{
			// Each frame with positive scroll shrinks the size by one unit, zooming in.
			cam.orthographicSize--;
		}
		else if (Input.GetAxis(scrollWheel) < 0)
		{
			cam.orthographicSize++;
		}
		
		cam.orthographicSize = Mathf.Clamp (cam.orthographicSize, orthographicSizeMin, orthographicSizeMax);
	}
	
	void DoTouchZoom () {
		// Store both touches.
		Touch touchZero = Input.GetTouch(0);
		Touch touchOne = Input.GetTouch(1);

		// Find the position in the previous frame of each touch.
		Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

		// Find the magnitude of the vector (the distance) between the touches in each frame.
		float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).sqrMagnitude;
		float touchDeltaMag = (touchZero.position - touchOne.position).sqrMagnitude;

		// Find the difference in the distances between each frame.
		float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
		
		// Fingers moving apart shrink the size; a squared-distance drop of 10000 adds 1.
		cam.orthographicSize += deltaMagnitudeDiff * touchZoomSpeed;
		cam.orthographicSize = Mathf.Clamp (cam.orthographicSize, orthographicSizeMin, orthographicSizeMax);
		
	}
}
