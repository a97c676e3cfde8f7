/*
 * Turns enter, exit or click events on this object into calls on every Trigger component on the
 * same object. Awake gathers those Triggers, makes the collider a physics trigger unless
 * activation is by click, and colour-codes each target. Activate checks pause, game state,
 * one-shot use and each Trigger's CanActivate, then plays sound and animation, sets hasTriggered
 * and runs the actions. A toggle trigger, activated on exit and not one-shot, runs them after a
 * short delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Trigger))]
public class TriggerManager : MonoBehaviour
{
    public enum TriggerType
    {
        OnTriggerEnter,
        OnClickOrTouch,
        OnTriggerExit
    }
    public TriggerType triggeredBy;
    public bool triggerOnce;
    public GameObject disabledState;
    private Animator animator;
    public bool hasTriggered;

    private Trigger[] triggers;
    const float toggleTriggerDelay = 0.3f; // Allow a bit of time so that the token/character can walk off the space before it reverts

    private void Awake()
    {
        triggers = GetComponents<Trigger>();
        animator = GetComponentInChildren<Animator>();

        Collider col = GetComponent<Collider>();
        // Enter and exit events need a trigger collider; click-activated ones keep a solid
        // collider.
        col.isTrigger = (triggeredBy != TriggerType.OnClickOrTouch);

        DoColourCoding();
    }

    private void DoColourCoding()
    {
        foreach (Trigger t in triggers)
        {
            if (t.target != null)
            {
                // Relies on a ColourCodedTile on this object for the colour and the materials to
                // tint.
                ColourCodedTile tile = GetComponent<ColourCodedTile>();
                ColourCoder targetColourCoder = t.target.GetComponentInChildren<ColourCoder>();
                // Targets without a ColourCoder in their children are skipped entirely, including
                // the indicator setup.
                if (targetColourCoder == null)
                    continue;

                ColourCoder.DoColourCode(tile.colour, tile.matsToColourCode, false);
                targetColourCoder.SetColour(tile.colour);

                // The indicator count is the number of required triggers plus this one, so two
                // required give three; Trigger adds one for itself when reporting progress.
                if(t.requiredTriggers.Length > 0) {
                  // Stored on the Trigger so its DoAction can update the indicators as triggers
                  // fire.
                  t.markedTrigger = targetColourCoder.GetComponent<MarkRequiredTriggers>();
                  if(t.markedTrigger != null) {
                    t.markedTrigger.SetMaximum(t.requiredTriggers.Length + 1);
                  }
                }

                else if(t.target.GetComponent<MarkRequiredTriggers>())
                {
                  // A target with no required triggers shows a single indicator.
                  t.target.GetComponent<MarkRequiredTriggers>().SetMaximum(1);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (triggeredBy == TriggerType.OnTriggerEnter)
        {
            Activate();
        }

        // A toggle trigger plays its animation on enter, while its actions wait for exit.
        if (IsToggleTrigger())
        {
            PlayAnimation();
            // handled by OnTriggerExit
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (triggeredBy == TriggerType.OnTriggerExit)
        {
            Activate();
        }
    }

    private void OnMouseDown()
    {
        if (IsPointerOverUI())
          return;

        if(triggeredBy == TriggerType.OnClickOrTouch)
        {
            Activate();
        }
    }

    private bool IsPointerOverUI()
    {
        if (EventSystem.current == null)
            return false;

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // Any UI element under the pointer counts as a hit, which stops a click on an overlaid
        // button from also pressing the tile.
        return results.Count > 0;
    }

    private void Activate()
    {
        // Activation is refused while time is stopped or no game is active.
        if (Time.timeScale == 0 || !GameManager.isGameActive)
        {
            Debug.LogWarning("[General] Preventing trigger from activating during pause");
            return;
        }

        if (hasTriggered && triggerOnce)
            return;

        // One Trigger that may not activate blocks all of them.
        if(!CanTriggerActivate())
        {
            Debug.Log("[Level Design] Preventing trigger from activating because one if its triggers is not allowed to activate.");
            return;
        }

        switch(triggeredBy)
        {
            case TriggerType.OnClickOrTouch:
                GameplayAudio.PlayTriggerPressed();
                break;
            case TriggerType.OnTriggerExit:
                GameplayAudio.PlayToggleTrigger();
                break;
            case TriggerType.OnTriggerEnter:
                GameplayAudio.PlayTriggerOnce();
                break;
        }


        // Set before the actions run, so any Trigger listing this manager among its requirements
        // already sees it as done.
        hasTriggered = true;

        // Toggle triggers were already animated in OnTriggerEnter.
        if (!IsToggleTrigger())
        {
            PlayAnimation();
        }

        foreach (Trigger t in triggers)
        {
            if (IsToggleTrigger())
            {
                // The delayed call goes through Invoke, so each toggle action runs
                // toggleTriggerDelay seconds after the exit.
                t.DoDelayedAction(toggleTriggerDelay);
            }
            else
            {
                t.DoAction();
            }
        }
    }

    private void PlayAnimation()
    {
        if (animator != null)
        {
            // A one-shot trigger holds the TRIGGERED bool on; a repeatable one fires the TRIGGERED
            // trigger each time.
            if (triggerOnce)
            {
                animator.SetBool("TRIGGERED", true);
            }
            else
            {
                animator.SetTrigger("TRIGGERED");
            }
        }
    }

    public bool IsToggleTrigger()
    {
        return !triggerOnce && triggeredBy == TriggerType.OnTriggerExit;
    }

    /// <summary>
    /// The disabled-state object is shown when activation is blocked and hidden when it is allowed,
    /// using the same check as Activate.
    /// </summary>
    public void DisableIfCantActivate()
    {
        if (disabledState == null)
        {
            Debug.LogWarning("[LEVEL DESIGN] Interactive trigger is missing disabld state link. Please fix!");
            return;
        }

        if (!CanTriggerActivate())
        {
            ChangeToDisabledState();
        }
        else
        {
            ChangeToEnabledState();
        }
    }

    private void ChangeToEnabledState()
    {
        disabledState.SetActive(false);
    }

    private void ChangeToDisabledState()
    {
        disabledState.SetActive(true);
    }

    private bool CanTriggerActivate()
    {
        // Returns false as soon as one Trigger refuses, and true only when every Trigger allows
        // activation.
        foreach (Trigger t in triggers)
        {
            if (!t.CanActivate())
            {
                return false;
            }
        }
        return true;
    }
}
