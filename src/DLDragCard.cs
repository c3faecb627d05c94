/*
 * Drives a hand card that the player drags onto the battlefield. While dragged it follows the
 * pointer: a unit card lights one of two lane panels by rect overlap, and a spell card moves a
 * target marker by raycast. On release, a unit card spawns its units toward the lit lane and a
 * spell card casts its prefab at the marker. Either way it charges the manager's currency or spell
 * meter and starts a cooldown that blocks dragging. Update greys the card whenever its pool cannot
 * pay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class DLDragCard : MonoBehaviour
{
    public bool isSpellCard;
    public GameObject unitToSpawn;
    public GameObject targetMarker;
    public GameObject spellPrefab;

    public Canvas canvas;

    public GameObject panelBottomPath;
    public GameObject panelTopPath;

    RectTransform rectB;
    RectTransform rectT;

    Vector3 startPos;
    DLManager manager;

    public Transform topLane;
    public Transform bottomLane;
    public Transform spawnPoint;

    public int unitsCount = 1;
    public int cost = 25;

    public Image imageCoolDown;

    float panelCardsHeight = 70f;
    float canvasHeight = 900f;
    float currentCooldownTime;


    public float cooldownTime = 3;

    public Sprite[] sprites;
    public int spritePerFrame = 6;
    public bool loop = true;
    public bool destroyOnEnd = false;

    int index = 0;
    Image image;
    int frame = 0;

    bool isDragging;

    public LayerMask playerLayer;

    public TextMeshProUGUI textCost;

    Vector3 firstTargetPosition;

    private void Awake()
    {
        // GameObject.Find only returns active objects, so the panels must be found while they are
        // still active.
        panelBottomPath = GameObject.Find("PanelBottomLane");
        panelTopPath = GameObject.Find("PanelTopLane");
        image = GetComponent<Image>();
    }


    // Start is called before the first frame update
    void Start()
    {
        manager = FindObjectOfType<DLManager>();
        topLane = GameObject.Find("TopPath").transform;
        bottomLane = GameObject.Find("BottomPath").transform;
        spawnPoint = GameObject.Find("SpawnPoint").transform;

        startPos = transform.position;

        if (canvas == null)
        {
            canvas = FindObjectOfType<Canvas>();
        }
       
       panelBottomPath = GameObject.Find("PanelBottomLane");
       panelTopPath = GameObject.Find("PanelTopLane");
        
        // Delayed 0.2 s so every card can find the lane panels before they are hidden. Once a
        // panel is inactive, GameObject.Find returns null for any card that starts later.
        Invoke("DelayedSetup", 0.2f);
        

        if (isSpellCard)
        {
            // A spell's cost is its costForAI truncated to int, and it is paid from
            // manager.currentSpell rather than currency.
            cost = (int)spellPrefab.GetComponent<DLMeteor>().costForAI;

            //Add Damage
            DLTooltipTrigger t = GetComponent<DLTooltipTrigger>();
            if (t)
            {
                t.content += "<br><br>Damage: " + ((int)spellPrefab.GetComponent<DLMeteor>().damage);
            }
        }
        else
        {
            DLPlayerUnits dp = unitToSpawn.GetComponent<DLPlayerUnits>();
            cost = dp.unitCost;
            unitsCount = dp.UnitCount;

            //Add Stats
            DLTooltipTrigger t = GetComponent<DLTooltipTrigger>();
            if (t)
            {
                t.content += "<br><br>Health: " + dp.health + "<br>Attack: " + dp.attack + "<br>Defense: " + dp.defence + "<br><br>Cost:" + cost;
            }
        }

        textCost.text = "" + cost;
    }


    private void Update()
    {
        //currencyCheck
        if (!isSpellCard)
        {
            if (manager.currency >= cost)
            {
                image.color = Color.white;
            }
            else
            { 
                image.color = Color.gray;
            }
        }
        else
        {
            if (manager.currentSpell >= cost)
            {
                image.color = Color.white;
            }
            else
            {
                image.color = Color.gray;
            }
            
        }
    }

    void DelayedSetup()
    {
        rectB = panelBottomPath.GetComponent<RectTransform>();
        rectT = panelTopPath.GetComponent<RectTransform>();

        panelBottomPath.SetActive(false);
        panelTopPath.SetActive(false);
    }

    public void DragHandler(BaseEventData data)
    {
        if (DLManager.isGameOver)
        {
            return;
        }

        // A running cooldown blocks dragging entirely, so the card stays at startPos.
        if (currentCooldownTime > 0)
        { 
            return;
        }

        DLTooltipSystem.Hide();

        PointerEventData pointerData = (PointerEventData)data;


        Vector2 position;

        // Maps the pointer's screen point into canvas-local coordinates and then to world space,
        // so the card sits under the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, pointerData.position, canvas.worldCamera, out position);

        transform.position = canvas.transform.TransformPoint(position);


        if (isSpellCard)
        {
            image.enabled = false;
            targetMarker.SetActive(true);
            CheckSpellPlace();
        }
        else
        {
            CheckPanels();
        }

        isDragging = true;
    }

    void CheckSpellPlace()
    {
        RaycastHit hit;

        // Casts a 100-unit ray from the main camera through the mouse. On a miss, the marker keeps
        // its last position.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f))
        {
            Debug.Log(hit.transform.name);
            targetMarker.transform.position = hit.point;
        }

    }


    void CheckPanels()
    {
        // While the card is still over the hand strip, no lane is lit, so releasing here spawns
        // nothing.
        if (transform.localPosition.y < panelCardsHeight)
        {
            panelBottomPath.SetActive(false);
            panelTopPath.SetActive(false);
            return;
        }
        
        RectTransform rect = GetComponent<RectTransform>();

        // Both checks run, so a card overlapping both panels lights the bottom one, which is
        // tested last. A card overlapping neither leaves the last lit panel on.
        if (RectOverlaps(rect, rectT))
        {
            panelBottomPath.SetActive(false);
            panelTopPath.SetActive(true);
        }
        
        if (RectOverlaps(rect, rectB))
        {
            panelTopPath.SetActive(false);
            panelBottomPath.SetActive(true);
        }

    }

    /// <summary>
    /// Builds each rect from anchoredPosition minus half its size, treating anchoredPosition as the
    /// rect's centre, then tests the two for overlap.
    /// </summary>
    bool RectOverlaps(RectTransform rectTrans1, RectTransform rectTrans2)
    {
        Rect rect1 = new Rect(rectTrans1.anchoredPosition.x - rectTrans1.rect.width / 2,
        rectTrans1.anchoredPosition.y - rectTrans1.rect.height / 2, rectTrans1.rect.width, rectTrans1.rect.height);

        Rect rect2 = new Rect(rectTrans2.anchoredPosition.x - rectTrans2.rect.width / 2,
        rectTrans2.anchoredPosition.y - rectTrans2.rect.height / 2, rectTrans2.rect.width, rectTrans2.rect.height);

        return rect1.Overlaps(rect2);
    }

    //Release card
    public void ReturnToStart()
    {
        image.enabled = true;
        isDragging = false;

        // The lit panel decides the lane. Spell cards never call CheckPanels, so for them this
        // block spawns nothing.
        if (panelTopPath.activeInHierarchy)
        {
            firstTargetPosition = topLane.position;
            SpawnUnit();
        }
        else if (panelBottomPath.activeInHierarchy)
        {
            firstTargetPosition = bottomLane.position;
            SpawnUnit();
        }

        panelBottomPath.SetActive(false);
        panelTopPath.SetActive(false);

        if (isSpellCard)
        {
            // A spell dropped over the hand is cancelled without charge.
            if (transform.localPosition.y > panelCardsHeight)
            {
                if (manager.currentSpell >= cost)
                {
                    manager.currentSpell -= cost;
                    
                    currentCooldownTime = cooldownTime;
                    imageCoolDown.fillAmount = 1f;
                    InvokeRepeating("Cooldown", 0.1f, 0.1f);

                    GameObject spellObject = Instantiate(spellPrefab, targetMarker.transform.position, Quaternion.identity);
                    DLMeteor meteor = spellObject.GetComponent<DLMeteor>();
                    meteor.isPlayerOwned = true;
                }
            }

            targetMarker.SetActive(false);
        }

        transform.position = startPos;
    }

    void Cooldown()
    {
        // Ticks every 0.1 s. With cooldownTime 3, the fill drops by about 1/30 per tick and the
        // card unlocks after about 30 ticks.
        currentCooldownTime -= 0.1f;
        imageCoolDown.fillAmount = currentCooldownTime / cooldownTime;

        if (currentCooldownTime <= 0)
        {
            // CancelInvoke with no name stops every Invoke on this component, which ends the
            // repeating Cooldown.
            CancelInvoke();
        }
    }

    void SpawnUnit()
    {
        // The full cost is charged even when the population cap lets fewer than unitsCount units
        // spawn, but nothing when the cap is already reached.
        if (manager.currency >= cost && manager.playerPopulation < manager.maxPopulation)
        {
            manager.currency -= cost;

            //cooldown
            currentCooldownTime = cooldownTime;
            imageCoolDown.fillAmount = 1f;
            InvokeRepeating("Cooldown", 0.1f, 0.1f);

            // Each spawn reserves a population slot at once and is staggered 0.1 s apart. With
            // unitsCount 3 and one free slot, one unit spawns at 0 s and the other two are
            // skipped.
            for (int i = 0; i < unitsCount; i++)
            {
                if (manager.playerPopulation < manager.maxPopulation)
                {
                    manager.playerPopulation += 1;
                    Invoke("CreateUnit", 0.1f * i);
                }
            }
        }
    }

    void CreateUnit()
    {
        GameObject unit = Instantiate(unitToSpawn, spawnPoint.position, Quaternion.identity);
        // The Player tag is what DLBuilding's CompareTag check counts. The loop below retags
        // direct children only; deeper descendants keep the prefab's tags.
        unit.tag = "Player";
        unit.layer = LayerMask.NameToLayer("Player");
        unit.GetComponent<DLPlayerUnits>().enemyLayer = LayerMask.GetMask("Enemy");
        unit.GetComponent<DLPlayerUnits>().isEnemy = false;

        foreach (Transform child in unit.transform)
        {
            child.gameObject.tag = "Player";
        }

        DLPlayerUnits newUnit = unit.GetComponent<DLPlayerUnits>();

        // Offsets the target by up to 0.5 on x and z, so units of one batch do not all head to one
        // point.
        Vector3 randomTarget = firstTargetPosition;
        randomTarget.x += Random.Range(-0.5f, 0.5f);
        randomTarget.z += Random.Range(-0.5f, 0.5f);

        newUnit.pathTarget = randomTarget;
        newUnit.SetDestination(randomTarget);
    }
}
