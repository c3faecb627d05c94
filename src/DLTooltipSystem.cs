using UnityEngine;
using TMPro;

/// <summary>
/// Holds the scene's tooltip panel and its text.
/// </summary>
public class DLTooltipSystem : MonoBehaviour
{
    static DLTooltipSystem current;

    public GameObject tooltip;
    public TextMeshProUGUI textContent;

    void Awake()
    {
        current = this;
    }

    public static void Show(string p_content)
    {
        current.textContent.text = p_content;
        current.tooltip.SetActive(true);
    }

    public static void Hide()
    {
        current.tooltip.SetActive(false);
    }
}
