/*
 * Applies a colour to a set of renderers and remembers the last one set. The static DoColourCode
 * works on any renderer array.
 */
using UnityEngine;

public class ColourCoder : MonoBehaviour {

	public Renderer[] matsToColourCode;
	public bool useMaskMethod;
	public Color lastColour = Color.white;
	
	public void SetColour(Color newColour){
		lastColour = newColour;
		DoColourCode(newColour, matsToColourCode, useMaskMethod);
	}

	public static void DoColourCode(Color newColour, Renderer[] renderers, bool useMaskMethod = false){

		if(renderers == null || renderers.Length == 0){
			return;
		}

		// The mask path writes the shader's _Color property and does not skip null entries. The
		// other path sets material.color and logs a warning for each missing renderer. Reading
		// material gives each renderer its own material instance.
		if(useMaskMethod){
			foreach(Renderer r in renderers){
				r.material.SetColor("_Color", newColour);
			}
		} else {
			foreach(Renderer r in renderers){
				if (r != null) r.material.color = newColour;
				else Debug.LogWarning("[LEVEL EDITOR] Tile colour coder is missing renderer reference.");
			}
		}
	}
}
