/*
 * A bridge tile with an open or closed state. Opening hides its waypoint object and sets the
 * animator's OPEN flag; closing shows the waypoint and clears the flag. Init applies the
 * serialized isOpen value.
 */
using UnityEngine;

public class BridgeTile : GameTile
{
	public bool isOpen;
	public GameObject waypoint;
	public Animator animator;

	public override void Init ()
	{
		tileType = TileType.Bridge;

		if (isOpen)
			Open ();
		else
			Close ();
	}

	public void Close ()
	{
		isOpen = false;
		waypoint.SetActive (true);
		AnimateClosed ();
	}

	public void Open ()
	{
		isOpen = true;
		waypoint.SetActive (false);
		AnimateOpen ();
	}

	public void ToggleState ()
	{
		if (isOpen)
		{
			Close();
		}
		else
		{
			Open();
		}
	}

	void AnimateClosed ()
	{
		animator.SetBool ("OPEN", false);
	}

	void AnimateOpen ()
	{
		animator.SetBool ("OPEN", true);
	}

}
