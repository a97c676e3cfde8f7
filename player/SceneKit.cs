using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers the player's scene builders share: the scene files do not exist, so every object a
/// scene holds is made here in code.
/// </summary>
public static class SceneKit {
    public static GameObject Make(string name, Transform parent = null, bool active = true) {
        var go = new GameObject(name);
        if(parent != null) {
            go.transform.SetParent(parent, false);
        }
        if(!active) {
            go.SetActive(false);
        }
        return go;
    }

    /// <summary>Marks a screen built as a full-screen panel: while shown it covers the buttons made before it.</summary>
    public static GameObject FullScreen(GameObject screen) {
        screen.AddComponent<FullScreenPanel>();
        return screen;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component {
        return Make(name, parent, active).AddComponent<T>();
    }

    public static Text MakeText(string name, Transform parent, string text = "") {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Image MakeImage(string name, Transform parent, bool active = true) {
        return Add<Image>(name, parent, active);
    }

    /// <summary>A Button named after the method it calls, wired through onClick as the scene was.</summary>
    public static Button MakeButton(string name, Transform parent, UnityAction onClick, bool active = true) {
        var button = Add<Button>(name, parent, active);
        if(onClick != null) {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>A clip of the given length with an optional animation event, added to the Animation.</summary>
    public static AnimationClip AddClip(Animation animation, string clipName, float length, string eventName = null, float eventTime = 0f) {
        var clip = new AnimationClip();
        clip.name = clipName;
        clip.legacy = true;
        if(eventName != null) {
            var evt = new AnimationEvent();
            evt.functionName = eventName;
            evt.time = eventTime;
            clip.AddEvent(evt);
        }
        clip.length = length;   // Unity computes it from the clip's curves
        animation.AddClip(clip, clipName);
        if(animation.clip == null) {
            animation.clip = clip;
        }
        return clip;
    }

    /// <summary>
    /// An InstructionsController on the screen with its nine pages side by side (1000 units apart)
    /// and its four buttons, as the help screen and the level's instructions panel both hold it.
    /// </summary>
    public static InstructionsController AddInstructions(GameObject screen) {
        var help = screen.AddComponent<InstructionsController>();
        help.scrollContent = (RectTransform)new GameObject("Pages", typeof(RectTransform)).transform;
        help.scrollContent.SetParent(screen.transform, false);
        var types = (InstructionType[])Enum.GetValues(typeof(InstructionType));
        help.instructions = new Instruction[types.Length];
        for(int i = 0; i < types.Length; i++) {
            var page = Add<Instruction>("Instruction" + types[i], help.scrollContent, false);
            page.instructionType = types[i];
            page.scrollMarker = -1000f * i;
            page.title = MakeText("InstructionTitle", page.transform);
            page.description = MakeText("InstructionDescription", page.transform);
            help.instructions[i] = page;
        }
        help.backButton = MakeButton("ExitInstructionsMainMenu", screen.transform, help.ExitInstructionsMainMenu);
        help.previousButton = MakeButton("PreviousScreen", screen.transform, help.PreviousScreen);
        help.nextButton = MakeButton("NextScreen", screen.transform, help.NextScreen);
        help.readyButton = MakeButton("Ready", screen.transform, null, false);
        return help;
    }
}

/// <summary>Marks a full-screen panel (SceneKit.FullScreen).</summary>
public class FullScreenPanel : MonoBehaviour { }
