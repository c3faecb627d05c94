using UnityEngine;

/// <summary>
/// A tower or a main base of one side. Torches damage it; a main base brought to nothing ends the
/// battle and shows its end panel.
/// </summary>
public class DLTowers : MonoBehaviour
{
    public float health = 100;
    public bool isPlayer = true;
    public bool isMainBase;

    // Victory panel on the enemy's main base, defeat panel on the player's.
    public GameObject endPanel;

    public void TakeDamage(float p_damage)
    {
        health -= p_damage;

        if (health <= 0)
        {
            if (isMainBase)
            {
                DLManager.isGameOver = true;
                endPanel.SetActive(true);
            }

            Destroy(gameObject);
        }
    }
}
