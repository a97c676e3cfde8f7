using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// All camera movement goes through the parent transform. The static mode decides which movement
/// runs each frame.
/// </summary>
public class WinstonCamera : MonoBehaviour {

	public enum CameraMode {Pan, Drag, Overview, Focus}

	/// <summary>
	/// Static so ZoomCamera can read it; zooming happens only in Pan.
	/// </summary>
	public static WinstonCamera.CameraMode mode;
	public  Grid grid;
	public float panSpeed = 10f;
	public float dragDampTime = 0.15f;
	public bool invertPanControls;

	private bool alwaysEnableControl; // testing purposes
	private bool isCharacterDead; // used to signal the death zoom out, and cursor enable/disable

	private Vector3 lastPosition; // for camera pan
	private Vector3 boundsVelocity;
	private Transform dragTarget;
	private Transform moveTransform; // the camera will be parented to this transform to make moving around easier
	private Vector3 velocity; // for panits with drag
	private Vector3 focusTarget;
	private Vector3 focusStartPos;
	private float focusDuration;
	private float focusStartTime;


	public static WinstonCamera instance;
	
	void Start () {
		instance = this;
		isCharacterDead = false;
		mode = CameraMode.Pan;
		// The camera needs a parent. The parent is reset to the origin before any focus or pan.
		moveTransform = transform.parent;
		moveTransform.position = Vector3.zero;
		moveTransform.eulerAngles = Vector3.zero;

		// Dragging a piece switches to follow mode. Any wall or floor move returns to Pan.
		GameManager.OnDragStart += EnableDragCam;
		GameManager.OnWallMoved += DisableDragCam;
		GameManager.OnFloorMoved += DisableDragCam;
        StartCoroutine(DelayedStart());
	}
	

	void LateUpdate () {

		// update focus movement even if game is inactive
		if (mode == CameraMode.Focus) {
			// Runs before the active check so the overview and death focus move while the game is
			// inactive.
			PanTowardsFocusTarget();
		}

		// control gameplay
		if (!GameManager.isGameActive && !alwaysEnableControl || Time.timeScale == 0f)
			return;

		// Focus and Overview do no per-frame work here.
		switch (mode) {
			case CameraMode.Pan: 
				DoCameraPan();
				// check if we should adjust the camera
				if (OutOfBounds()) 
					moveTransform.position = AdjustToBounds();
				break;
			case CameraMode.Drag:
				CenterOnDraggableObject ();
				break;
		}
		
	}

    IEnumerator DelayedStart() {
        yield return new WaitForSeconds(1f);

        if (OverviewTargets.instance != null && !GameManager.isRetry) {
            // put the camera on the first overview target
            Transform[] cameraStartPosition = OverviewTargets.instance.targets;

            if (cameraStartPosition != null && cameraStartPosition.Length > 0) {
                // A duration of 0 becomes 0.001, which PanTowardsFocusTarget completes in one
                // frame, so the camera jumps to the first target.
                yield return StartCoroutine(WaitForFocus(OverviewTargets.instance.targets[0], 0f));
            }
        }
		else if (GameManager.isRetry) {
			while (GameManager.GetWinston() == null)
				yield return null;
			Transform winston = GameManager.GetWinston().transform;

			// A 0.1 duration is also completed in one frame.
			yield return StartCoroutine(WaitForFocus(winston, 0.1f));
		}


        // The loading screen fades only after the first focus has finished.
        LoadingScreen.FadeOut();
        GameManager.CheckForNewMechanics();
    }


	/// <summary>
	/// Called when game manager reports the game is going to start. GameManager.StartGame is called after the overview animation finishes.
	/// </summary>
	public void StartLevelOverview () {
		StartCoroutine(DoStartLevelOverview());
	}

	IEnumerator DoStartLevelOverview () {
        Debug.Log("doing level overview" + Time.time);
		yield return StartCoroutine(DoLevelOverview());
        Debug.Log("finished level overview" + Time.time);
		if (GameManager.instance != null) {
            Debug.Log(" about to start game");
			GameManager.instance.StartGame ();
		}
	}

	IEnumerator DoLevelOverview () {
		if (GameManager.isRetry) {
			yield break;
		}
		Transform winston = GameManager.GetWinston ().transform;

		yield return StartCoroutine (PanThroughTargets (winston)); 

	}

	IEnumerator PanThroughTargets (Transform winston) {

		float commonDuration = 2f;
		if (OverviewTargets.instance != null) {
			foreach (Transform target in OverviewTargets.instance.targets) {
				// The first target is skipped because DelayedStart already placed the camera
				// there.
				if (target == null || target == OverviewTargets.instance.targets[0])
					continue;
				yield return StartCoroutine (WaitForFocus (target, commonDuration));
			}
		}

		// The tour always ends on Winston.
		yield return StartCoroutine (WaitForFocus (winston, commonDuration));
	}


	IEnumerator WaitForFocus (Transform target, float duration) {
		if( target == null)
			yield break;
		FocusOnTarget (target, duration);
		// Waits until PanTowardsFocusTarget sets Pan again. Any other mode change also ends the
		// wait.
		while (mode == CameraMode.Focus) {
			yield return null;
		}
	}

	public void FocusOnCharacterDeath (Transform character, float duration) {
		isCharacterDead = true;
		FocusOnTarget (character, duration);
	}

	public void FocusOnTarget (Transform target, float duration) {
		// bug with duration - near 0 can cause new focus lerp to be bounce towards old one
		if (duration <= 0f)
			duration = 0.001f;

		focusStartPos = moveTransform.position;
		focusStartTime = Time.time;
		focusDuration = duration;
		mode = CameraMode.Focus;


		Vector3 targetPos = Camera.main.WorldToViewportPoint (target.position);
		// The offset is in viewport heights, with 6 when zoomed fully in and 4 when fully out.
		// With size 11 between 8 and 14 the offset is 5.
		float max = 4f;
		float min = 6f;
		float downOffset = Mathf.Lerp(min, max, ZoomCamera.ZoomPercent());
		focusTarget = Camera.main.ViewportToWorldPoint (targetPos - new Vector3 (0, downOffset, 0));
		focusTarget.z = 0f;
	}

	void PanTowardsFocusTarget () {
		float diff = (Time.time - focusStartTime) / focusDuration;
		// turn off lerp if duration is near 0. isnt consisten otherwise
		if (focusDuration <= 0.1f)
			diff = 1f;
		moveTransform.position = Vector3.Lerp (focusStartPos, focusTarget, diff);
		if (diff >= 1) {
			mode = CameraMode.Pan;
			// A death focus hands over to the death zoom-in once it arrives.
			if (isCharacterDead) {
				isCharacterDead = false;
				ZoomCamera.StartDeathZoomIn ();
			}
		}
	}

	void DoCameraPan () {
		if (Input.GetMouseButtonDown (0)) {
			lastPosition = Input.mousePosition;
		}

		if (Input.GetMouseButton (0)) {
			// A 100 px mouse move with panSpeed 10 gives 1 viewport unit. Vertical movement is
			// then scaled five times.
			Vector3 delta = (Input.mousePosition - lastPosition) / 1000 * panSpeed;
			delta.y *= 5;
			if (invertPanControls)
				delta *= -1;

			if (delta.sqrMagnitude == 0)
				return;
			
			Vector3 oldPosition = moveTransform.position;
			Vector3 middle = new Vector3 (0.5f, 0.5f, 0f) + delta; // tigger pan
			Vector3 worldPoint = Camera.main.ViewportToWorldPoint (middle);
			worldPoint.z = 0f;
			moveTransform.position = worldPoint;

			// The whole move is reverted rather than clamped, so a pan that would leave the bounds
			// does nothing.
			if (OutOfBounds())
				moveTransform.position = oldPosition; // undo move
					
			lastPosition = Input.mousePosition;
		}
	}
	#region camera bounds
	/// <summary>
	/// Called after camera is out of bounds, causes smooth movement backwards into bounds
	/// </summary>
	/// <returns>The bounds.</returns>
	Vector3 AdjustToBounds () {
		Vector3 firstTile = grid.GetPosition (0, 0);
		Vector3 lastTile = grid.GetPosition ((int) grid.gridSize.y, (int) grid.gridSize.x);
		Vector3 firstTileView = Camera.main.WorldToViewportPoint (firstTile);
		Vector3 lastTileView = Camera.main.WorldToViewportPoint (lastTile);
		Vector3 middle = new Vector3 (0.5f, 0.5f, 0f); // tigger pan
		// The horizontal limits widen as the view zooms in. At size 7 with a max of 14 the factor
		// is 2, widthFX is 3.2, and the limits are 2.24 and -0.64.
		float zoomXFactor = ZoomCamera.instance.orthographicSizeMax / ZoomCamera.instance.cam.orthographicSize;
		float widthFX = 1.6f * zoomXFactor;
		float panOffset = 0.10f;

		// Each call nudges the view 0.1 of a viewport per axis. It runs every frame while out of
		// bounds, so the return spans several frames.
		if (firstTileView.x > widthFX * 0.7f) {
			middle.x += panOffset;
		} 

		else if (lastTileView.x <= -widthFX * 0.2f) {
			middle.x -= panOffset;
		}

		if (firstTileView.y >= 0) {
			middle.y += panOffset;
		} else if (lastTileView.y <= 0.45f) {
			middle.y -= panOffset;
		}

		Vector3 worldPoint =  Camera.main.ViewportToWorldPoint (middle);
		worldPoint.z = 0;
		return worldPoint;
	}

	bool OutOfBounds () {
		Vector3 firstTile = grid.GetPosition (0, 0);
		Vector3 lastTile = grid.GetPosition ((int) grid.gridSize.y, (int) grid.gridSize.x);
		Vector3 firstTileView = Camera.main.WorldToViewportPoint (firstTile);
		Vector3 lastTileView = Camera.main.WorldToViewportPoint (lastTile);
		float zoomXFactor = ZoomCamera.instance.orthographicSizeMax / ZoomCamera.instance.cam.orthographicSize;
		float widthFX = 1.6f * zoomXFactor;
		if (firstTileView.x > widthFX * 0.7f) {
			return true; // buffer for going left past the game
		} 

		else if (lastTileView.x <= -widthFX * 0.2f) {
			return true; // 0.2f instead of 0.1f for buffer for going right past the game
		}

		// Vertical limits are fixed viewport values and do not scale with zoom.
		if (firstTileView.y >= 0) {
			return true; // buffer for going down past the game
		}

		else if (lastTileView.y <= 0.45f) {
			return true; // buffer for going 'up' past the game
		}
		return false;

	}

	#endregion

	void CenterOnDraggableObject () {
		Vector3 dragScreenPos = Camera.main.WorldToViewportPoint (dragTarget.position);
		Vector3 middle = new Vector3 (0.5f, 0.5f, dragScreenPos.z); // drag pan
		Vector3 deltaTargetViewportPosition = dragTarget.position - Camera.main.ViewportToWorldPoint (middle);
		// There is a dead zone: the camera follows only once the dragged object is more than about
		// 8.4 world units (the square root of 70) from the view centre.
		if (deltaTargetViewportPosition.sqrMagnitude < 70) return;
		Vector3 destination = moveTransform.position + deltaTargetViewportPosition;
		// velocity persists between frames so the damping stays smooth.
		Vector3 newPos = Vector3.SmoothDamp (moveTransform.position, destination, ref velocity, dragDampTime);
		newPos.z = 0;
		moveTransform.position = newPos;
	}

	void EnableDragCam (GameObject target) {
		mode = CameraMode.Drag;
		dragTarget = target.transform;
	}

	void DisableDragCam (GameTile tile) {
		mode = CameraMode.Pan;
	}
}
