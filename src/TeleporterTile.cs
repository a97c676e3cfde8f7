/*
 * Pairs two teleporters. When a Player collider enters one while both ends are enabled, the
 * character is moved to the partner's x and y with its own z kept, its currentTile becomes the
 * partner, and a particle zips along the path. Enable and Disable carry over to the partner, and a
 * per-teleporter log of last-use times enforces a one-second cooldown checked against both logs.
 * Sound switches between one-shot clips and a looping active clip through delayed Invoke calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleporterTile : GameTile
{
  public bool isEnabled = true;
  public TeleporterTile linkedTo;
  public Color colour = Color.black;
  public ParticleSystem fx;
  [HideInInspector]
  public Dictionary<GameObject, float> travelLog;
  private const float cooldownTime = 1.0f;
  [HideInInspector]
  public bool hasColor;
  private AudioSource sound;
  public ParticleSystem playerZipFX;

  public override void Init()
  {
    tileType = TileType.Teleporter;

    if (linkedTo == null)
    {
      Debug.LogError("[Level Design] Teleporter is not connected to another teleporter!");
    }

    sound = GetComponent<AudioSource>();

    travelLog = new Dictionary<GameObject, float>();

    // A teleporter that starts disabled turns its partner off too; an enabled one starts its
    // active loop.
    if (!isEnabled)
    {
      linkedTo.Disable();
    }
    else
    {
      PlayTeleporterActiveLoopSound();
    }
    
    AudioManager.RegisterGameplaySound(sound);
    DoColourCoding();
    HandleArt();
  }

  public void ToggleEnabled()
  {
    if (isEnabled)
    {
      Disable();
    }
    else
    {
      Enable();
    }
  }

  public void Enable()
  {
    isEnabled = true;
    // Comparing flags ends the mutual calls: A sets true and calls B.Enable, B sets true, sees A
    // already true and stops.
    if (linkedTo.isEnabled != isEnabled)
    {
      linkedTo.Enable();
    }
    HandleArt();
    PlayTurnOnSound();
  }

  public void Disable()
  {
    isEnabled = false;
    if (linkedTo.isEnabled != isEnabled)
    {
      linkedTo.Disable();
    }
    HandleArt();
    // The partner's Init can call Disable before this teleporter's own Init has fetched sound.
    if(sound != null)
    {
      PlayTurnOffSound();
    }
  }

  private void HandleArt()
  {
    // The emission module is a wrapper whose settings write through to the particle system, so
    // setting it on the local copy takes effect.
    var temp = fx.emission;
    temp.enabled = isEnabled;
  }

  // Randomly select a colour from a handful of gameplay colours
  private Color GetRandomColor()
  {
    // The integer range excludes 5, so values 0 to 4 give five colours with equal chance; 4 keeps
    // yellow.
    int random = Random.Range(0, 5);
    Color c = Color.yellow;
    if (random == 0)
    {
      c = Color.blue;
    }
    else if (random == 1)
    {
      c = Color.cyan;
    }
    else if (random == 2)
    {
      c = Color.green;
    }
    else if (random == 3)
    {
      c = Color.red;
    }
    return c;
  }

  private void DoColourCoding()
  {
    if (linkedTo != null)
    {
      hasColor = true;
      // Black marks a colour not set in the editor.
      if (this.colour == Color.black)
      {
        // Give this teleporter a random colour

        Color c = GetRandomColor();
        this.colour = c;
      }

      // Whichever end runs Init first sets its own hasColor, then colours both ends with its
      // colour; the second end finds its partner flagged and leaves the colours alone.
      if (linkedTo.GetComponent<TeleporterTile>().hasColor == false)
      {
        GetComponent<ColourCoder>().SetColour(colour);
        linkedTo.GetComponent<ColourCoder>().SetColour(colour);
        playerZipFX.startColor = colour;
        linkedTo.playerZipFX.startColor = colour;
        fx.startColor = colour;
        linkedTo.fx.startColor = colour;
      }
    }
  }

  private void OnTriggerEnter(Collider other)
  {
    if (other.CompareTag("Player") && isEnabled && linkedTo.isEnabled)
    {
      Teleport(other.gameObject);
      PlayTeleportUsedSound();
    }
  }

  // Send the character through if they haven't teleported recently.
  // If so, update this teleporter's travel log.
  private void Teleport(GameObject characterGO)
  {
    // Checking the partner's log blocks the bounce back: the character teleports A to B at time
    // 10, lands in B's trigger, and B sees A's log entry at 10, under a second old, so it refuses.
    if (CanTeleport(characterGO, travelLog) && CanTeleport(characterGO, linkedTo.travelLog))
    {
      if (!travelLog.ContainsKey(characterGO))
      {
        travelLog.Add(characterGO, Time.time);
      }
      else
      {
        travelLog[characterGO] = Time.time;
      }
      // deliberately not updating the linked teleporter's travel log here (otherwise
      // it will never be able to teleport its first character so will just send it back)

      Vector3 teleportPos = linkedTo.transform.position;
      // Keeping the character's own z leaves its depth unchanged.
      Vector3 teleportTo = new Vector3(teleportPos.x, teleportPos.y, characterGO.transform.position.z);
      StartCoroutine(PlayerZip(characterGO.transform.position, teleportTo));
      characterGO.transform.position = teleportTo;

      Character character = characterGO.GetComponent<Character>();
      character.currentTile = linkedTo;
    }
  }

  private IEnumerator PlayerZip(Vector3 startPos, Vector3 endPos)
  {
    playerZipFX.transform.position = startPos;
    playerZipFX.gameObject.SetActive(true);
    float t = 1.0f;
    while (t > 0)
    {
      // Each frame closes about 15 times deltaTime of the remaining gap, roughly a quarter per
      // frame at 60 fps; after about one second the effect hides.
      playerZipFX.transform.position = Vector3.Lerp(playerZipFX.transform.position, endPos, Time.deltaTime * 15);
      yield return 0;
      t -= Time.deltaTime;
    }
    playerZipFX.gameObject.SetActive(false);
  }

  private bool CanTeleport(GameObject character, Dictionary<GameObject, float> teleporterLog) {
    if (!teleporterLog.ContainsKey(character)) {
      return true;
    }

    float lastTimeUsed = teleporterLog[character];
    // True only once more than cooldownTime has passed: last use at 10.0 is refused at 10.8 and
    // allowed at 11.1; exactly 1.0 later is still refused.
    if (Time.time - lastTimeUsed - cooldownTime > 0) {
      return true;
    } else {
      return false;
    }
  }

  private void PlayTurnOnSound()
  {
    sound.clip = GameplayAudio.instance.teleporterTurnOn;
    sound.loop = false;
    sound.Play();
    // The active loop resumes when the one-shot clip ends; PlayTeleporterActiveLoopSound does
    // nothing if the teleporter was disabled by then.
    Invoke("PlayTeleporterActiveLoopSound", sound.clip.length);
  }

  private void PlayTurnOffSound()
  {
    sound.clip = GameplayAudio.instance.teleporterTurnOff;
    sound.loop = false;
    sound.Play();
  }

  private void PlayTeleportUsedSound()
  {
    sound.clip = GameplayAudio.instance.teleporterUsed;
    sound.loop = false;
    sound.Play();
    Invoke("PlayTeleporterActiveLoopSound", sound.clip.length);
  }

  private void PlayTeleporterActiveLoopSound()
  {
    // A delayed Invoke does not restart the loop on a teleporter that was turned off meanwhile.
    if (!isEnabled)
    {
      return;
    }

    sound.clip = GameplayAudio.instance.teleporterLoop;
    sound.loop = true;
    sound.Play();
  }
}
