/*
 * Collects labeled log lines from the static Info, Warning and Error methods and shows them in an
 * IMGUI debug window. Update flips a shared show flag, either when D is released on desktop or
 * when the device is shaken hard on mobile, and OnGUI draws the window only while that flag is
 * set. All state is static, so every Logger shows the same lines.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Logger : MonoBehaviour {

	const KeyCode toggleKey = KeyCode.D;

	const string infoLabel = "[Info] ";
	const string warningLabel = "[Warning] ";
	const string errorLabel = "[Error]";

	static bool show = false;

	static List<string> logs = new List<string>();
	static Vector2 scrollPosition;

	void Update() {

		if (Application.isMobilePlatform) {
			// Input.acceleration is in g and gravity alone gives 1g, so this fires above 2g. It
			// toggles on every frame the shake stays above that.
			if (Input.acceleration.sqrMagnitude > 4f) {
				ToggleConsoleWindow();
			}
		}
		else {
			if (Input.GetKeyUp(toggleKey)) {
				ToggleConsoleWindow();
			}
		}

	}

	void OnGUI() {

		if (!show) return;
		
		// The zero Rect leaves sizing to GUILayout, which stretches the window to the screen
		// width.
		GUILayout.Window(1337, new Rect(), ConsoleWindow, "Debug Console", GUILayout.Width(Screen.width));
		
	}
	
	void ConsoleWindow(int id) {

		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));

		foreach (string log in logs) {

			Color color = GUI.color;
			Color defaultColor = Color.white;
			// The color is chosen by the label found in the line: yellow for warnings, red for
			// errors, white for everything else.
			if (log.Contains(warningLabel)) {
				defaultColor = Color.yellow;
			}
			else if (log.Contains(errorLabel)) {
				defaultColor = Color.red;
			}
			GUI.color = defaultColor;

			GUILayout.Label(log);
			// Restores the previous color so that later GUI drawing is not tinted.
			GUI.color = color;

		}

		GUILayout.EndScrollView();

	}

	public static void Info(string text) {
		AddLog(infoLabel, text);
	}

	public static void Warning(string text) {
		AddLog(warningLabel, text);
	}

	public static void Error(string text) {
		AddLog(errorLabel, text);
	}

	static void ToggleConsoleWindow() {
		show = !show;
	}

	static void AddLog(string type, string text) {

		if (logs == null) {
			logs = new List<string>();
		}

		logs.Add(type + text);

	}


}
