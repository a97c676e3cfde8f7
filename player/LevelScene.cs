using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The level scene, the same for every level name: the persistent GameManager and HUD (built only
/// when no earlier level left them), the camera rig, the overview targets, the level audio and the
/// demonstration board (layout in README.md, "The demonstration board").
/// </summary>
public static class LevelScene {
    const int Unit = 4;
    const string TilePath = "Level Editor/Tile";

    /// <summary>
    /// The level's prefabs, built under the stand-in's inactive prefab holder so they never wake:
    /// the level editor's tile (Grid loads it by path), the characters, the drag ghost, the move
    /// base, the tile set's contents and the score screen's starburst.
    /// </summary>
    public static void RegisterPrefabs() {
        var tile = Make("Tile", UnityHost.PrefabRoot);
        tile.AddComponent<MeshRenderer>();
        UnityHost.RegisterPrefab(TilePath, tile);
        Board.BuildPrefabs(UnityHost.PrefabRoot);
        HudBuilder.BuildPrefabs(UnityHost.PrefabRoot);
    }

    public static void Build() {
        // Each root is built inactive and shown at the end, so every Awake sees its fields set, as
        // a loaded scene's objects do. The HUD wakes before the GameManager, whose Reset uses it.
        var roots = new List<GameObject>();
        if (HUDController.instance == null) roots.Add(HudBuilder.Build());
        if (GameManager.instance == null) roots.Add(BuildGameManager());
        roots.Add(BuildAudio());
        var grid = Board.Build();
        roots.Add(grid.gameObject);
        roots.Add(BuildCamera(grid));
        roots.Add(BuildOverview());
        foreach (var root in roots) root.SetActive(true);
        PlayerHost.ShowExtra = BoardReport.Describe;
    }

    static GameObject BuildGameManager() {
        var go = Make("GameManager", null, false);
        var manager = go.AddComponent<GameManager>();
        manager.eventSystem = Add<EventSystem>("EventSystem", go.transform);
        return go;
    }

    static GameObject BuildAudio() {
        var root = Make("Level Audio", null, false);
        var audio = Add<GameplayAudio>("GameplayAudio", root.transform);
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        FillClips(audio);
        var beam = Add<DistractorBeam>("DistractorBeam", root.transform);
        beam.distratorBeamAudio = beam.gameObject.AddComponent<AudioSource>();
        beam.distratorBeamAudio.clip = MenuScenes.Clip("Distractor Beam", 4f);
        beam.distratorBeamAudio.loop = true;
        return root;
    }

    /// <summary>Every AudioClip field (and clip array) of the component gets a blank clip named after it.</summary>
    public static void FillClips(Component target, int arrayLength = 3) {
        foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(target, MenuScenes.Clip(f.Name, 1f));
            if (f.FieldType == typeof(AudioClip[])) {
                var clips = new AudioClip[arrayLength];
                for (int i = 0; i < clips.Length; i++) clips[i] = MenuScenes.Clip(f.Name + (i + 1), 1f);
                f.SetValue(target, clips);
            }
        }
    }

    /// <summary>
    /// The rig is the parent WinstonCamera moves; the camera sits straight behind it (so a pan moves
    /// the view by the pointer's delta) and is tilted 60 degrees up the board, so FocusOnTarget's
    /// offset of several view heights along the camera's up brings the target to the centre.
    /// </summary>
    static GameObject BuildCamera(Grid grid) {
        var rig = Make("Camera Rig", null, false);
        var go = Make("Main Camera", rig.transform);
        go.tag = "MainCamera";
        go.transform.localPosition = new Vector3(0, 0, -35);
        go.transform.localRotation = Quaternion.Euler(-60, 0, 0);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 14;
        cam.cullingMask = ~(1 << 8);   // the waypoints are for GameTile's own raycasts, not for the pointer
        go.AddComponent<WinstonCamera>().grid = grid;
        go.AddComponent<ZoomCamera>();
        return rig;
    }

    static GameObject BuildOverview() {
        var go = Make("OverviewTargets", null, false);
        var overview = go.AddComponent<OverviewTargets>();
        overview.targets = new[] { PanTarget("Overview Board", go, 10, 3), PanTarget("Overview End", go, 13, 4) };
        return go;
    }

    static Transform PanTarget(string name, GameObject parent, int row, int column) {
        var target = Add<CameraPanTarget>(name, parent.transform);
        target.transform.position = new Vector3(column * Unit, row * Unit, -2);
        return target.transform;
    }

    // ---- shared small builders ----

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false) {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static Animator WithAnimator(string name, Transform parent, bool active = true) {
        var go = Make(name, parent, active);
        return go.AddComponent<Animator>();
    }
}
