/*
 * A UI Graphic subclass that adds no members of its own to the base.
 */
using UnityEngine;

public class EmptyGraphic : UnityEngine.UI.Graphic {

}
