using UnityEngine;

/// <summary>
/// One per battle scene: both sides' currency, spell points and population, the battle time and
/// whether the battle is over.
/// </summary>
public class DLManager : MonoBehaviour
{
    public int currency = 50;
    public int currentSpell;
    public int income = 5;

    public int playerPopulation;
    public int enemyPopulation;
    public int maxPopulation = 10;

    // Static, so DLAI and DLLeaderboard reach them. They outlive a scene, so Start sets them afresh.
    public static int enemyCurrency;
    public static float enemySpell;
    public static bool isGameOver;
    public static float gameTime;

    void Start()
    {
        isGameOver = false;
        gameTime = 0;
        enemySpell = 0;
        enemyCurrency = currency;

        InvokeRepeating("EarnIncome", 1, 1);
    }

    void Update()
    {
        if (!isGameOver)
        {
            gameTime += Time.deltaTime;
        }
    }

    // Both sides earn the same income every second while the battle goes on.
    void EarnIncome()
    {
        if (isGameOver)
        {
            return;
        }

        currency += income;
        enemyCurrency += income;
    }
}
