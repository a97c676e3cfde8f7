/*
 * Trap tile that kills the first Player to enter while enabled. A static flag shared by all traps
 * lets only one kill sequence start; ActivateTrap then blocks tabs, plays game over audio, marks
 * the character dead, focuses the camera, fires the animator and trap sound at per-trap delays,
 * starts the character's trap animation and ends the game. Enable, Disable and Toggle update art
 * and sound, and each trap's Init clears the shared flag.
 */
using System.Collections;
using UnityEngine;

public class TrapTile : GameTile
{
    public bool isEnabled = true;
    public bool animateWhenEnabled;
    public Animator animator;
    public float trapDelay;
    public float trapSoundDelay;
    public GameObject[] turnOffWhenDisabled;
    public TrapType trapType;
    public Renderer trapTileRenderer;
    public Texture2D trapTileEnabled;
    public Texture2D trapTileDisabled;
    public AudioClip trapOnSound;
    public AudioClip trapOffSound;
    public AudioClip trapLoopSound;
    public AudioClip trapUsedSound;
    private AudioSource sound;
    private const float focusTime = 0.5f;

    public static bool hasTrapActivated = false;

    public override void Init()
    {
        tileType = TileType.Trap;
        hasTrapActivated = false;
        if (animator == null)
        {
            // Used only when no animator was assigned in the editor.
            SearchForAnimator();
        }
        sound = GetComponent<AudioSource>();
        if (sound != null)
        {
            AudioManager.RegisterGameplaySound(sound);
        }
        HandleArt();
        if (isEnabled)
        {
            PlayTrapActiveLoop();
        }
    }

    public void SearchForAnimator()
    {
        TrapAnimation[] traps = FindObjectsOfType<TrapAnimation>();

        foreach (TrapAnimation trap in traps)
        {
            // Every TrapAnimation of the same trap type with an Animator is checked without
            // stopping, so the last match found is kept.
            if (trap.trapType == this.trapType && trap.GetComponent<Animator>())
            {
                animator = trap.GetComponent<Animator>();
            }
        }
    }

    public void EnableTrap()
    {
        isEnabled = true;
        HandleArt();
        PlayTrapEnabledSound();
    }

    public void DisableTrap()
    {
        isEnabled = false;
        HandleArt();
        PlayTrapDisabledSound();
    }

    public void ToggleTrapEnabled()
    {
        if (isEnabled)
        {
            DisableTrap();
        }
        else
        {
            EnableTrap();
        }
    }

    public virtual void HandleArt()
    {
        if (turnOffWhenDisabled != null)
        {
            foreach (GameObject enableObj in turnOffWhenDisabled)
            {
                enableObj.SetActive(isEnabled);
            }
        }
        
        // The animator bool tracks the enabled state only when animateWhenEnabled is set.
        if (animator && animateWhenEnabled)
        {
            animator.SetBool("Activated", isEnabled);
        }

        // The texture swaps only when the renderer and both textures are assigned.
        if (trapTileRenderer && trapTileEnabled && trapTileDisabled)
        {
            trapTileRenderer.material.SetTexture("_MainTexture", isEnabled ? trapTileEnabled : trapTileDisabled);
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && isEnabled && !hasTrapActivated)
        {
            StartCoroutine(ActivateTrap(other.transform));
        }
    }

    public virtual void ShowActivation()
    {

    }

    public IEnumerator ActivateTrap(Transform characterTransform)
    {
        if(TabManager.instance != null)
        {
            TabManager.instance.DisableTabs();
        }

        // Set before the 0.25 s wait, so no other trap starts its own sequence within that window.
        hasTrapActivated = true;
        yield return new WaitForSeconds(0.25f);

        GameplayAudio.PlayGameOver();

        Character character = characterTransform.GetComponent<Character>();
        character.Died();
        // Later waits use scaled time, so resetting the scale to 1 makes them run in real seconds.
        Time.timeScale = 1.0f;

        WinstonCamera.instance.FocusOnCharacterDeath(characterTransform, focusTime);
        // With no sound delay the trap sound plays here, before trapDelay; otherwise it plays
        // after the animator fires.
        if (trapSoundDelay == 0)
        {
            PlayTrapUsed();
        }

        yield return new WaitForSeconds(trapDelay);

        ShowActivation();

        if (animator != null)
        {
            animator.SetBool("Activated", true);
        }

        if (trapSoundDelay > 0)
        {
            yield return new WaitForSeconds(trapSoundDelay);
            PlayTrapUsed();
        }
        else
        {
            yield return new WaitForSeconds(0.25f);
        }

        character.StartTrapAnimation(trapType);

        // With trapDelay 0.5 and no sound delay, the steps take 0.25, 0.5, 0.25 and 1.75 seconds,
        // so the game ends 2.75 seconds after entry.
        yield return new WaitForSeconds(1.25f + trapDelay);

        DoGameOver();
    }

    public void DoGameOver()
    {
        // GameManager.GameOver runs only when a game is active and a manager exists; otherwise a
        // message is logged.
        if (GameManager.isGameActive && GameManager.instance != null)
        {
            GameManager.GameOver();
        }
        else
        {
            Debug.Log("Game Over!");
            Invoke("StopTime", 1.0f);
        }
    }

    public void StopTime()
    {
    }

    public void PlayTrapEnabledSound()
    {
      if(sound == null || trapOnSound == null)
      {
        Debug.LogWarning("Missing sound clip on: " + this.name);
        return;
      }
      
      sound.clip = trapOnSound;
      sound.loop = false;
      sound.Play();
      // The active loop starts when the enable clip ends; PlayTrapActiveLoop returns early if the
      // trap was disabled in the meantime.
      Invoke("PlayTrapActiveLoop", sound.clip.length);
    }

    public void PlayTrapDisabledSound()
    {
      if(sound == null)
      {
        return;
      }

      sound.clip = trapOffSound;
      sound.loop = false;
      sound.Play();
    }

    public void PlayTrapActiveLoop()
    {
      if(sound == null || !isEnabled)
      {
        return;
      }

      sound.clip = trapLoopSound;
      sound.loop = true;
      sound.Play();
    }

    public void PlayTrapUsed()
    {
      if(sound == null)
      {
        return;
      }

      sound.clip = trapUsedSound;
      sound.loop = false;
      sound.Play();
    }
}
