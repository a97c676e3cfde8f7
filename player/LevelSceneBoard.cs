/*
 * Builds a demonstration level board in code and reports its live state as text.
 * Board.BuildPrefabs must run first: it keeps the prefab holder and the character, ghost,
 * move-base and tile-set prefabs in static fields that Board.Build later wires into the board.
 * Build creates the Grid and one Tile per cell, then places each cell's content and links
 * triggers, trap, teleporters, bridge and wall to one another. BoardReport.Describe reads
 * Grid.instance, GameManager.characters and the scene's objects to print a two-letter code per
 * tile for the upper rows, plus the characters, walls, colours, marks, camera centre and shown
 * tabs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The demonstration board: a Grid of 7 columns x 14 rows of Tiles named by Grid's scheme ("Row R
/// Column C", row 1 at the bottom, tileUnitSize 4), each holding its content as a level scene had it.
/// The board is rows 9-14; rows 1-8 stay empty because WinstonCamera's bounds keep the grid's first
/// row below the screen, so a camera focused on a character stays where the focus put it. Content sits at
/// z -2 in front of its tile; a walkable tile has a small "Waypoint" collider on layer 8 at z -4.5,
/// where GameTile's neighbour rays run (no waypoint means no floor).
/// </summary>
static class Board {
    /// <summary>
    /// Rows x Columns gives 98 tiles; the array counts rows and columns from 0, while tile names
    /// and Content's arguments count from 1.
    /// </summary>
    const int Unit = 4, Columns = 7, Rows = 14;
    /// <summary>
    /// Content objects sit under tiles scaled by Unit, so this box becomes 4 x 4 x 1 world units
    /// there.
    /// </summary>
    static readonly Vector3 TileBox = new Vector3(1, 1, 0.25f);
    /// <summary>
    /// Set by Build and read by MakeTile, Content and Start, so those helpers only work while Build
    /// runs.
    /// </summary>
    static Grid grid;
    static Tile[,] tiles;
    static Transform prefabs;

    /// <summary>
    /// Made once by BuildPrefabs and reused by every later Build; Build needs them, since Start
    /// reads the character prefab's name.
    /// </summary>
    static GameObject winston, dudley, ghost, moveBase;
    static GameObject[] tileSetPrefabs;

    public static void BuildPrefabs(Transform holder) {
        prefabs = holder;
        winston = CharacterPrefab("Winston");
        dudley = CharacterPrefab("Dudley");
        ghost = Make("Drag Ghost", prefabs);
        ghost.AddComponent<MeshRenderer>();
        LevelScene.Box(ghost, TileBox);
        moveBase = Make("Move Floor Base", prefabs);
        moveBase.AddComponent<MoveFloorBase>();
        moveBase.AddComponent<MeshRenderer>();
        // The tile set Tile.RebuildContent looks a content's scale up in, by name: every content the board holds.
        tileSetPrefabs = new[] { "Floor", "Drag Tile", "Move Floor Base", "Start Winston", "Start Dudley", "Grill Trap",
            "Click Trigger", "Step Trigger", "Toggle Trigger", "Teleporter A", "Teleporter B", "Bridge", "Blank Tile", "End Tile" }
            .Select(n => n == moveBase.name ? moveBase : Make(n, prefabs)).ToArray();
    }

    public static Grid Build() {
        // Built inactive; LevelScene.Build activates the root after all fields are set.
        var go = Make("Grid", null, false);
        go.layer = 9;                       // the drag plane DraggableObject raycasts
        // Grid.Start sizes it to the board and keeps its depth: its front face is at the contents'
        // depth (z -2), so a dragged piece follows the pointer there.
        LevelScene.Box(go, Vector3.one).center = new Vector3(0, 0, -1.5f);
        grid = go.AddComponent<Grid>();
        grid.tileUnitSize = Unit;
        // x holds the columns and y the rows; BoardReport reads gridSize.y as the row count.
        grid.gridSize = new Vector2(Columns, Rows);
        grid.tileSet = ScriptableObject.CreateInstance<TileSet>();
        grid.tileSet.tiles = tileSetPrefabs;
        tiles = new Tile[Rows, Columns];
        // Every tile must exist before any content, because Content indexes the tiles array.
        for (int r = 0; r < Rows; r++)
            for (int c = 0; c < Columns; c++) tiles[r, c] = MakeTile(r, c);

        // Row 9: the corridor the characters pace until the gap at column 5 is filled.
        Start(9, 1, winston, 270);   // facing right
        Floor(9, 2); Floor(9, 3);
        Start(9, 4, dudley, 90);     // facing left
        Slot(9, 5); Floor(9, 6); Floor(9, 7);
        Slot(10, 5);                 // a second slot, off the way
        // Targets are built before the triggers that name them: the trap before the click trigger,
        // the wall and teleporters before the step trigger, the bridge and click trigger before
        // the toggle trigger.
        var trap = Trap(10, 7);
        var clickTrigger = ClickTrigger(10, 6, trap);
        var wall = BlankWithWall(13, 2, ghost);
        var tpA = Teleporter(12, 4, "Teleporter A");
        var tpB = Teleporter(14, 3, "Teleporter B");
        tpA.linkedTo = tpB; tpB.linkedTo = tpA;
        StepTrigger(11, 7, tpA.gameObject, wall);
        Floor(12, 7);                // the junction: up over the bridge, else left
        var bridge = Bridge(13, 7);
        ToggleTrigger(12, 6, bridge, wall, clickTrigger);
        Floor(12, 5);
        Floor(14, 4); End(14, 5); Floor(14, 6); Floor(14, 7);
        // The drag tile gets the same move-base and ghost prefabs that BuildPrefabs made.
        DragTile(11, 2, moveBase, ghost);
        return grid;
    }

    static Tile MakeTile(int r, int c) {
        // Names count from 1, so r 0, c 0 gives "Row 1 Column 1".
        var go = Make(string.Format("Row {0} Column {1}", r + 1, c + 1), grid.transform);
        go.transform.position = grid.GetPosition(r, c);
        // With the tile scaled by 4, the content's local z of -0.5 becomes z -2 in world, in front
        // of a tile at z 0.
        go.transform.localScale = Vector3.one * Unit;
        go.AddComponent<MeshRenderer>();
        var tile = go.AddComponent<Tile>();
        tile.grid = grid;
        tile.row = r;
        tile.column = c;
        // Taken after the position is set, so it records the tile's place in the grid.
        tile.lockedPosition = go.transform.localPosition;
        return tile;
    }

    /// <summary>The content of the tile at (row, column), both counted from 1 as in the names.</summary>
    static GameObject Content(int row, int column, string name, bool walkable = true, float angle = 0) {
        // Content(9, 1) reads tiles[8, 0], the tile named "Row 9 Column 1"; a row or column
        // outside 1-14 or 1-7 throws IndexOutOfRangeException.
        var tile = tiles[row - 1, column - 1];
        var go = Make(name, tile.transform);
        go.transform.localPosition = new Vector3(0, 0, -0.5f);
        go.transform.localEulerAngles = new Vector3(0, 0, angle);
        go.AddComponent<MeshRenderer>();
        tile.content = go;
        // Only walkable content gets a waypoint, which is what makes the cell count as floor.
        if (walkable) Waypoint(go.transform);
        return go;
    }

    static GameObject Waypoint(Transform content) {
        var wp = Make("Waypoint", content);
        // The main camera's culling mask leaves layer 8 out.
        wp.layer = 8;
        // Local -0.625 under content on a tile scaled by 4 is 2.5 world units nearer the camera
        // than the content, so z -4.5.
        wp.transform.localPosition = new Vector3(0, 0, -0.625f);
        LevelScene.Box(wp, Vector3.one * 0.25f);
        return wp;
    }

    static void Floor(int r, int c) => Content(r, c, "Floor").AddComponent<GameTile>();

    /// <summary>
    /// Not walkable: a slot has no waypoint until something fills it.
    /// </summary>
    static void Slot(int r, int c) => Content(r, c, "Move Floor Base", false).AddComponent<MoveFloorBase>();

    static GameObject CharacterPrefab(string name) {
        var go = Make(name, prefabs);
        go.tag = "Player";
        go.layer = 2;   // the pointer passes through characters to the board
        LevelScene.Box(go, Vector3.one * 0.5f, true);
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        var character = go.AddComponent<Character>();
        character.speed = Unit;   // one tile a second
        var art = Make(name + " Art", go.transform).transform;
        // Each animation object is named "<character> <kind>" under the Art child and starts
        // inactive, except Start.
        GameObject Art(string kind, bool active = false) => LevelScene.WithAnimator(name + " " + kind, art, active).gameObject;
        character.startAnimation = Art("Start", true);
        character.idleAnimation = Art("Idle");
        character.backsideAnimation = Art("Backside");
        character.squishAnimation = Art("Squished");
        character.burnAnimation = Art("Burnt");
        character.waffleAnimation = Art("Waffled");
        character.powderAnimation = Art("Powdered");
        // The goo effect is a plain inactive object whose animator lives on its own child.
        character.gooAnimation = Make(name + " Goo", art, false);
        LevelScene.WithAnimator(name + " Goo Art", character.gooAnimation.transform);
        return go;
    }

    /// <summary>
    /// The angle is a rotation about z that sets the character's facing; the spawn point sits at
    /// the content's origin.
    /// </summary>
    static void Start(int r, int c, GameObject character, float angle) {
        var go = Content(r, c, "Start " + character.name, true, angle);
        var start = go.AddComponent<StartTile>();
        start.character = character;
        start.spawnPoint = Make("Spawn Point", go.transform).transform;
        start.characterList = grid.tileSet;
    }

    /// <summary>
    /// The parameters shadow the static fields of the same names.
    /// </summary>
    static void DragTile(int r, int c, GameObject moveBase, GameObject ghost) {
        var go = Content(r, c, "Drag Tile");
        LevelScene.Box(go, TileBox);
        go.AddComponent<DragTile>().moveBase = moveBase;
        go.AddComponent<DraggableObject>().ghostTarget = ghost;
    }

    static GrillTrap Trap(int r, int c) {
        var go = Content(r, c, "Grill Trap");
        LevelScene.Box(go, TileBox);
        go.AddComponent<AudioSource>();
        var coder = go.AddComponent<ColourCoder>();
        // The colour coder and the trap's tile renderer both use the content's own renderer.
        coder.matsToColourCode = new Renderer[] { go.GetComponent<Renderer>() };
        var trap = go.AddComponent<GrillTrap>();
        trap.trapType = TrapType.Burn;
        trap.isEnabled = true;
        trap.trapDelay = 0.25f;
        // Every public AudioClip field of the trap gets a blank clip named after the field.
        LevelScene.FillClips(trap);
        var fire = Make("Grill Fire", go.transform);
        fire.AddComponent<MeshRenderer>();
        trap.idleParticles = Add<ParticleSystem>("Grill Idle Particles", go.transform);
        trap.surgeParticles = Add<ParticleSystem>("Grill Surge Particles", go.transform);
        // The fire and the idle particles are listed here.
        trap.turnOffWhenDisabled = new[] { fire, trap.idleParticles.gameObject };
        trap.trapTileRenderer = go.GetComponent<Renderer>();
        var anim = Add<TrapAnimation>("Grill Animation", go.transform);
        anim.gameObject.AddComponent<Animator>();
        anim.trapType = TrapType.Burn;
        anim.trap = trap;
        return trap;
    }

    /// <summary>A TriggerTile with its TriggerManager and one Trigger per (target, function) pair.</summary>
    static TriggerManager TriggerContent(int r, int c, string name, Color colour, bool walkable,
            TriggerManager.TriggerType type, bool once, params (GameObject target, string function)[] actions) {
        var go = Content(r, c, name, walkable);
        LevelScene.Box(go, TileBox);
        var tileComp = go.AddComponent<TriggerTile>();
        tileComp.colour = colour;
        tileComp.matsToColourCode = new Renderer[] { go.GetComponent<Renderer>() };
        // One Trigger component is added per pair, in the order given; ToggleTrigger relies on
        // that order.
        foreach (var (target, function) in actions) {
            var t = go.AddComponent<Trigger>();
            t.target = target;
            t.functionName = function;
        }
        // The manager is added after its Trigger components.
        var manager = go.AddComponent<TriggerManager>();
        manager.triggeredBy = type;
        manager.triggerOnce = once;
        LevelScene.WithAnimator(name + " Button", go.transform);
        return manager;
    }

    static TriggerManager ClickTrigger(int r, int c, TrapTile trap) {
        var manager = TriggerContent(r, c, "Click Trigger", Color.red, false,
            TriggerManager.TriggerType.OnClickOrTouch, true, (trap.gameObject, "DisableTrap"));
        // The disabled-state object is created inactive.
        manager.disabledState = Make("Click Trigger Disabled", manager.transform, false);
        return manager;
    }

    static void StepTrigger(int r, int c, GameObject teleporter, Wall wall) {
        // Fires once when entered: it toggles the wall and enables the first teleporter.
        TriggerContent(r, c, "Step Trigger", Color.green, true, TriggerManager.TriggerType.OnTriggerEnter, true,
            (wall.gameObject, "ToggleUpDownState"), (teleporter, "Enable"));
    }

    static void ToggleTrigger(int r, int c, BridgeTile bridge, Wall wall, TriggerManager required) {
        // Fires on exit and is not limited to once, so each time a character leaves it the wall
        // moves up and the bridge toggles.
        var manager = TriggerContent(r, c, "Toggle Trigger", Color.blue, true, TriggerManager.TriggerType.OnTriggerExit, false,
            (wall.gameObject, "MoveUp"), (bridge.gameObject, "ToggleState"));
        // The bridge answers only once the click trigger has fired too; its marks count both.
        manager.GetComponents<Trigger>()[1].requiredTriggers = new[] { required };
    }

    static TeleporterTile Teleporter(int r, int c, string name) {
        var go = Content(r, c, name);
        LevelScene.Box(go, TileBox);
        go.AddComponent<AudioSource>();
        var coder = go.AddComponent<ColourCoder>();
        coder.matsToColourCode = new Renderer[] { go.GetComponent<Renderer>() };
        var tp = go.AddComponent<TeleporterTile>();
        tp.isEnabled = false;            // the step trigger switches the pair on
        tp.colour = Color.green;         // the step trigger's colour
        tp.fx = Add<ParticleSystem>(name + " FX", go.transform);
        // The zip effect is built inactive.
        tp.playerZipFX = Add<ParticleSystem>(name + " Zip", go.transform, false);
        return tp;
    }

    static BridgeTile Bridge(int r, int c) {
        var go = Content(r, c, "Bridge", false);
        var bridge = go.AddComponent<BridgeTile>();
        bridge.isOpen = true;            // raised: no way over until the toggle trigger lowers it
        // The bridge is marked not walkable so Content adds no waypoint; its own waypoint is added
        // here and handed to the bridge.
        bridge.waypoint = Waypoint(go.transform);
        bridge.animator = go.AddComponent<Animator>();
        var coder = go.AddComponent<ColourCoder>();
        coder.matsToColourCode = new Renderer[] { go.GetComponent<Renderer>() };
        var marks = go.AddComponent<MarkRequiredTriggers>();
        marks.indicators = Make("Bridge Indicators", go.transform).transform;
        // Three indicators, which BoardReport.Marks counts.
        for (int i = 1; i <= 3; i++) Make("Bridge Indicator " + i, marks.indicators).AddComponent<MeshRenderer>();
        return bridge;
    }

    static Wall BlankWithWall(int r, int c, GameObject ghost) {
        var go = Content(r, c, "Blank Tile", false);
        go.AddComponent<BlankTile>();
        var slots = new Dictionary<WallSlot, Transform>();
        // Offsets are in content-local units: 0.4 x 4 puts each slot 1.6 world units from the
        // centre toward an edge.
        var offsets = new Dictionary<WallSlot, Vector3> {
            { WallSlot.Up, new Vector3(0, 0.4f, 0) }, { WallSlot.Down, new Vector3(0, -0.4f, 0) },
            { WallSlot.Left, new Vector3(-0.4f, 0, 0) }, { WallSlot.Right, new Vector3(0.4f, 0, 0) } };
        foreach (var kv in offsets) {
            var slot = Add<WallSlotTransform>("Wall Slot " + kv.Key, go.transform);
            slot.slot = kv.Key;
            slot.transform.localPosition = kv.Value;
            // Left and right slots turn 90 degrees so a wall lying along x runs along y.
            slot.transform.localEulerAngles = new Vector3(0, 0, kv.Key == WallSlot.Left || kv.Key == WallSlot.Right ? 90 : 0);
            slots[kv.Key] = slot.transform;
        }
        // The wall starts in the Up slot only.
        var wallGo = Make("Wall", slots[WallSlot.Up]);
        wallGo.AddComponent<MeshRenderer>();
        LevelScene.Box(wallGo, new Vector3(1, 0.2f, 1));
        wallGo.AddComponent<AudioSource>();
        var anim = wallGo.AddComponent<Animation>();
        AddClip(anim, "Move Wall Up", 0.5f);
        AddClip(anim, "Move Wall Down", 0.5f);
        wallGo.AddComponent<DraggableObject>().ghostTarget = ghost;
        var wall = wallGo.AddComponent<Wall>();
        wall.wallType = WallType.Moveable;
        wall.isUp = true;
        wall.playDownSFX = true;
        go.GetComponent<BlankTile>().topWallSlot = wallGo;
        return wall;
    }

    static void End(int r, int c) {
        var go = Content(r, c, "End Tile");
        LevelScene.Box(go, TileBox);
        var end = go.AddComponent<EndTile>();
        end.exitFX = Make("End Exit FX", go.transform, false);
        end.endMoveTarget = Make("End Door", go.transform).transform;
        // Local (0, 0.4, -0.5) on a tile scaled by 4 puts the door 1.6 units up and 2 units nearer
        // the camera than the content.
        end.endMoveTarget.localPosition = new Vector3(0, 0.4f, -0.5f);
    }
}

/// <summary>What `show` adds in a level: the board, the characters, the camera and the tabs.</summary>
static class BoardReport {
    public static string Describe() {
        var g = Grid.instance;
        // Returns an empty string outside a level, so show adds nothing there.
        if (g == null || g.tiles == null) return "";
        var sb = new StringBuilder("Board (rows 1-8 empty):\n");
        // Walks from the top row index 13 down to index 8, so rows 14 to 9 print top first, as on
        // screen.
        for (int r = (int)g.gridSize.y - 1; r >= 8; r--) {
            sb.Append("  Row " + (r + 1) + ":");
            for (int c = 0; c < g.gridSize.x; c++) {
                // A linear search per cell; a cell with no matching tile prints "??".
                var tile = g.tiles.Find(t => t != null && t.row == r && t.column == c);
                sb.Append(' ').Append(tile == null ? "??" : Code(tile));
            }
            sb.AppendLine();
        }
        sb.AppendLine("  (St start, Fl floor, __ empty slot, Dr drag tile, Ck click trigger, On step trigger, Tg toggle trigger,");
        sb.AppendLine("   TR/tr trap on/off, TP/tp teleporter on/off, BR/br bridge raised/lowered, Bw/Bl blank tile with wall up/down, En end)");
        if (GameManager.characters != null)
            foreach (var ch in GameManager.characters) {
                if (ch == null) continue;
                var tile = ch.currentTile != null ? ch.currentTile.GetComponentInParent<Tile>() : null;
                // An inactive character has left through the end; a disabled one is shown as
                // exiting.
                string where = !ch.gameObject.activeSelf ? "out through the end"
                    : (tile != null ? "on " + tile.name : "") + " heading " + ch.direction + (ch.enabled ? "" : " (exiting)");
                sb.AppendLine("Character " + ch.name + ": " + where);
            }
        foreach (var wall in Object.FindObjectsOfType<Wall>()) {
            var slot = wall.GetComponentInParent<WallSlotTransform>();
            sb.AppendLine("Wall on " + wall.GetComponentInParent<Tile>().name + (slot != null ? ", slot " + slot.slot : "")
                + (wall.GetComponent<Collider>().enabled ? ", up" : ", down"));
        }
        // Colours are matched exactly, so any other colour prints as its ToString value.
        sb.AppendLine("Colours: " + string.Join(", ", Object.FindObjectsOfType<ColourCoder>().Select(c => TileName(c) + " " + ColourName(c.lastColour)))
            + "; marks: " + string.Join(", ", Object.FindObjectsOfType<MarkRequiredTriggers>().Select(Marks)));
        var cam = Camera.main;
        if (cam != null) {
            Vector3 f = cam.transform.rotation * Vector3.forward;
            // Where the view's centre crosses the characters' depth (z -2).
            Vector3 p = cam.transform.position - f * ((cam.transform.position.z + 2) / f.z);
            sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Camera: looking at ({0:0.0}, {1:0.0}) = about {2}, size {3}, mode {4}",
                p.x, p.y, NearestTile(g, p), cam.orthographicSize, WinstonCamera.mode));
        }
        if (TabManager.instance != null)
            foreach (var tabGo in TabManager.instance.tabs) {
                if (tabGo == null || !tabGo.activeInHierarchy) continue;
                var tab = tabGo.GetComponent<CharacterTab>();
                var anim = tabGo.GetComponent<Animation>();
                // Only tabs whose current clip is the fade-in clip are reported as shown.
                if (anim.clip != tab.fadeInClip) continue;
                sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Tab {0}: shown at screen ({1:0}, {2:0}){3}", tabGo.name, tab.tab.position.x, tab.tab.position.y,
                    tab.alarm.activeSelf ? ", ALARM" : ""));
            }
        return sb.ToString();
    }

    static string TileName(Component c) => c.GetComponentInParent<Tile>().name;

    static string ColourName(Color c) =>
        c == Color.red ? "red" : c == Color.green ? "green" : c == Color.blue ? "blue" : c == Color.white ? "white" : c.ToString();

    /// <summary>The indicators lit in the target's colour, out of the maximum.</summary>
    static string Marks(MarkRequiredTriggers m) {
        var colour = m.GetComponent<ColourCoder>().lastColour;
        int lit = 0;
        for (int i = 0; i < m.indicators.childCount; i++) {
            var mark = m.indicators.GetChild(i);
            if (mark.gameObject.activeSelf && mark.GetComponent<Renderer>().material.color == colour) lit++;
        }
        return TileName(m) + " " + lit + "/" + m.numTriggers;
    }

    static string NearestTile(Grid g, Vector3 p) {
        // Takes the tile at (0, 0) to be at the world origin: p (10.3, 45) gives c = round(2.575)
        // = 3 and r = round(11.25) = 11, "Row 12 Column 4".
        int c = Mathf.RoundToInt(p.x / g.tileUnitSize), r = Mathf.RoundToInt(p.y / g.tileUnitSize);
        return string.Format("Row {0} Column {1}", r + 1, c + 1);
    }

    static string Code(Tile tile) {
        // The drag tile is checked first because it is found anywhere under the tile, even after
        // it moves away from its content.
        var drag = tile.GetComponentInChildren<DragTile>();
        if (drag != null) return "Dr";
        var content = tile.content;
        if (content == null) return tile.GetComponentInChildren<MoveFloorBase>() != null ? "__" : "..";   // a slot the drag tile left
        if (content.GetComponent<StartTile>()) return "St";
        if (content.GetComponent<MoveFloorBase>()) return "__";
        var trap = content.GetComponent<TrapTile>();
        if (trap) return trap.isEnabled ? "TR" : "tr";
        var tp = content.GetComponent<TeleporterTile>();
        if (tp) return tp.isEnabled ? "TP" : "tp";
        var bridge = content.GetComponent<BridgeTile>();
        if (bridge) return bridge.isOpen ? "BR" : "br";
        if (content.GetComponent<EndTile>()) return "En";
        // Checked before BlankTile: click triggers print Ck, toggle triggers Tg, others On.
        var manager = content.GetComponent<TriggerManager>();
        if (manager) return manager.triggeredBy == TriggerManager.TriggerType.OnClickOrTouch ? "Ck"
            : manager.IsToggleTrigger() ? "Tg" : "On";
        if (content.GetComponent<BlankTile>()) {
            var wall = content.GetComponentInChildren<Wall>();
            return wall != null && wall.GetComponent<Collider>().enabled ? "Bw" : "Bl";
        }
        // Any other content, such as plain floor, prints Fl.
        return "Fl";
    }
}
