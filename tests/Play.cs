// Each test starts the example's host afresh, with its own save folder and a fixed seed, and plays
// through the lines a player types.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected Play()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Restart();
    }

    protected static void Restart()
    {
        Random.InitState(1);
        Scenes.Register();
        Engine.Start("MainMenu");
    }

    protected static void Do(params string[] p_lines)
    {
        foreach (string line in p_lines) Program.Execute(line);
    }

    protected static T Get<T>(string p_name) => Program.Find(p_name).GetComponent<T>();

    protected static bool Active(string p_name) => Program.Find(p_name).activeInHierarchy;

    protected static string Text(string p_name) => Get<TMPro.TMP_Text>(p_name).text;

    protected static DLManager Manager => Get<DLManager>("Manager");

    protected static DLPlayerUnits[] Units(bool p_enemy) => Object.FindObjectsOfType<DLPlayerUnits>().Where(u => u.isEnemy == p_enemy).ToArray();

    protected static void Battle(string p_side = "Athens") =>
        Do("MainMenu PickBattle RiverCrossing_Map 2", "MainMenu PickSide " + p_side, "wait 1.5");

    // Drags a card to a screen pixel and lets it go there.
    protected static void Drag(string p_card, float p_x, float p_y) =>
        Do($"pointer {p_x} {p_y}", p_card + " DragHandler", p_card + " ReturnToStart");

    // The screen pixel over a point of the ground.
    protected static void Pointer(float p_x, float p_z) => Do($"pointer {800 + p_x * 18} {450 + p_z * 18}");

    // A unit that stands still at (x, z), set up for its side as the spawners do.
    protected static DLPlayerUnits Dummy(bool p_enemy, float p_x, float p_z, int p_kind = 0)
    {
        GameObject unit = Object.Instantiate(Get<DLAI>("AI").enemyPrefabSparta[p_kind], new Vector3(p_x, 0, p_z), Quaternion.identity);
        DLPlayerUnits stats = unit.GetComponent<DLPlayerUnits>();
        unit.tag = p_enemy ? "Enemy" : "Player";
        unit.layer = LayerMask.NameToLayer(p_enemy ? "Enemy" : "Player");
        unit.transform.GetChild(0).gameObject.tag = unit.tag;
        stats.isEnemy = p_enemy;
        stats.enemyLayer = LayerMask.GetMask(p_enemy ? "Player" : "Enemy");
        unit.GetComponent<NavMeshAgent>().enabled = false;
        return stats;
    }
}
