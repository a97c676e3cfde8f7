using UnityEngine;
using SimpleJSON;

/// <summary>
/// Text of the current language, read from Resources/Localization.json: one object per Language
/// name holding "stages" (by id), "headings" and "misc" (by key), "intro" and "outro" (one line
/// per panel) and "instructions" (title and description by InstructionType name).
/// </summary>
public class Localization : MonoBehaviour {

	private const string dataFile = "Localization";

	// The current language's object.
	private static JSONNode current;

	public void Init() {
		Load();
	}

	static void Load() {
		current = JSON.Parse(Resources.Load<TextAsset>(dataFile).text)[DataManager.language.ToString()];
	}

	public static string GetStageName(int id) {
		return Read(current["stages"][id.ToString()], "stages/" + id);
	}

	/// <summary>
	/// category is "headings" or "misc".
	/// </summary>
	public static string GetValue(string category, string key) {
		return Read(current[category][key], category + "/" + key);
	}

	public static string GetIntroDialogue(int panelIndex) {
		return Read(current["intro"][panelIndex], "intro/" + panelIndex);
	}

	public static string GetOutroDialogue(int panelIndex) {
		return Read(current["outro"][panelIndex], "outro/" + panelIndex);
	}

	/// <summary>
	/// id is the InstructionType value; returns { title, description }.
	/// </summary>
	public static string[] GetInstruction(int id) {
		string type = ((InstructionType)id).ToString();
		JSONNode instruction = current["instructions"][type];
		return new string[] {
			Read(instruction["title"], "instructions/" + type + "/title"),
			Read(instruction["description"], "instructions/" + type + "/description")
		};
	}

	/// <summary>
	/// Saves the choice, reloads the text and refreshes the stage titles and the localized labels
	/// now showing; hidden ones refresh themselves when enabled.
	/// </summary>
	public static void ChangeLanguage(Language newLanguage) {
		DataManager.SetLanguage(newLanguage);
		Load();

		GameSettings.stages.ForEach(stage => stage.RefreshTitle());

		foreach (EnvironmentInfo environment in FindObjectsOfType<EnvironmentInfo>())
			environment.RefreshText();
		foreach (LoadFromLocalization label in FindObjectsOfType<LoadFromLocalization>())
			label.RefreshText();
	}

	// A missing entry is reported and shown as its path, so the gap is visible on screen.
	static string Read(JSONNode node, string path) {
		if (node == null) {
			string warning = "No " + DataManager.language + " text for " + path;
			Debug.LogWarning("[Localization] " + warning);
			Logger.Warning(warning);
			return path;
		}
		return node.Value;
	}
}
