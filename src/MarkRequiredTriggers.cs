/*
 * Shows a row of up to three indicator children for how many triggers a target needs. SetMaximum
 * lays out one, two or three of them at fixed local positions, and UpdateProgress colours the
 * first num with the ColourCoder's last colour and the rest black. Both fetch the ColourCoder
 * lazily, so either may be called first.
 */
using UnityEngine;

public class MarkRequiredTriggers : MonoBehaviour
{
  public int numTriggers = 1;
  public Transform indicators;
  private ColourCoder colourCoder;

  public void UpdateProgress(int num)
  {
    if(colourCoder == null) {
      colourCoder = GetComponent<ColourCoder>();
    }

    // Covers every child, shown or not; with a maximum of 3 and num 2, children 0 and 1 take the
    // colour and child 2 turns black.
    for (int i = 0; i < indicators.childCount; i++)
    {
      if (i < num)
      {
        indicators.GetChild(i).gameObject.GetComponent<Renderer>().material.color = colourCoder.lastColour;
      }
      else
      {
        indicators.GetChild(i).gameObject.GetComponent<Renderer>().material.color = Color.black;
      }
    }
  }

  public void SetMaximum(int max)
  {
    if(colourCoder == null) {
      colourCoder = GetComponent<ColourCoder>();
    }

    numTriggers = max;
    // Values of 1 or less show only the first indicator; values above 3 store numTriggers but
    // leave the layout as it was.
    if(numTriggers <= 1)
    {
      indicators.GetChild(0).gameObject.SetActive(true);
      indicators.GetChild(0).localPosition = new Vector3(0, 0.036f, -0.598f);
      indicators.GetChild(1).gameObject.SetActive(false);
      indicators.GetChild(2).gameObject.SetActive(false);
    }
    else if(numTriggers == 2)
    {
      indicators.GetChild(0).gameObject.SetActive(true);
      indicators.GetChild(0).localPosition = new Vector3(0.202f, 0.036f, -0.598f);
      indicators.GetChild(1).gameObject.SetActive(true);
      indicators.GetChild(1).localPosition = new Vector3(-0.131f, 0.036f, -0.598f);
      indicators.GetChild(2).gameObject.SetActive(false);
    }
    else if(numTriggers == 3)
    {
      indicators.GetChild(0).gameObject.SetActive(true);
      indicators.GetChild(0).localPosition = new Vector3(0.295f, 0.036f, -0.598f);
      indicators.GetChild(1).gameObject.SetActive(true);
      indicators.GetChild(1).localPosition = new Vector3(0, 0.036f, -0.598f);
      indicators.GetChild(2).gameObject.SetActive(true);
      indicators.GetChild(2).localPosition = new Vector3(-0.242f, 0.036f, -0.598f);
    }
  }
}
