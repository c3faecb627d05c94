/*
 * Shows the model of the faction that owns this base: the side chosen in DLMainMenu on the
 * player's base and the other side on the enemy's. If chosenSide is neither name, both bases show
 * Sparta.
 */
using UnityEngine;

public class DLBase : MonoBehaviour
{
    public bool isPlayerSide = true;
    public GameObject baseSparta;
    public GameObject baseAthens;

    void Start()
    {
        if (isPlayerSide)
        {
            if(DLMainMenu.chosenSide == "Athens")
            {
                baseAthens.SetActive(true);
                baseSparta.SetActive(false);
            }
            else
            {
                baseAthens.SetActive(false);
                baseSparta.SetActive(true);
            }
        }
        else
        {
            if(DLMainMenu.chosenSide == "Sparta")
            {
                baseAthens.SetActive(true);
                baseSparta.SetActive(false);
            }
            else
            {
                baseAthens.SetActive(false);
                baseSparta.SetActive(true);
            }
        }
    }
}
