using UnityEngine;

/// <summary>
/// Calls functionName through BroadcastMessage on every component of target and its children, once
/// the required triggers have fired.
/// </summary>
public class Trigger : MonoBehaviour
{

    // decided to turn this field and the drop-down for target functions in the editor,
    // rather than using an enum and switch statement - I hate that once you write a variable
    // you can't delete it, because if it was public lots of levels could rely on it.
    // Using a string instead means that I can delete the variable, and it will no longer appear
    // in the drop-down options.
    public string functionName = string.Empty;
    public GameObject target;
    public int functionIndex;
    public TriggerManager[] requiredTriggers; // List of triggers that must be triggered before functions are called
    public MarkRequiredTriggers markedTrigger;
    private TriggerManager manager;

    public void DoAction()
    {
        // Progress is shown even when the action will not fire yet, so the indicators fill up one
        // by one.
        if (markedTrigger)
        {
            markedTrigger.UpdateProgress(GetMultiTriggerProgress());
        }
        if (RequiredTriggersHaveActivated())
        {
            target.BroadcastMessage(functionName);
        }
    }

    public void DoDelayedAction(float delay)
    {
        Invoke("DoAction", delay);
    }

    public bool CanActivate()
    {
        if (manager == null)
        {
            manager = GetComponent<TriggerManager>();
        }

        if (target == null)
        {
            Debug.LogWarning("[Level Design] Trigger has no target");
            return false;
        }

        // A non-toggle trigger cannot act while a character stands on the target's tile.
        if (!manager.IsToggleTrigger() && TargetContainsCharacter())
        {
            return false;
        }

        return true;
    }

  // We can't trigger a toggle trigger twice in a row, because after we toggle it will be
  // highlighted by a character, so to find out if we can toggle we have to make sure there's
  // no character in the target.
  private bool TargetContainsCharacter()
  {
    GameTile targetTile = target.GetComponentInParent<GameTile>();

    if(targetTile == null) {
      return false;
    }

    foreach(Character character in GameManager.characters)
    {
      if(targetTile == character.currentTile)
      {
        return true;
      }
    }

    return false;
  }

    /// <summary>
    /// Null entries count as fired. An empty or null list means no gate.
    /// </summary>
    private bool RequiredTriggersHaveActivated()
    {
        if (requiredTriggers == null || requiredTriggers.Length == 0)
            return true;

        foreach(TriggerManager manager in requiredTriggers)
        {
            if (manager != null && manager.hasTriggered == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Counts fired required triggers plus one for this trigger. Unlike the gate check, null
    /// entries are not counted, and requiredTriggers must not be null.
    /// </summary>
    private int GetMultiTriggerProgress()
    {
        int progress = 0;

        foreach(TriggerManager manager in requiredTriggers)
        {
            if(manager != null && manager.hasTriggered)
            {
                progress++;
            }
        }
        // The one we just triggered
        progress++;
        return progress;
    }
}
