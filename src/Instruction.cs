/*
 * Holds one instruction page. SetInformation takes id from the enum value and fills the
 * upper-cased title and the description from the two-entry array Localization returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class Instruction : MonoBehaviour {
	public Text title;
	public Text description;
	public InstructionType instructionType;
	public float scrollMarker;

	public int id { get; private set; }

	public void SetInformation() {
		id = (int)instructionType;
		string[] vals = Localization.GetInstruction(id);
		title.text = vals[0].ToUpper();
		description.text = vals[1];
	}
}
