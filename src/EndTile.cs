using System.Collections;
using UnityEngine;

// The tile where the characters are trying to reach. It moves them to the end point and hides them.
public class EndTile : GameTile
{
  /// <summary>
  /// Set in Awake, so it holds whichever EndTile woke last; a level with several end tiles keeps
  /// only one here.
  /// </summary>
  public static Transform endTile;
  public GameObject exitFX;
  public Transform endMoveTarget;
  private Character character;

  private void Awake()
  {
    endTile = transform;
  }

  /// <summary>
  /// Only objects tagged Player start the exit. Their Character may sit on a child object.
  /// </summary>
  private void OnTriggerEnter(Collider other)
  {
    if (other.CompareTag("Player"))
    {
      character = other.GetComponentInChildren<Character>();

      // Disable character so that they can't be controlled to move.
      character.enabled = false;

      StartCoroutine(DoExit(character));
    }
  }

  /// <summary>
  /// The arrival is reported first, and then the character is eased toward endMoveTarget for about
  /// 0.8 seconds before it is hidden.
  /// </summary>
  private IEnumerator DoExit(Character character)
  {
    GameManager.CharacterMadeItToEnd(character);

    float time = 0.8f;
    while(time > 0)
    {
      // Lerp by Time.deltaTime covers only a fraction of the gap each frame, so the character may
      // not reach the target before it is hidden.
      character.transform.position = Vector3.Lerp(character.transform.position, endMoveTarget.position, Time.deltaTime);
      character.transform.localScale = Vector3.Lerp(character.transform.localScale, new Vector3(1,1,1), Time.deltaTime);
      yield return 0;
      time -= Time.deltaTime;
    }

    if(exitFX)
    {
      exitFX.SetActive(true);
    }
    character.gameObject.SetActive(false);
  }
}
