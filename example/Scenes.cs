// The host's part of the scenes: builds in code, as the engine would load them, the objects and
// values that the game's scripts look up. Art and sound are blank placeholders.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code. Register maps scene names to builder methods, and MainMenu
/// and Battle fill the public fields that the game's scripts read in place of values set in the
/// editor.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every name here is registered with the same Battle builder, so each battle gets an identical
    /// layout.
    /// </summary>
    public static readonly string[] Battles = { "CreteShores_Map 1", "RiverCrossing_Map 2", "Siege of Athens 1" };

    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenu);
        foreach (string battle in Battles) Engine.RegisterScene(battle, Battle);
    }

    /// <summary>
    /// The local position is set after parenting, so it is relative to the parent; with a null
    /// parent the object sits at the root and the values are world coordinates.
    /// </summary>
    static GameObject Node(string p_name, float p_x = 0, float p_y = 0, float p_z = 0, Transform p_parent = null)
    {
        GameObject go = new GameObject(p_name);
        go.transform.SetParent(p_parent, false);
        go.transform.localPosition = new Vector3(p_x, p_y, p_z);
        return go;
    }

    // A UI element, centred at (x, y) in its parent, in screen pixels.
    static GameObject Ui(string p_name, Transform p_parent, float p_x = 0, float p_y = 0, float p_width = 100, float p_height = 40, bool p_active = true)
    {
        GameObject go = new GameObject(p_name, typeof(RectTransform));
        RectTransform rect = (RectTransform)go.transform;
        rect.SetParent(p_parent, false);
        rect.anchoredPosition = new Vector2(p_x, p_y);
        rect.sizeDelta = new Vector2(p_width, p_height);
        go.SetActive(p_active);
        return go;
    }

    /// <summary>
    /// A 300 by 30 text box centred horizontally at height p_y in its parent.
    /// </summary>
    static TextMeshProUGUI Text(string p_name, Transform p_parent, float p_y = 0, bool p_active = true) =>
        Ui(p_name, p_parent, 0, p_y, 300, 30, p_active).AddComponent<TextMeshProUGUI>();

    static Transform Canvas()
    {
        // Centred at (800, 450) with size 1600 by 900, so it spans from (0, 0) to (1600, 900) and
        // a child at (0, -450) lies on its bottom edge.
        GameObject canvas = Ui("Canvas", null, 800, 450, 1600, 900);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    static GameObject Flag(string p_name, Transform p_parent)
    {
        // Three units above the building and hidden at first.
        GameObject flag = Node(p_name, 0, 3, 0, p_parent);
        flag.SetActive(false);
        return flag;
    }

    static void MainMenu()
    {
        Transform canvas = Canvas();

        // Only the menu builds the sound manager. Its Awake keeps it across scene loads and
        // removes any later copy, so the battle scenes need none of their own.
        DLSoundManager sound = Node("SoundManager").AddComponent<DLSoundManager>();
        // Music and effects get separate sources on the same object, so a click played as a
        // one-shot does not replace the looping music clip.
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.effectsSource = sound.gameObject.AddComponent<AudioSource>();
        sound.mainMenuMusic = new AudioClip { name = "MenuMusic" };
        sound.battleMusic = new AudioClip { name = "BattleMusic" };
        sound.buttonClick = new AudioClip { name = "Click" };

        DLMainMenu menu = Node("MainMenu").AddComponent<DLMainMenu>();
        // The side panel sits 600 pixels left of the canvas centre. Its six buttons are stacked 80
        // pixels apart, from y 200 down to -200.
        menu.panelMain = Ui("PanelMain", canvas, -600, 0, 300, 600);
        Transform side = menu.panelMain.transform;
        menu.buttonPlay = Ui("ButtonPlay", side, 0, 200);
        menu.buttonSettings = Ui("ButtonSettings", side, 0, 120);
        menu.buttonLeaderboard = Ui("ButtonLeaderboard", side, 0, 40);
        menu.buttonCredits = Ui("ButtonCredits", side, 0, -40);
        menu.buttonHelp = Ui("ButtonHelp", side, 0, -120);
        menu.buttonQuit = Ui("ButtonQuit", side, 0, -200);

        // These panels all share the same 800 by 600 area right of the side panel and start
        // inactive.
        menu.panelSettings = Ui("PanelSettings", canvas, 200, 0, 800, 600, false);
        menu.panelCredits = Ui("PanelCredits", canvas, 200, 0, 800, 600, false);
        menu.panelHelp = Ui("PanelHelp", canvas, 200, 0, 800, 600, false);
        menu.panelMap = Ui("PanelMap", canvas, 200, 0, 800, 600, false);
        menu.panelSide = Ui("PanelSide", canvas, 200, 0, 800, 600, false);
        menu.buttonCancel = Ui("ButtonCancel", menu.panelSide.transform, 0, -250);
        string[] maps = { "MapShores", "MapRiver", "MapSiege" };
        // Map buttons at x -250, 0 and 250. Each is 200 wide, so 50 pixels separate neighbours.
        for (int i = 0; i < maps.Length; i++) Ui(maps[i], menu.panelMap.transform, -250 + 250 * i, 0, 200, 200).AddComponent<DLMapButtons>();

        menu.panelLeaderboard = Ui("PanelLeaderboard", canvas, 200, 0, 800, 600, false);
        menu.leaderboardTitle = Text("LeaderboardTitle", menu.panelLeaderboard.transform, 260);
        // Ten rows from Entry1 at y 200 down to Entry10 at y -160, 40 pixels apart, all below the
        // title at 260.
        menu.entries = Enumerable.Range(1, 10).Select(i => Text("Entry" + i, menu.panelLeaderboard.transform, 240 - 40 * i)).ToArray();

        menu.crossfade = Ui("Crossfade", canvas, 0, 0, 1600, 900).AddComponent<Image>();
        // Full-screen and fully opaque black at the start.
        menu.crossfade.color = new Color(0, 0, 0, 1);

        GameObject villager = Node("Villager", 0, 0, 0);
        villager.AddComponent<NavMeshAgent>().speed = 1.5f;
        GameObject look = Node("VillagerSprite", 0, 0, 0, villager.transform);
        look.AddComponent<Animator>();
        look.AddComponent<SpriteRenderer>();
        villager.AddComponent<CharacterRandomWalk>();
        // Three waypoints at x -6, 0 and 6. Only the middle one (i = 1, so i % 2 = 1) moves to z
        // 4. They are tagged so they can be found by tag rather than by name.
        for (int i = 0; i < 3; i++) Node("Waypoint" + (i + 1), -6 + 6 * i, 0, 4 * (i % 2)).tag = "Waypoint";
    }

    static void Battle()
    {
        // NameToLayer gives a layer index for GameObject.layer. GetMask gives a bit mask for
        // physics queries and LayerMask fields.
        int player = LayerMask.NameToLayer("Player"), enemy = LayerMask.NameToLayer("Enemy");
        int playerMask = LayerMask.GetMask("Player"), enemyMask = LayerMask.GetMask("Enemy");

        // Tagged MainCamera so Camera.main finds it. An orthographic size of 25 is half the view
        // height, so the view is 50 units tall.
        GameObject camera = Node("Main Camera", 0, 50, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 25;
        BoxCollider ground = Node("Ground", 0, -0.5f, 0).AddComponent<BoxCollider>();
        // Centre at y -0.5 and height 1, so the ground's top face is at y 0.
        ground.size = new Vector3(90, 1, 50);

        // Prefabs: a hit effect, projectiles, the meteor and two units a side.
        GameObject hit = Node("HitEffect");
        hit.AddComponent<DLDestroyAfterTime>().waitBeforeDestroy = 1;
        Engine.Prefab(hit);
        // Every projectile shares the one hit effect as its torchHit.
        GameObject Projectile(string p_name, float p_speed, bool p_isTorch)
        {
            DLArrow arrow = Node(p_name).AddComponent<DLArrow>();
            arrow.arrowSpeed = p_speed;
            arrow.isTorch = p_isTorch;
            arrow.torchHit = hit;
            return Engine.Prefab(arrow.gameObject);
        }
        // Arrows fly at 12, torches at 8 and tower shots at 10. Only the torch has isTorch set.
        GameObject arrowPrefab = Projectile("Arrow", 12, false), torch = Projectile("Torch", 8, true), shot = Projectile("TowerShot", 10, false);

        DLMeteor meteor = Node("Meteor").AddComponent<DLMeteor>();
        meteor.layerPlayer = playerMask;
        meteor.layerEnemy = enemyMask;
        meteor.radiusOfEffect = 3;
        meteor.damage = 25;
        // Radius 3 and damage 25, with a cost of 3 for the AI. Its DLDestroyAfterTime keeps that
        // script's default wait.
        meteor.costForAI = 3;
        meteor.gameObject.AddComponent<DLDestroyAfterTime>();
        Engine.Prefab(meteor.gameObject);

        // One layout for every unit. Ranged units cost 30, come 2 per card, cool down 6, have 20
        // health, 4 attack and range 5. Melee units cost 20, come 3 per card, cool down 4, have 30
        // health, 6 attack and range 2. Against the default defence of 1 and no bonus, a hoplite
        // hit deals 6 - 1 = 5, so six hits fell a hoplite.
        GameObject Unit(string p_name, bool p_ranged)
        {
            GameObject unit = Node(p_name);
            unit.tag = "Player";
            unit.layer = player;
            // The collider centre is lifted 0.5, so a unit-sized box rests on the ground at y 0.
            unit.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            unit.AddComponent<NavMeshAgent>().speed = 2;
            DLPlayerUnits stats = unit.AddComponent<DLPlayerUnits>();
            stats.enemyLayer = enemyMask;
            stats.torch = torch;
            stats.unitCost = p_ranged ? 30 : 20;
            stats.UnitCount = p_ranged ? 2 : 3;
            stats.coolDownTime = p_ranged ? 6 : 4;
            stats.health = p_ranged ? 20 : 30;
            stats.attack = p_ranged ? 4 : 6;
            stats.range = p_ranged ? 5 : 2;
            stats.projectile = p_ranged ? arrowPrefab : null;
            GameObject model = Node(p_name + "Model", 0, 0, 0, unit.transform);
            model.tag = "Player";
            model.AddComponent<SpriteRenderer>();
            // The Animator's "attack" and "torch" bools, which DLPlayerUnits sets, are paired with
            // its DoAttack and DoTorch methods. DLAnimationAttackTrigger on this child passes
            // those calls to the unit.
            model.AddComponent<Animator>().events.AddRange(new[] { ("attack", "DoAttack", 1f), ("torch", "DoTorch", 1.5f) });
            model.AddComponent<DLAnimationAttackTrigger>();
            return Engine.Prefab(unit);
        }
        // The Athens and Sparta sets are identical apart from their names.
        GameObject athensMelee = Unit("AthensHoplite", false), athensRanged = Unit("AthensArcher", true);
        GameObject spartaMelee = Unit("SpartaHoplite", false), spartaRanged = Unit("SpartaArcher", true);

        // Lanes, bases and towers: the player's side at -x, the enemy's at +x.
        Node("TopPath", 0, 0, 8);
        Node("BottomPath", 0, 0, -8);
        Node("SpawnPoint", -27, 0, 0);
        Transform enemySpawn = Node("EnemySpawnPoint", 27, 0, 0).transform;
        // A 4 by 1 by 4 box whose centre is 0.5 up, so it spans y 0 to 1.
        Node("PlayerSpawnPoint", -22, 0.5f, -12).AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
        // Builds three points at x -27, 0 and 27, named like "TopPathPoints-27". Only the middle
        // point moves out to the lane's z, and the ends stay at z 0 in line with the two spawn
        // points.
        Transform PathPoints(string p_name, float p_z)
        {
            Transform points = Node(p_name).transform;
            foreach (float x in new[] { -27f, 0, 27 }) Node(p_name + x, x, 0, x == 0 ? p_z : 0, points);
            return points;
        }
        Transform topPoints = PathPoints("TopPathPoints", 8), bottomPoints = PathPoints("BottomPathPoints", -8);
        Node("LineRenderer").AddComponent<LineRenderer>();

        Transform canvas = Canvas();
        // A main base with 150 health and the given end panel, plus a separate tower at five
        // sixths of the base's x. For the bases at -30 and 30 that puts the towers at -25 and 25.
        // Each tower has 60 health and fires tower shots every 1.5 at the other side's layer.
        DLTowers Base(string p_name, float p_x, bool p_isPlayer, GameObject p_endPanel)
        {
            GameObject baseObject = Node(p_name, p_x, 0, 0);
            DLBase visuals = baseObject.AddComponent<DLBase>();
            visuals.isPlayerSide = p_isPlayer;
            visuals.baseAthens = Node(p_name + "Athens", 0, 0, 0, baseObject.transform);
            visuals.baseSparta = Node(p_name + "Sparta", 0, 0, 0, baseObject.transform);
            DLTowers main = baseObject.AddComponent<DLTowers>();
            main.health = 150;
            main.isPlayer = p_isPlayer;
            main.isMainBase = true;
            main.endPanel = p_endPanel;

            GameObject tower = Node(p_name + "Tower", p_x * 5 / 6, 0, 0);
            tower.AddComponent<MeshRenderer>();
            DLTowers towerHealth = tower.AddComponent<DLTowers>();
            towerHealth.isPlayer = p_isPlayer;
            towerHealth.health = 60;
            DLBaseDefense defense = tower.AddComponent<DLBaseDefense>();
            defense.isPlayer = p_isPlayer;
            defense.enemyLayer = p_isPlayer ? enemyMask : playerMask;
            defense.waitTime = 1.5f;
            defense.projectile = shot;
            return main;
        }
        GameObject victory = Ui("VictoryPanel", canvas, 0, 0, 800, 600, false);
        // DLTowers shows a main base's own panel when it falls, so the player's base carries the
        // defeat panel and the enemy's base carries victory.
        Base("PlayerBase", -30, true, Ui("DefeatPanel", canvas, 0, 0, 800, 600, false));
        DLTowers enemyBase = Base("EnemyBase", 30, false, victory);

        DLManager manager = Node("Manager").AddComponent<DLManager>();
        // DLManager.Start copies currency into enemyCurrency, so both sides start with 50. At 5 a
        // second each, both have 100 after ten seconds, less whatever they spend.
        manager.currency = 50;
        manager.income = 5;
        manager.maxPopulation = 12;

        DLAI ai = Node("AI").AddComponent<DLAI>();
        ai.spawnPoint = enemySpawn;
        ai.enemyBase = enemyBase.transform;
        ai.layerPlayer = playerMask;
        ai.enemyPrefabAthens = new[] { athensMelee, athensRanged };
        ai.enemyPrefabSparta = new[] { spartaMelee, spartaRanged };
        // Both spell arrays are the same one-element array holding the meteor.
        ai.spellPrefabAthens = ai.spellPrefabSparta = new[] { meteor.gameObject };

        // The holy site on the top lane, the mine on the bottom one.
        DLBuilding holySite = Node("HolySite", 0, 0, 8).AddComponent<DLBuilding>();
        holySite.checkPoint = holySite.transform;
        holySite.radiusToCheck = 2;
        holySite.checkLayers = playerMask | enemyMask;
        holySite.athensFlag = Flag("HolySiteAthensFlag", holySite.transform);
        holySite.spartaFlag = Flag("HolySiteSpartaFlag", holySite.transform);
        holySite.bonusHealth = 10;
        holySite.bonusArmour = 1;
        holySite.bonusSpeed = 0.5f;
        holySite.bonusAttack = 2;
        // The mine mirrors the holy site on the bottom lane, but its check radius keeps DLMine's
        // own default.
        DLMine mine = Node("Mine", 0, 0, -8).AddComponent<DLMine>();
        mine.checkPoint = mine.transform;
        mine.checkLayers = playerMask | enemyMask;
        mine.athensFlag = Flag("MineAthensFlag", mine.transform);
        mine.spartaFlag = Flag("MineSpartaFlag", mine.transform);

        // The two markers sit at x -10 on the top and bottom lanes. The wisp starts at the
        // direction marker and has an agent of its own.
        DirectionMarker marker = Node("DirectionMarker", -20, 0, 0).AddComponent<DirectionMarker>();
        marker.firstYRotation = 45;
        marker.secondYRotation = 135;
        marker.firstMarker = Node("FirstMarker", -10, 0, 8).transform;
        marker.secondMarker = Node("SecondMarker", -10, 0, -8).transform;
        marker.wisp = Node("Wisp", -20, 0, 0).transform;
        marker.wisp.gameObject.AddComponent<NavMeshAgent>();

        // The card row along the bottom of the screen, and the lane panels above it.
        Transform row = Ui("CardRow", canvas, 0, -450, 1600, 140).transform;
        GameObject targetMarker = Node("TargetMarker");
        targetMarker.SetActive(false);
        // The cooldown overlay covers the whole card and starts at fillAmount 0, so a new card
        // shows no cooldown. The cost text sits 50 below the card's centre.
        DLDragCard Card(string p_name, float p_x, string p_tooltip)
        {
            GameObject card = Ui(p_name, row, p_x, 35, 100, 140);
            card.AddComponent<Image>();
            DLDragCard drag = card.AddComponent<DLDragCard>();
            card.AddComponent<DLTooltipTrigger>().content = p_tooltip;
            drag.imageCoolDown = Ui(p_name + "Cooldown", card.transform, 0, 0, 100, 140).AddComponent<Image>();
            drag.imageCoolDown.fillAmount = 0;
            drag.textCost = Text(p_name + "Cost", card.transform, -50);
            return drag;
        }
        // Cards are spaced 150 pixels apart, from x -300 to the quick card at 150. The unit cards
        // spawn the Athens prefabs.
        Card("CardHoplite", -300, "Hoplites: spear and shield.").unitToSpawn = athensMelee;
        Card("CardArcher", -150, "Archers: they shoot from afar.").unitToSpawn = athensRanged;
        DLDragCard spell = Card("CardMeteor", 0, "Meteor: burns the enemy where it falls.");
        spell.isSpellCard = true;
        spell.spellPrefab = meteor.gameObject;
        spell.targetMarker = targetMarker;
        // Uses DragCards rather than DLDragCard, with two hoplites per drop and no tooltip or
        // cooldown image.
        DragCards quick = Ui("CardQuick", row, 150, 35, 100, 140).AddComponent<DragCards>();
        quick.unitToSpawn = athensMelee;
        quick.unitCount = 2;
        // The lane panels sit 600 and 300 pixels above the card row. Each one points at its own
        // lane's path points.
        Ui("PanelTopLane", row, 0, 600, 1600, 300).AddComponent<DLPathPanels>().pathObject = topPoints;
        Ui("PanelBottomLane", row, 0, 300, 1600, 300).AddComponent<DLPathPanels>().pathObject = bottomPoints;

        DLTooltipSystem tooltips = Node("TooltipSystem").AddComponent<DLTooltipSystem>();
        // The tooltip starts hidden, with its text as a child.
        tooltips.tooltip = Ui("Tooltip", canvas, 0, 200, 400, 200, false);
        tooltips.textContent = Text("TooltipText", tooltips.tooltip.transform);

        // The leaderboard lives on the victory panel. memberID is the name input's text, and
        // textNameInput is that text's object.
        DLLeaderboard leaderboard = victory.AddComponent<DLLeaderboard>();
        leaderboard.memberID = Text("NameInput", victory.transform, 100);
        leaderboard.textNameInput = leaderboard.memberID.gameObject;
        leaderboard.submitButton = Ui("SubmitButton", victory.transform, 0, 40);
        leaderboard.panelLeaderboard = Ui("LeaderboardPanel", victory.transform, 0, -150, 600, 250, false);
        leaderboard.textYourRank = Text("YourRank", leaderboard.panelLeaderboard.transform, 100);
        // Five rows from Rank1 at y 50 down to Rank5 at -70, 30 pixels apart, under YourRank at
        // 100.
        leaderboard.entries = Enumerable.Range(1, 5).Select(i => Text("Rank" + i, leaderboard.panelLeaderboard.transform, 80 - 30 * i)).ToArray();
    }
}
