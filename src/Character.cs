/*
 * Moves a character from tile centre to tile centre along waypoints supplied by each GameTile, and
 * swaps between child art objects for facing, traps and death. Start subscribes to GameManager's
 * wall and floor events and registers the character. FixedUpdate calls Move only after 3 seconds
 * since level load, while the game is active and the character is alive. When Move reaches the
 * current tile's centre, it asks that tile for the next waypoint, moves the character between the
 * two tiles' character lists and sets a new target. The direction, currentTile and lastTile values
 * are the state that the danger check and the turn-around logic read.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
	public GameObject startAnimation;
	public GameObject idleAnimation;
	public GameObject backsideAnimation;
	public GameObject squishAnimation;
	public GameObject burnAnimation;
	public GameObject gooAnimation;
	public GameObject waffleAnimation;
	public GameObject powderAnimation;

	public float speed = 1.0f;
	public GameTile lastTile { get; internal set; }
	public GameTile currentTile { get; internal set; }
	public MoveDirection direction { get; internal set; }
	
	Vector3 targetPos;

	GameObject activeArt;
	bool isDead;

	Animator anim;

	void Start ()
	{
		activeArt = startAnimation;

		GameManager.OnWallMoved += RecalculateCurrentPath;
		GameManager.OnFloorMoved += RecalculateCurrentPath;
		GameManager.RegisterCharacter(this);
	}

	public void SetStartingDirection(Vector3 startTileAngle)
	{
		// The idle art's parent rotation is saved and restored, so rotating the root to the start
		// tile's angle turns only the root. The direction is then read back from that root
		// rotation.
		Quaternion idleArtRot = idleAnimation.transform.parent.rotation;
		transform.localEulerAngles = startTileAngle;
		idleAnimation.transform.parent.rotation = idleArtRot;

		DetermineStartingDirection();
	}

	public void StartAnimating()
	{
		Animator anim = activeArt.GetComponentInChildren<Animator>();
		if (anim != null)
		{
			anim.enabled = true;
		}
	}

	void FixedUpdate()
	{
		// The 3-second wait lets the start art show first. The switch to idle happens once, on the
		// first active frame.
		if (Time.timeSinceLevelLoad > 3f && GameManager.isGameActive && !isDead)
		{
			if (activeArt == startAnimation)
			{
				SwitchActiveAnimation (idleAnimation);
			}

			Move();
		}
	}

	public void Died()
	{
		isDead = true;
		SwitchActiveAnimation (startAnimation);
	}

	public void StartTrapAnimation(TrapType trapType)
	{
		switch(trapType)
		{
		case TrapType.Waffle:
			SwitchActiveAnimation (waffleAnimation);
			break;
		case TrapType.Squish:
			SwitchActiveAnimation (squishAnimation);
			break;
		case TrapType.Burn:
			SwitchActiveAnimation (burnAnimation);
			break;
		case TrapType.GrubHucker:
			StartGooAnimation ("GrubHucker");
			break;
		case TrapType.OilHucker:
			StartGooAnimation ("OilHucker");
			break;
		case TrapType.Slime:
			StartGooAnimation ("Slimed");
			break;
		case TrapType.Powder:
			SwitchActiveAnimation (powderAnimation);
			break;
		}
	}

	void StartGooAnimation(string boolName)
	{
		activeArt.SetActive (false);
		gooAnimation.SetActive (true);
		gooAnimation.transform.GetChild (0).GetComponent<Animator> ().SetBool (boolName, true);
	}

	void SwitchActiveAnimation(GameObject newAnimation)
	{
		activeArt.SetActive (false);
		activeArt = newAnimation;
		activeArt.SetActive (true);
	}

	void Move()
	{
		// Move is only called while the character is alive, so in practice this returns whenever
		// no current tile is set.
		if (currentTile == null && !isDead) return;

		// Only x and y are compared, because the target keeps the character's own z. A squared
		// distance under 0.0001, which is within 0.01 units, counts as arrived.
		if (V2Equal(transform.position, currentTile.transform.position))
		{
			GetNextWaypoint();
		}
		
		// MoveTowards never overshoots, so the character lands exactly on the tile centre and the
		// arrival check above fires.
		float step = speed * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, targetPos, step);
	}

	/// <summary>
	/// Set the next direction the character is to take.
	/// </summary>
	void GetNextWaypoint()
	{
		Waypoint waypoint = currentTile.GetNextWaypoint(direction);
		// Drag tiles count the characters that enter them, which blocks dragging while they are
		// occupied.
		if (waypoint.tile is DragTile)
		{
			(waypoint.tile as DragTile).AddCharacterToTile();
		}

		direction = waypoint.direction;
		lastTile = currentTile;

		lastTile.characters.Remove(this); // We've left a tile.
		currentTile = waypoint.tile;
		currentTile.characters.Add(this); // We've entered a new tile.

		RotateToDirection(direction);
		SetNewTarget();
		GameManager.CheckTriggerStates();

		if (GameManager.instance != null)
			TabManager.instance.SetAlarm (this.transform, PathInDanger());
	}
	/// <summary>
	/// Check the path ahead of the charater to determine if interactable tiles are in the way.
	/// </summary>
	/// <returns><c>true</c>, if path was in danger, <c>false</c> otherwise.</returns>
	private bool PathInDanger()
	{
		// Walks ahead up to GameSettings.alarmTilesToCheck tiles, using the same waypoint rules as
		// movement but without moving. It stops at an end tile, at a teleporter, or on reaching a
		// tile already visited. It returns true only on meeting an enabled trap. For example, with
		// 3 tiles to check and an enabled trap two tiles ahead, the second pass returns true.
		MoveDirection pathDir = direction;
		GameTile pathTile = currentTile;

		List<GameTile> visitedTiles = new List<GameTile>();

		if (this.currentTile is EndTile)
			return false;

		visitedTiles.Add(pathTile);

		// Arbitrary
		for (int i = 0; i < GameSettings.alarmTilesToCheck; ++i)
		{
			Waypoint nextWaypoint = pathTile.GetNextWaypoint(pathDir);
			pathDir = nextWaypoint.direction;
			pathTile = nextWaypoint.tile;

			if (pathTile is TrapTile)
			{
				var trapTile = pathTile as TrapTile;
				if (trapTile.isEnabled == true)
					return true;
			}
			// Skip interactable tiles that don't have a proper waypoint dir
			else if (pathTile is EndTile)
				break;
			else if (pathTile is TeleporterTile)
				break;

			if (visitedTiles.Contains(pathTile))
				break;
			
			visitedTiles.Add(pathTile);
		}

		return false;
	}

	void SetNewTarget()
	{
		Vector3 BoardPos = currentTile.transform.position;
		// The character's own z is kept, so movement stays in the board plane.
		targetPos = new Vector3(BoardPos.x, BoardPos.y, transform.position.z);
	}

	void RotateToDirection(MoveDirection newDirection)
	{
		// Up shows the back-facing art. Left reuses the idle art mirrored by a 180 degree turn
		// about Y, and Down and Right show the idle art unrotated.
		switch(newDirection)
		{
		case MoveDirection.Down:
			SwitchActiveAnimation (idleAnimation);
			idleAnimation.transform.localEulerAngles = new Vector3(0, 0, 0);
			break;
		case MoveDirection.Up:
			SwitchActiveAnimation (backsideAnimation);
			break;
		case MoveDirection.Left:
			SwitchActiveAnimation (idleAnimation);
			idleAnimation.transform.localEulerAngles = new Vector3(0, 180f, 0);
			break;
		case MoveDirection.Right:
			SwitchActiveAnimation (idleAnimation);
			idleAnimation.transform.localEulerAngles = new Vector3(0, 0, 0);
			break;
		}
	}
	
	public void DetermineStartingDirection()
	{
		// Maps the root's z rotation to a MoveDirection by quarter turns: z = 90 gives 1 and z =
		// 270 gives 3. The cast truncates, so 135 also gives 1.
		float z = this.transform.eulerAngles.z;
		float zRot = (z >= 0)? z : 360 + z;
		float degrees = zRot / 90f;
		direction = (MoveDirection)(int)degrees;
    }

	// Path has been changed, maybe recalculate path?
	void RecalculateCurrentPath(GameTile tile)
	{
		// Before the first waypoint step there is no previous tile to check against.
		if (lastTile == null) return;

		// If the link from the tile just left to the current tile is no longer open after a wall
		// or floor moved, the character turns around.
		bool isOpen = lastTile.IsOpenNeighbour(currentTile);
		if (isOpen == false)
		{
			TurnAround();
		}
	}

	void TurnAround()
	{
		// The new direction is derived relative to Down, and the next waypoint is fetched at once
		// rather than on reaching the tile centre.
		direction = GameTile.GetRelativeDirection(MoveDirection.Down, direction);
		GetNextWaypoint();
	}

	bool V2Equal(Vector2 a, Vector2 b)
	{
		return (Vector2.SqrMagnitude(a - b) < 0.0001f);
	}
}
