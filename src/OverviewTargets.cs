/*
 * Publishes an editor-set list of transforms through a static instance, overwritten on each Awake.
 */
using UnityEngine;

public class OverviewTargets : MonoBehaviour
{
  public Transform[] targets;
  public static OverviewTargets instance;

  private void Awake()
  {
    instance = this;
  }
}
