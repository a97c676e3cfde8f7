/*
 * Raises and lowers a wall. Outside play it snaps the wall's local z and collider; during play it
 * runs named animation clips and gate sounds. Awake gives moveable walls two DraggableObject
 * callbacks: CanBeDragged permits a drag and FindClosestSlot picks the snap target. Other wall
 * types have dragging disabled. MoveUp and MoveDown animate before updating isUp, because
 * AnimateDown reads the old value.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (DraggableObject))]
public class Wall : MonoBehaviour {
    const string upAnimName = "Move Wall Up";
    const string downAnimName = "Move Wall Down";

    public WallType wallType;
    public bool isUp;
    /// <summary>
    /// Local z used when the wall snaps down outside play; the raised position is z 0.
    /// </summary>
    public float downPositionZ = 0.8f;
    public bool playDownSFX;

    Animation anim;
    Tile myTile;
    Transform myTransform;
    Collider myCollider;

    private AudioSource sound; // position audio source plays from

    void Awake () {
        myTransform = transform;
        sound = GetComponent<AudioSource>();
        anim = GetComponent<Animation>();
        DraggableObject dragger = GetComponent<DraggableObject> ();
        // Only moveable walls need their parent Tile, which FindClosestBlankTile and CanBeDragged
        // read.
        if (wallType == WallType.Moveable) {
            myTile = GetComponentInParent<Tile> ();
            dragger.Init (CanBeDragged, FindClosestSlot);
        } else {
            dragger.enabled = false;
        }
        AudioManager.RegisterGameplaySound(sound);
    }

    void Start () {
        myCollider = GetComponent<Collider>();
        if (isUp) {
            MoveUp();
        } else {
            MoveDown();
            // Covers a fixed wall during play, where AnimateDown returns early and leaves the
            // collider untouched.
            myCollider.enabled = false;
        }
    }

    public void MoveUp () {
        if (anim == null)
            anim = GetComponent<Animation>();

        AnimateUp();
        isUp = true;
    }

    /// <summary>
    /// isUp is cleared after AnimateDown, which plays the down clip only if the wall was up, so a
    /// second call during play animates nothing.
    /// </summary>
    public void MoveDown () {
        if (anim == null)
            anim = GetComponent<Animation>();

        AnimateDown();
        isUp = false;
    }

    public void ToggleUpDownState () {
        if (isUp) {
            MoveDown();
        } else {
            MoveUp();
        }
    }

    void AnimateDown () {
        if (GetComponent<MarkRequiredTriggers>())
            GetComponent<MarkRequiredTriggers> ().UpdateProgress (TriggerState.WALL_DOWN);

        // Outside play mode, or while the game is inactive, every wall type jumps straight to its
        // lowered z.
        if (!Application.isPlaying || !GameManager.isGameActive) {
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3 (pos.x, pos.y, downPositionZ);
            GetComponent<Collider>().enabled = false;
        }

        // animate it going down
        else {

            if (wallType != WallType.Moveable)
                return;

            myCollider.enabled = false;
            if (isUp) {
                anim.clip = anim.GetClip(downAnimName);
                anim.Play();

                if (playDownSFX) {
                    PlayGateDownSound();
                }
            }
        }
    }

    /// <summary>
    /// Fixed walls still report WALL_UP to MarkRequiredTriggers but return before position or
    /// collider change.
    /// </summary>
    void AnimateUp () {
        if (GetComponent<MarkRequiredTriggers>())
            GetComponent<MarkRequiredTriggers> ().UpdateProgress (TriggerState.WALL_UP);

        if (wallType != WallType.Moveable)
            return;

        myCollider = GetComponent<Collider>();

        if (!Application.isPlaying || !GameManager.isGameActive) {
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3 (pos.x, pos.y, 0);
        }

        // animate it coming up
        else {
            anim.clip = anim.GetClip(upAnimName);
            anim.Play();
            PlayGateUpSound();
        }

        myCollider.enabled = true;
    }

    /// <summary>
    /// Finds the closest slot of any blank tile to the current position of the wall
    /// </summary>
    /// <returns>The closest slot.</returns>
    Transform FindClosestSlot () {
        // Picks the nearest WallSlotTransform under the nearest blank tile, or returns null when
        // there is no blank tile.
        Vector3 myPos = myTransform.position;
        BlankTile blankTile = FindClosestBlankTile ();

        if (blankTile == null)
            return null;

        WallSlotTransform[] slots = blankTile.GetComponentsInChildren<WallSlotTransform>();
        WallSlotTransform closest = null;
        // The first slot seeds closest and closestDistance; later slots replace it only when
        // strictly nearer, so ties keep the earlier one.
        float closestDistance = 0;
        // find closest by iterating
        foreach (WallSlotTransform s in slots) {
            if (closest != null) {
                var tempDistance = Vector3.Distance(myPos, s.transform.position);
                if (tempDistance < closestDistance) {
                    closest = s;
                    closestDistance = Vector3.Distance(myPos, closest.transform.position);
                }
            } else {
                closest = s;
                closestDistance = Vector3.Distance(myPos, closest.transform.position);
            }
        }

        return closest.transform;
    }

    /// <summary>
    /// Finds the closest blank tile to the current position of the wall
    /// </summary>
    /// <returns>The closest blank tile.</returns>
    BlankTile FindClosestBlankTile () {
        // Scans every GameTile under this wall's grid, keeps tileType Blank, and takes the
        // nearest; for distances 3, 2, 2 the second tile wins.
        Vector3 myPos = myTransform.position;
        GameTile closest = null;
        float closestDistance = 0;

        var tiles = myTile.grid.GetComponentsInChildren<GameTile>();
        var blanks = tiles.ToList().FindAll(t => t.tileType == TileType.Blank);

        // find closest by iterating
        foreach (GameTile t in blanks) {
            if (closest != null) {
                var tempDistance = Vector3.Distance(myPos, t.transform.position);
                if (tempDistance < closestDistance) {
                    closest = t;
                    closestDistance = Vector3.Distance(myPos, closest.transform.position);
                }
            } else {
                closest = t;
                closestDistance = Vector3.Distance(myPos, closest.transform.position);
            }
        }

        // The as cast gives null when no blank tile was found or the nearest one is not a
        // BlankTile.
        return closest as BlankTile;
    }

    /// <summary>
    /// Refuses the drag while any character stands on, or last stood on, this wall's tile; without
    /// a lastTile only the current tile counts.
    /// </summary>
    bool CanBeDragged () {
        bool moveable = wallType == WallType.Moveable;
        foreach (Character c in GameManager.characters) {
            Tile tileOn = c.currentTile.tile;
            Tile lastTileOn = c.lastTile != null ? c.lastTile.tile : tileOn;
            if (tileOn == myTile || lastTileOn == myTile)
                return false;

        }

        return moveable && isUp && GameManager.isGameActive;
    }

    void PlayGateUpSound () {
        // Without an AudioSource this logs the parent Tile and the wall's parent name, and plays
        // nothing.
        if (sound == null) {
            Debug.LogError("[Level Design] " + GetComponentInParent<Tile>().name + " missing audio source on wall " + transform.parent.name);
            return;
        }
        sound.clip = GameplayAudio.instance.moveGateUp;
        sound.Play();
    }

    void PlayGateDownSound () {
        if (sound == null) {
            Debug.LogError("[Level Design] " + GetComponentInParent<Tile>().name + " missing audio source on wall " + transform.parent.name);
            return;
        }
        sound.clip = GameplayAudio.instance.moveGateDown;
        sound.Play();
    }


}
