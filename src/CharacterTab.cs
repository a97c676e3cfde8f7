/*
 * Shows an edge-of-screen marker for a character that is outside the camera view. Once
 * SetCharacterTransform supplies a target, each frame CheckBounds tests the target's viewport
 * position against a box inset by margin and plays the fade clips only when that state changes.
 * While the target is outside, the tab is clamped to the inset edge and turned toward it; while
 * inside, the tab is held at the last clamped viewport position. The alarm is switched off on
 * enable and after every scene load, and FocusOnCharacter moves the camera only while the game is
 * active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterTab : MonoBehaviour
{
    public CharacterType character;  
    public Transform tab;
    public Transform portrait;
    public AnimationClip fadeInClip;
    public AnimationClip fadeOutClip;
    public GameObject alarm;

    private Animation anim;
    private Transform charTransform;
    private bool outOfBounds;
    private float maxBoundry;
    private float minBoundry;
    private Vector3 lastViewportPosition;
    /// <summary>
    /// Read only in Awake, so a change after Awake does not move the boundaries; 0.05 gives an
    /// inside box from 0.05 to 0.95 on both axes.
    /// </summary>
    public float margin = 0.05f; 

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneWasLoaded;
        Init();
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneWasLoaded;
    }

    void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
    {
        Init();
    }

    void Awake()
    {
        anim = GetComponent<Animation>();
        maxBoundry = 1.0f - margin;
        minBoundry = 0.0f + margin;
        outOfBounds = false;
        // Plays the fade-out clip at startup so the animation state agrees with outOfBounds
        // starting as false.
        FadeOut();
    }
	
	private void Update() {
        // Until a character transform is assigned there is nothing to track, so bounds, movement
        // and rotation are all skipped.
        if (charTransform == null)
        {
            return;
        }

        CheckBounds();
        
        if (outOfBounds)
        {
            MoveTab();
            RotateTab();
        }
        else
        {
            // Reconverts the stored viewport position with the current camera each frame, so the
            // tab keeps the same fraction of the screen even if the screen size changes.
            tab.position = Camera.main.ViewportToScreenPoint(lastViewportPosition);
        }
    }

    void Init()
    {
        SetAlarm(false);
    }

    public void SetAlarm(bool active)
    {
        alarm.SetActive(active);
    }

    public void SetCharacterTransform(Transform characterTransform)
    {
        charTransform = characterTransform;
    }

    public void FocusOnCharacter()
    {
        if (!GameManager.isGameActive)
        {
            return;
        }

        WinstonCamera.instance.FocusOnTarget(charTransform, 0.1f);
    }

    private void MoveTab()
    {
        Vector3 viewPos = Camera.main.WorldToViewportPoint(charTransform.position);
        // Clamping to the inset box pins the tab to the screen edge; with margin 0.05, a target at
        // viewport (1.4, 0.5) puts the tab at (0.95, 0.5).
        float xPos = Mathf.Clamp(viewPos.x, minBoundry, maxBoundry);
        float yPos = Mathf.Clamp(viewPos.y, minBoundry, maxBoundry);

        Vector2 viewClamp = new Vector2(xPos, yPos);
        Vector3 screenClampedPos = Camera.main.ViewportToScreenPoint(viewClamp);
        // Keeps the tab's own z so only its screen x and y change.
        Vector3 newPosition = new Vector3(screenClampedPos.x, screenClampedPos.y, tab.position.z);
        tab.position = newPosition;
        // Saved so Update can keep the tab at this spot once the target comes back into view.
        lastViewportPosition = Camera.main.ScreenToViewportPoint(newPosition);
    }

    private void RotateTab()
    {
        Vector3 relativePosition = Camera.main.WorldToScreenPoint(charTransform.position);
        Vector3 directionToTarget = relativePosition - tab.position;
        // Turns the tab's forward axis at most one radian toward the target's screen position, and
        // LookRotation builds the rotation from that direction.
        Vector3 newDirection = Vector3.RotateTowards(tab.forward, directionToTarget, 1f, 0f);
        tab.rotation = Quaternion.LookRotation(newDirection);

        float differenceY = relativePosition.y - tab.position.y;
        float differenceX = relativePosition.x - tab.position.x;

        float rotateOffset = 0f;
        float deadZone = 10f;

        // When the target is more than 1 pixel above the tab, the tab is flipped 180 degrees, and
        // a further quarter turn is added only when the target is more than 10 pixels to either
        // side; a target 50 pixels up and 30 to the left gives an offset of 270.
        if (differenceY > 1)
        {
            rotateOffset += 180f;

            if (differenceX < -deadZone)
            {
                rotateOffset += 90;
            }
            else if (differenceX > deadZone)
            {
                rotateOffset -= 90;
            }
        }

        // Rebuilds the rotation as a pure z turn taken from the local y angle plus the offset,
        // which flattens the LookRotation result onto the screen plane.
        Vector3 rotationCorrection = new Vector3(0, 0, tab.localEulerAngles.y + rotateOffset);
        tab.localEulerAngles = rotationCorrection;
        // Resets the portrait's world rotation so it stays upright however the tab is turned.
        portrait.eulerAngles = Vector3.zero;
    }

    private void CheckBounds()
    {
        Vector3 viewPos = GetViewportPosition();
        // This local hides the field; comparing it with this.outOfBounds detects the moment of
        // change, so each fade clip plays once per transition and not every frame.
        bool outOfBounds = IsOutOfBounds(viewPos);

        if (outOfBounds)
        {
            if (!this.outOfBounds)
            {
                this.outOfBounds = true;
                FadeIn();
            }
        }
        else
        {
            if (this.outOfBounds)
            {
                this.outOfBounds = false;
                FadeOut();
            }
        }
    }

    private Vector3 GetViewportPosition()
    {
        return Camera.main.WorldToViewportPoint(charTransform.position);
    }

    private bool IsOutOfBounds(Vector3 position)
    {
        // The comparisons are strict, so a target exactly on a boundary such as 0.95 still counts
        // as inside.
        return position.x > maxBoundry || position.x < minBoundry || position.y > maxBoundry || position.y < minBoundry;
    }
    
    private void FadeIn()
    {
        anim.clip = fadeInClip;
        anim.Play();
    }

    private void FadeOut()
    {
        anim.clip = fadeOutClip;
        anim.Play();
    }
}
