using UnityEngine;

/// <summary>
/// Sits on a card. The event trigger calls MouseIn and MouseOut as the pointer enters and leaves.
/// </summary>
public class DLTooltipTrigger : MonoBehaviour
{
    public string content;

    public void MouseIn()
    {
        DLTooltipSystem.Show(content);
    }

    public void MouseOut()
    {
        DLTooltipSystem.Hide();
    }
}
