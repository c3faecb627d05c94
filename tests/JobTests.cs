// One test for each job of the game.
using System.Linq;
using LootLocker.Requests;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Checks each feature of the game end to end. Every test inherits a freshly restarted engine from
/// Play and drives it with the text lines a player would type, through Do. It reads results back
/// through scene lookups such as Active, Text, Units and Get. Battle tests load the river crossing
/// as Athens, plant still Dummy units at ground points and advance time with wait lines. They then
/// assert health, money, population, flags and the static DLManager fields.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void MenuPanelsOpenAndCloseAndToggleTheSideButtons()
    {
        AudioSource effects = Get<DLSoundManager>("SoundManager").effectsSource;
        // Show and Hide each click once for every panel except Help, so the four panels add up to
        // 3 × 2 = 6 plays in the count checked after the loop.
        foreach (string panel in new[] { "Map", "Settings", "Credits", "Help" })
        {
            Do("MainMenu Show" + panel);
            Assert.True(Active("Panel" + panel));
            // An open panel hides the side buttons and closing it brings them back, so Play is
            // hidden while it is open and Quit is visible afterwards.
            Assert.False(Active("ButtonPlay"));
            Do("MainMenu Hide" + panel);
            Assert.False(Active("Panel" + panel));
            Assert.True(Active("ButtonQuit"));
        }
        // Help opens and closes without a click.
        Assert.Equal(6, effects.timesPlayed);
        // Picking a battle opens the side panel, and HideSideSelection must close it and restore
        // the side buttons.
        Do("MainMenu ShowMap", "MainMenu PickBattle CreteShores_Map 1", "MainMenu HideSideSelection");
        Assert.False(Active("PanelSide"));
        Assert.True(Active("ButtonHelp"));
        // StartOver from the credits leaves the credits panel open while the Play button is shown
        // again.
        Do("MainMenu ShowCredits", "MainMenu StartOver");
        Assert.True(Active("PanelCredits"));
        Assert.True(Active("ButtonPlay"));
    }

    [Fact]
    public void PickingAMapAndASideFadesOutAndLoadsThatMap()
    {
        // The one-second wait lets the opening fade finish, so the crossfade starts fully clear.
        Do("wait 1");
        Assert.Equal(0, Get<UnityEngine.UI.Image>("Crossfade").color.a);
        Do("MainMenu ShowMap", "MainMenu PickBattle Siege of Athens 1");
        Assert.False(Active("PanelMap"));
        Assert.True(Active("PanelSide"));
        // Half a second after the side pick, the crossfade is about half opaque and the menu is
        // still loaded. Another 0.6 s passes the fade, and the named map becomes the active scene.
        Do("MainMenu PickSide Sparta", "wait 0.5");
        Assert.Equal("Sparta", DLMainMenu.chosenSide);
        Assert.InRange(Get<UnityEngine.UI.Image>("Crossfade").color.a, 0.4f, 0.6f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Do("wait 0.6");
        Assert.Equal("Siege of Athens 1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuLeaderboardShowsEachBoard()
    {
        // The score is posted before the menu opens, so the first board lists it in row 1 and
        // fills the rows up to 10 with dashes.
        LootLockerSDKManager.StartGuestSession(r => { });
        LootLockerSDKManager.SubmitScore("Pericles", 90, 4492, r => { });
        Do("MainMenu ShowLeaderboard");
        Assert.Equal("The River Crossing", Text("LeaderboardTitle"));
        Assert.Equal("1. Pericles - 90", Text("Entry1"));
        Assert.Equal("10. ---", Text("Entry10"));
        // GetRank switches boards by id. This board holds no scores, so even its first row shows
        // the placeholder.
        Do("MainMenu GetRank 4499");
        Assert.Equal("Sounion Shores", Text("LeaderboardTitle"));
        Assert.Equal("1. ---", Text("Entry1"));
        Do("MainMenu GetRank 4508");
        Assert.Equal("Siege of Athens", Text("LeaderboardTitle"));
        Do("MainMenu CloseLeaderboard");
        Assert.False(Active("PanelLeaderboard"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        // Quit only raises the engine's request flag, which is what the test checks.
        Do("MainMenu Quit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void MapButtonsGrowUnderThePointer()
    {
        Do("MainMenu ShowMap", "MapRiver MouseIn");
        // Hovering scales the button to 1.1, compared to four decimals to absorb float error, and
        // leaving restores exactly 1.
        Assert.Equal(1.1f, Program.Find("MapRiver").transform.localScale.x, 4);
        Do("MapRiver MouseOut");
        Assert.Equal(1f, Program.Find("MapRiver").transform.localScale.x);
    }

    [Fact]
    public void VillagersWalkBetweenWaypointsAndIdle()
    {
        NavMeshAgent villager = Get<NavMeshAgent>("Villager");
        // After a tenth of a second the villager has a destination, and it must equal the position
        // of some Waypoint-tagged object.
        Do("wait 0.1");
        Vector3 goal = villager.destination;
        Assert.Contains(GameObject.FindGameObjectsWithTag("Waypoint"), w => w.transform.position.Equals(goal));
        // The sprite turns by flipping: flipX is true exactly when the goal lies at a greater z
        // than the villager.
        Assert.Equal(goal.z > villager.transform.position.z, Get<SpriteRenderer>("VillagerSprite").flipX);
        // After ten seconds the villager has either stopped to idle or moved on to another goal,
        // and either passes.
        Do("wait 10");
        Assert.True(villager.isStopped || !villager.destination.Equals(goal));
    }

    [Fact]
    public void SoundFollowsTheMenuIntoTheBattle()
    {
        DLSoundManager sound = Get<DLSoundManager>("SoundManager");
        Do("wait 0.1");
        Assert.Equal("MenuMusic", sound.musicSource.clip.name);
        Battle();
        // The manager fetched in the menu must be the same instance after the battle scene loads.
        // It must also still be alive, since a destroyed Unity object converts to false. It should
        // then play battle music, and its last one-shot should be the side pick's click.
        Assert.Same(sound, DLSoundManager.instance);
        Assert.True(sound);
        Assert.Equal("BattleMusic", sound.musicSource.clip.name);
        Assert.Equal("Click", sound.effectsSource.lastOneShot.name);
    }

    [Fact]
    public void EachSideShowsItsFactionAndTheOpponentSendsTheOther()
    {
        // Choosing Sparta shows only the Sparta player base and puts an Athens base on the enemy
        // side.
        Battle("Sparta");
        Assert.True(Active("PlayerBaseSparta"));
        Assert.False(Active("PlayerBaseAthens"));
        Assert.True(Active("EnemyBaseAthens"));
        Do("wait 4");
        // NotEmpty below keeps the All check from passing on an empty array, so the opponent must
        // have spawned at least one Athens unit in four seconds.
        Assert.All(Units(true), u => Assert.StartsWith("Athens", u.name));
        Assert.NotEmpty(Units(true));
    }

    [Fact]
    public void UnitCardSpawnsItsUnitsDownTheChosenLane()
    {
        Battle();
        Assert.Equal("20", Text("CardHopliteCost"));
        // Dragging to pixel (700, 600) opens the top lane panel and draws a three-point lane
        // preview.
        Do("pointer 700 600", "CardHoplite DragHandler");
        Assert.True(Active("PanelTopLane"));
        Assert.Equal(3, Get<LineRenderer>("LineRenderer").positionCount);
        Do("CardHoplite ReturnToStart");
        // The hoplite card costs 20, so 30 left means 50 was held at release. Population rises by
        // three at once, before any unit appears.
        Assert.Equal(30, Manager.currency);
        Assert.Equal(3, Manager.playerPopulation);
        Do("wait 0.25");
        // Within a quarter second three units exist, each aimed at the top lane with a target z
        // between 7.5 and 8.5.
        Assert.Equal(3, Units(false).Length);
        Assert.All(Units(false), u => Assert.InRange(u.pathTarget.z, 7.5f, 8.5f));
        // With no money the card turns gray on the next update, and two seconds into its cooldown
        // the overlay fill is between 0.15 and 0.35.
        Manager.currency = 0;
        Do("wait 0.1");
        Assert.Equal(Color.gray, Get<UnityEngine.UI.Image>("CardHoplite").color);
        Do("wait 2");
        Assert.InRange(Get<UnityEngine.UI.Image>("CardHopliteCooldown").fillAmount, 0.15f, 0.35f);
        // With the AI removed no enemies appear, so after fifteen seconds every player unit's
        // agent has (30, 0, 0) as its destination.
        Object.Destroy(Program.Find("AI"));
        Do("wait 15");
        Assert.All(Units(false), u => Assert.Equal(new Vector3(30, 0, 0), u.GetComponent<NavMeshAgent>().destination));
    }

    [Fact]
    public void SpellCardDropsAMeteorThatHurtsEnemiesThere()
    {
        Battle();
        Assert.Equal("3", Text("CardMeteorCost"));
        DLPlayerUnits enemy = Dummy(true, 10, 0);
        // The meteor costs 3 points, so starting from 4 leaves 1 after the cast.
        Manager.currentSpell = 4;
        // Pointer maps ground (10, 0) to pixel (980, 450), using 18 pixels per ground unit around
        // the centre (800, 450).
        Pointer(10, 0);
        Do("CardMeteor DragHandler");
        // The target marker shows while dragging and hides on release.
        Assert.True(Active("TargetMarker"));
        Do("CardMeteor ReturnToStart");
        Assert.Equal(1, Manager.currentSpell);
        Assert.False(Active("TargetMarker"));
        // The meteor lands within about two seconds and takes 24 from the enemy dummy's 30 health.
        Do("wait 2.1");
        Assert.Equal(30 - 24, enemy.health);
    }

    [Fact]
    public void QuickCardSpawnsAtThePlayerBaseOnlyOnItsSpawnPoint()
    {
        Battle();
        // Ground (−22, −12) maps to pixel (404, 234), the player base's spawn point. Releasing
        // there spawns two units, and the card snaps back to its slot at (950, 35).
        Pointer(-22, -12);
        Do("CardQuick ReturnToStart", "wait 0.2");
        Assert.Equal(2, Units(false).Length);
        Assert.Equal(new Vector2(950, 35), (Vector2)Program.Find("CardQuick").transform.position);
        // Released at the map centre the card spawns nothing, so the count stays at two.
        Pointer(0, 0);
        Do("CardQuick ReturnToStart", "wait 0.2");
        Assert.Equal(2, Units(false).Length);
    }

    [Fact]
    public void OpponentBuysUnitsAndCastsItsMeteor()
    {
        Battle();
        Do("wait 4");
        DLPlayerUnits[] enemies = Units(true);
        Assert.NotEmpty(enemies);
        // The opponent starts with 50 and earns 5 a second, so after four seconds it holds 70
        // minus the first unit's cost. This assumes one purchase in that time.
        Assert.Equal(50 + 5 * 4 - enemies[0].unitCost, DLManager.enemyCurrency);
        Assert.All(enemies, u => Assert.Equal(LayerMask.NameToLayer("Enemy"), u.gameObject.layer));
        // A still player unit gives the opponent's meteor a target. With 4 points it casts once,
        // leaving 1, and the hit lands within two more seconds.
        DLPlayerUnits target = Dummy(false, 20, -15);
        DLManager.enemySpell = 4;
        Do("wait 6");
        Assert.Equal(1, DLManager.enemySpell);
        Do("wait 2");
        Assert.Equal(30 - 24, target.health);
    }

    [Fact]
    public void UnitsFightThroughTheirAnimationEventsAndDie()
    {
        Battle();
        // Two dummies 1.5 apart fight in melee, and after 1.1 s each has dropped from 30 to 25.
        DLPlayerUnits hoplite = Dummy(false, 0, 0), enemy = Dummy(true, 1.5f, 0);
        Do("wait 1.1");
        Assert.Equal(25, hoplite.health);
        Assert.Equal(25, enemy.health);
        // At 3 health the enemy dies on its next hit. The death destroys it, adds one player spell
        // point and drops the enemy population from 1 to 0.
        enemy.health = 3;
        Manager.enemyPopulation = 1;
        Do("wait 1");
        Assert.False(enemy);
        Assert.Equal(1, Manager.currentSpell);
        Assert.Equal(0, Manager.enemyPopulation);
        float health = hoplite.health;
        // A kind 1 enemy three units away lands a 3-point hit on the hoplite within 1.6 s.
        Dummy(true, 4.5f, 0, 1);
        Do("wait 1.6");
        Assert.Equal(health - 3, hoplite.health);
    }

    [Fact]
    public void UnitsTorchEnemyTowersInRange()
    {
        Battle();
        DLTowers tower = Get<DLTowers>("EnemyBaseTower");
        // A player unit at x 23.5 is close enough to torch the enemy tower, bringing it below its
        // full 60.
        Dummy(false, 23.5f, 0);
        Do("wait 3");
        Assert.True(tower.health < 60);
    }

    [Fact]
    public void TowersShootEnemiesNearThemFromFiveSeconds()
    {
        Battle();
        // An enemy near the player's tower is left alone for three seconds after loading, then
        // takes one 7-point shot by the sixth second.
        DLPlayerUnits enemy = Dummy(true, -25, 4);
        Do("wait 3");
        Assert.Equal(30, enemy.health);
        Do("wait 3");
        Assert.Equal(30 - 7, enemy.health);
    }

    [Fact]
    public void TorchesFlyInAnArcAndLeaveAnEffectThatVanishes()
    {
        Battle();
        DLTowers tower = Get<DLTowers>("EnemyBaseTower");
        // The torch prefab comes from the first Sparta enemy unit. The tower's drop from 60 to 50
        // matches the 10 passed to SetTarget.
        GameObject prefab = Get<DLAI>("AI").enemyPrefabSparta[0].GetComponent<DLPlayerUnits>().torch;
        GameObject torch = Object.Instantiate(prefab, new Vector3(15, 0, 0), Quaternion.identity);
        torch.GetComponent<DLArrow>().SetTarget(tower.transform, 10);
        Do("wait 0.6");
        // Midway the torch is above y 2, which shows the arc.
        Assert.True(torch.transform.position.y > 2);
        Do("wait 1");
        // On landing the torch is destroyed and a HitEffect clone appears, and that clone is
        // removed within another second.
        Assert.False(torch);
        Assert.Equal(50, tower.health);
        Assert.Contains(Engine.Objects, g => g.name == "HitEffect(Clone)");
        Do("wait 1");
        Assert.DoesNotContain(Engine.Objects, g => g.name == "HitEffect(Clone)");

        // A torch whose tower falls on the way flies on to where it stood and is removed.
        torch = Object.Instantiate(prefab, new Vector3(15, 0, 0), Quaternion.identity);
        torch.GetComponent<DLArrow>().SetTarget(tower.transform, 10);
        // The tower is destroyed right after launch, and the torch must still finish its flight
        // and be removed.
        Object.Destroy(tower.gameObject);
        Do("wait 2");
        Assert.False(torch);
    }

    [Fact]
    public void IncomeAndTimeRunUntilAMainBaseFalls()
    {
        Battle();
        Do("wait 3");
        // Income adds 5 a second, so 50 plus 3 × 5 gives 65, and game time reads about 3.4 s.
        Assert.Equal(65, Manager.currency);
        Assert.InRange(DLManager.gameTime, 3.3f, 3.5f);
        // 150 damage brings down the enemy main base. After that, money and time stay frozen and a
        // card drop charges nothing.
        Get<DLTowers>("EnemyBase").TakeDamage(150);
        Do("wait 2");
        Assert.True(DLManager.isGameOver);
        Assert.True(Active("VictoryPanel"));
        Assert.Equal(65, Manager.currency);
        Assert.InRange(DLManager.gameTime, 3.3f, 3.5f);
        Drag("CardHoplite", 700, 600);
        Assert.Equal(65, Manager.currency);
    }

    [Fact]
    public void HolySiteGoesToTheSideInItAndGivesItsBonuses()
    {
        Battle();
        // A player unit standing on the holy site for six seconds wins its flag for Athens.
        DLPlayerUnits unit = Dummy(false, 0, 8);
        Do("wait 6");
        Assert.True(Active("HolySiteAthensFlag"));
        Assert.False(Active("HolySiteSpartaFlag"));
        Do("wait 0.1");
        // Units of the holding side move at 2 + 0.5. A unit placed later starts at 40 health
        // instead of 30.
        Assert.Equal(2 + 0.5f, unit.GetComponent<NavMeshAgent>().speed);
        DLPlayerUnits fresh = Dummy(false, -10, 0);
        Do("wait 0.1");
        Assert.Equal(40, fresh.health);
    }

    [Fact]
    public void MineShowsTheFlagOfTheSideThatHoldsIt()
    {
        Battle();
        // An enemy unit on the mine wins it for Sparta, the side opposing the default Athens
        // player.
        Dummy(true, 0, -8);
        Do("wait 6");
        Assert.True(Active("MineSpartaFlag"));
        Assert.False(Active("MineAthensFlag"));
    }

    [Fact]
    public void TooltipShowsTheCardsStatsWhileHovered()
    {
        Battle();
        Do("CardArcher MouseIn");
        Assert.True(Active("Tooltip"));
        // The tooltip ends with the card's stats joined by <br> breaks, and starting a drag hides
        // it.
        Assert.EndsWith("<br><br>Health: 20<br>Attack: 4<br>Defense: 1<br><br>Cost:30", Text("TooltipText"));
        Do("CardArcher MouseOut");
        Assert.False(Active("Tooltip"));
        Do("CardMeteor MouseIn");
        Assert.EndsWith("<br><br>Damage: 25", Text("TooltipText"));
        Do("CardMeteor DragHandler");
        Assert.False(Active("Tooltip"));
    }

    [Fact]
    public void WonBattlePostsItsTimeAndKeepsTheName()
    {
        // The saved name prefills the input. Submitting another name posts the game time at rank 1
        // and replaces the saved name.
        PlayerPrefs.SetString("myname", "Brasidas");
        Battle();
        Do("wait 8");
        Get<DLTowers>("EnemyBase").TakeDamage(150);
        Do("wait 0.1");
        Assert.Equal("Brasidas", Text("NameInput"));
        Do("type NameInput Themistocles", "VictoryPanel SubmitScore");
        Assert.Equal("Your rank: 1.", Text("YourRank"));
        // The cast to int truncates, so 8.9 s would be posted as 8.
        Assert.Equal("1. Themistocles - " + (int)DLManager.gameTime, Text("Rank1"));
        Assert.Equal("2. ---", Text("Rank2"));
        Assert.False(Active("SubmitButton"));
        // Restart reloads the menu, whose leaderboard then shows the posted entry in row 1.
        Restart();
        Do("MainMenu ShowLeaderboard");
        Assert.StartsWith("1. Themistocles - 8", Text("Entry1"));
        Assert.Equal("Themistocles", PlayerPrefs.GetString("myname"));
    }

    [Fact]
    public void DirectionMarkerSwitchesHeadingAndSendsTheWisp()
    {
        Battle();
        DirectionMarker marker = Get<DirectionMarker>("DirectionMarker");
        // Each switch flips the heading between 45° and 135° and sends the wisp to the current
        // marker's position.
        Do("DirectionMarker SwitchDirection");
        Assert.Equal(135, marker.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("SecondMarker", marker.currentMarker.name);
        Assert.Equal(marker.secondMarker.position, Get<NavMeshAgent>("Wisp").destination);
        Do("DirectionMarker SwitchDirection");
        Assert.Equal(45, marker.transform.rotation.eulerAngles.y, 3);
        Assert.Equal("FirstMarker", marker.currentMarker.name);
    }
}
