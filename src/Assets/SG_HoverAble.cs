/*
 * Shows a device panel's tooltip only after the pointer has rested on this element for
 * hoverTimeout seconds, hides it when the pointer leaves or the object is disabled, and opens that
 * panel's right-click menu on a right click; with no panel assigned, it uses the SC_DevicePanel on
 * the parent.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class SG_HoverAble : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
        
    public bool HoveredOver { get;  private set; }

    public SC_DevicePanel panel;

    float appearTime = 0f;
    public float hoverTimeout = 0.2f; 

    void Start()
    {
        if (panel == null)
        {
            panel = transform.parent.GetComponent<SC_DevicePanel>();
        }        
    }

    void Update()
    {
        // appearTime stops growing once past hoverTimeout, so the tooltip is shown once per hover;
        // e.g. with 0.2 s and 0.016 s frames it shows on the 13th frame (0.208 ≥ 0.2).
        if (HoveredOver && appearTime <= hoverTimeout)
        {            
            appearTime += Time.deltaTime;
            if (appearTime >= hoverTimeout)
            {
                if (panel)
                    panel.SetTooltip(true);                
            }
        }
    }

    public void EndHover()
    {
        HoveredOver = false;
        // Resetting lets the next pointer enter start the delay from zero again.
        appearTime = 0f;
        if (panel)
        {            
            panel.SetTooltip(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HoveredOver = true;                    
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        EndHover();
    }

    private void OnDisable()
    {
        // Ending the hover here hides the tooltip along with the disabled element.
        EndHover();
    }    
    
    public void OnPointerClick(PointerEventData ped)
    {
        if (ped.button == PointerEventData.InputButton.Right)
        {
            if (panel != null)
            {
                panel.SetRightClickMenu(true);
            }
        }
    }
}
