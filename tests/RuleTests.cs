// The rules, branches and error paths that the jobs rest on.
using System.Linq;
using LootLocker.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Pins the edge cases the features rest on: refusals without money, points or room, and cooldowns.
/// It also covers capture thresholds for flags and bonuses, damage floors, base destruction, empty
/// names, unknown board ids and duplicate sound managers. Tests set manager fields such as
/// currency, income, population and points directly, then advance time with wait lines. They check
/// that a value stayed put or moved by an exact amount.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void UnitCardSpawnsNothingBelowTheRowWithoutMoneyOrOnCooldown()
    {
        Battle();
        // A drop at screen y 50 spends nothing. With 10 money the 20 cost can't be met, so neither
        // drop spawns a unit or charges.
        Drag("CardHoplite", 700, 50);
        Manager.currency = 10;
        Drag("CardHoplite", 700, 600);
        Do("wait 0.3");
        Assert.Empty(Units(false));
        Assert.Equal(10, Manager.currency);

        Manager.currency = 100;
        // Income is zeroed so money moves only through the card, and 100 − 20 = 80.
        Manager.income = 0;
        Drag("CardHoplite", 700, 300);
        Assert.Equal(80, Manager.currency);
        // During the cooldown a drag opens no lane panel and the card stays at its slot (500, 35).
        // After 3.1 s the cooldown is over, so the next drop charges again: 80 − 20 = 60.
        Do("pointer 700 600", "CardHoplite DragHandler");
        Assert.False(Active("PanelTopLane"));
        Assert.Equal(new Vector2(500, 35), (Vector2)Program.Find("CardHoplite").transform.position);
        Do("CardHoplite ReturnToStart", "wait 3.1");
        Assert.Equal(80, Manager.currency);
        Drag("CardHoplite", 700, 300);
        Assert.Equal(60, Manager.currency);
    }

    [Fact]
    public void PopulationCapLimitsSpawnsAndAFullCapChargesNothing()
    {
        Battle();
        // With a cap of 2 only two of the three units spawn, yet the full 20 is charged, leaving
        // 30.
        Manager.maxPopulation = 2;
        Drag("CardHoplite", 700, 300);
        Do("wait 0.3");
        Assert.Equal(2, Units(false).Length);
        Assert.Equal(30, Manager.currency);
        Manager.income = 0;
        // Waiting 3.1 s clears the cooldown, so only the full cap blocks the second drop and
        // nothing is charged.
        Do("wait 3.1");
        Drag("CardHoplite", 700, 300);
        Do("wait 0.3");
        Assert.Equal(2, Units(false).Length);
        Assert.Equal(30, Manager.currency);
    }

    [Fact]
    public void SpellCardChargesNothingWithoutPointsOrInTheRow()
    {
        Battle();
        // Two points are below the meteor's cost of 3, and screen y 40 lies in the card row.
        // Neither drop casts, spends points or leaves the marker up.
        Manager.currentSpell = 2;
        Drag("CardMeteor", 1000, 450);
        Manager.currentSpell = 5;
        Drag("CardMeteor", 1000, 40);
        Do("wait 0.1");
        Assert.Equal(5, Manager.currentSpell);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Meteor(Clone)");
        Assert.False(Active("TargetMarker"));
    }

    [Fact]
    public void OpponentWaitsForADearUnitOrRoomAndHonoursCooldowns()
    {
        Battle();
        DLAI ai = Get<DLAI>("AI");
        // A 100 s cooldown on every opponent prefab, plus a large debt, blocks buying for nine
        // seconds while income still adds 5 × 9.
        foreach (GameObject unit in ai.enemyPrefabSparta) unit.GetComponent<DLPlayerUnits>().coolDownTime = 100;
        DLManager.enemyCurrency = -1000;
        Do("wait 9");
        Assert.Empty(Units(true));
        Assert.Equal(-1000 + 5 * 9, DLManager.enemyCurrency);

        // A full enemy population blocks buying even with plenty of money.
        Manager.enemyPopulation = Manager.maxPopulation;
        DLManager.enemyCurrency = 1000;
        Do("wait 9");
        Assert.Empty(Units(true));
        Assert.Equal(1000 + 5 * 9, DLManager.enemyCurrency);
        Manager.enemyPopulation = 0;

        DLManager.enemyCurrency = 1000;
        // Despite ample money, the long cooldowns keep thirty seconds of spending between 20 and
        // 50.
        Do("wait 30");
        Assert.InRange(1000 + 5 * 30 - DLManager.enemyCurrency, 20, 50);
    }

    [Fact]
    public void MeteorsHurtOnlyTheOtherSideAndTheOpponentNeedsMoreThanTheCost()
    {
        Battle();
        // A player unit 2.8 from the impact point is spared while the enemy loses 24.
        DLPlayerUnits enemy = Dummy(true, 10, 0), own = Dummy(false, 10, 2.8f);
        Manager.currentSpell = 3;
        Pointer(10, 0);
        Do("CardMeteor DragHandler", "CardMeteor ReturnToStart", "wait 2.1");
        Assert.Equal(30 - 24, enemy.health);
        Assert.Equal(30, own.health);

        // With exactly 3 points, the cost, the opponent casts nothing for twelve seconds.
        DLManager.enemySpell = 3;
        Dummy(false, 20, -15);
        Do("wait 12");
        Assert.Equal(3, DLManager.enemySpell);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Meteor(Clone)");
    }

    [Fact]
    public void HolySiteFlagsAndBonusesAtAndAroundTheThreshold()
    {
        Battle();
        DLBuilding site = Get<DLBuilding>("HolySite");
        // At 50 points the player already gets an attack bonus of 2, but no flag is raised.
        site.playerPoints = 50;
        Do("wait 0.3");
        Assert.Equal(2, site.playerBonusAttack);
        Assert.False(Active("HolySiteAthensFlag"));

        // When both sides exceed 50 the higher one holds the flag, and each side gets an armour
        // bonus of 1.
        site.playerPoints = 60;
        site.enemyPoints = 70;
        Do("wait 0.3");
        Assert.True(Active("HolySiteSpartaFlag"));
        Assert.False(Active("HolySiteAthensFlag"));
        Assert.Equal(1, site.playerBonusArmour);
        Assert.Equal(1, site.enemyBonusArmour);

        // At 49 each the flag drops and the enemy health bonus is 0.
        site.playerPoints = site.enemyPoints = 49;
        Do("wait 0.3");
        Assert.False(Active("HolySiteSpartaFlag"));
        Assert.Equal(0, site.enemyBonusHealth);
    }

    [Fact]
    public void MineFlagsStayWhenASideSitsOnTheThreshold()
    {
        Battle("Sparta");
        DLMine mine = Get<DLMine>("Mine");
        // Sparta is the player side here. The flag shown at 51 stays up at exactly 50 and changes
        // only once the other side is ahead.
        mine.playerPoints = 51;
        Do("wait 0.3");
        Assert.True(Active("MineSpartaFlag"));
        mine.playerPoints = 50;
        Do("wait 0.3");
        Assert.True(Active("MineSpartaFlag"));
        mine.playerPoints = 10;
        mine.enemyPoints = 60;
        Do("wait 0.3");
        Assert.True(Active("MineAthensFlag"));
        Assert.False(Active("MineSpartaFlag"));
    }

    [Fact]
    public void HitsBelowDefenceNeverHealAndADeadUnitCountsOnce()
    {
        Battle();
        DLPlayerUnits unit = Dummy(false, -10, 0);
        // A hit below defence leaves health at 30 rather than raising it. The second fatal hit
        // changes nothing, so population drops once, from 2 to 1, and the opponent gets one spell
        // point.
        Manager.playerPopulation = 2;
        Do("wait 0.1");
        unit.TakeDamage(0.5f);
        Assert.Equal(30, unit.health);
        unit.TakeDamage(100);
        unit.TakeDamage(100);
        Assert.Equal(1, Manager.playerPopulation);
        Assert.Equal(1, DLManager.enemySpell);
    }

    [Fact]
    public void OnlyAMainBaseEndsTheBattleAndThePlayersShowsDefeat()
    {
        Battle();
        // A 60-point hit removes the enemy tower without ending the battle. The player base
        // survives 149 and falls at 150, showing only the Defeat panel.
        Get<DLTowers>("EnemyBaseTower").TakeDamage(60);
        Do("wait 0.1");
        Assert.False(DLManager.isGameOver);
        Assert.Null(Program.Find("EnemyBaseTower"));
        Get<DLTowers>("PlayerBase").TakeDamage(149);
        Assert.False(DLManager.isGameOver);
        Get<DLTowers>("PlayerBase").TakeDamage(1);
        Do("wait 0.1");
        Assert.True(Active("DefeatPanel"));
        Assert.False(Active("VictoryPanel"));
    }

    [Fact]
    public void EmptyNameShakesTheFieldAndPostsNothing()
    {
        Battle();
        Get<DLTowers>("EnemyBase").TakeDamage(150);
        // An empty name shakes the input away from (800, 550) and returns it within 0.4 s. The
        // button stays and no score is posted, so the board stays empty.
        Do("wait 0.1", "VictoryPanel SubmitScore", "wait 0.1");
        Assert.NotEqual(new Vector2(800, 550), (Vector2)Program.Find("NameInput").transform.position);
        Do("wait 0.3");
        Assert.Equal(new Vector2(800, 550), (Vector2)Program.Find("NameInput").transform.position);
        Assert.True(Active("SubmitButton"));
        Assert.False(Active("LeaderboardPanel"));
        LootLockerSDKManager.GetScoreList(4492, 5, r => Assert.Empty(r.items));
    }

    [Fact]
    public void UnknownBoardKeepsTheTitle()
    {
        // An unknown id leaves the previous board's title and rows in place.
        Do("MainMenu ShowLeaderboard", "MainMenu GetRank 4499", "MainMenu GetRank 1234");
        Assert.Equal("Sounion Shores", Text("LeaderboardTitle"));
        Assert.Equal("1. ---", Text("Entry1"));
    }

    [Fact]
    public void ASecondSoundManagerRemovesItself()
    {
        DLSoundManager first = Get<DLSoundManager>("SoundManager");
        // Reloading the menu creates a second manager, which removes itself so the first stays the
        // single instance.
        SceneManager.LoadScene("MainMenu");
        Do("wait 0.1");
        Assert.Same(first, DLSoundManager.instance);
        Assert.Single(Object.FindObjectsOfType<DLSoundManager>());
    }
}
