/*
 * Shows a delayed hover tooltip for UI colliders that carry a TooltipText. Each LateUpdate
 * raycasts from the MUI camera under the mouse, and the hit's TooltipText becomes the current
 * target. Once the mouse has stayed within 5 pixels for longer than showDelay seconds of unscaled
 * time, ShowTooltip fills in the text, sizes the background and places it beside the hit point,
 * clamped between two anchor objects. The tooltip hides on leaving the target, on disabling
 * tooltips, or when no mouse is available.
 */
using System;
using UnityEngine;

[Serializable]
public class TooltipManager : MonoBehaviour
{
    public GameObject tooltipObject;
    public GameObject tooltipBkg;
    public TextMesh tooltipText;
    public float showDelay;
    public GameObject upperLeftAnchor;
    public GameObject lowerRightAnchor;
    private Vector2 lastMousePos;
    private TooltipText currentTarget;
    private float startDelayTime;
    private Vector3 hitTargetPoint;
    public virtual void Start()
    {
        this.tooltipObject.SetActive(false);
    }
    public virtual void LateUpdate()
    {
        // With no mouse, or with tooltips switched off in MUI_data, any visible tooltip is hidden
        // and nothing else runs.
        if (!Platform.mouseAvailable || !MUI_data.Get(eCheck.tooltips))
        {
            if (this.tooltipObject.activeSelf)
            {
                this.tooltipObject.SetActive(false);
                return;
            }
        }
        else
        {
            TooltipText tooltipUnderMouse = this.GetTooltipUnderMouse();
            if (!tooltipUnderMouse)
            {
                if (this.tooltipObject.activeSelf)
                {
                    this.tooltipObject.SetActive(false);
                }
                this.currentTarget = null;
            }
            else
            {
                // Moving onto a different target hides the old tooltip and starts over.
                if (tooltipUnderMouse != this.currentTarget)
                {
                    if (this.tooltipObject.activeSelf)
                    {
                        this.tooltipObject.SetActive(false);
                    }
                    this.currentTarget = null;
                }
                // The delay restarts when there is no target or the mouse has moved more than 5
                // pixels from where the delay began, so small jitter keeps the timer running. A
                // tooltip already shown stays in place when the mouse moves within the same
                // target.
                if (!this.currentTarget || !((this.lastMousePos - (Vector2)Input.mousePosition).magnitude <= 5f))
                {
                    this.currentTarget = tooltipUnderMouse;
                    this.startDelayTime = Time.unscaledTime;
                    this.lastMousePos = Input.mousePosition;
                }
                if (!this.tooltipObject.activeSelf && !(Time.unscaledTime - this.startDelayTime <= this.showDelay))
                {
                    // Uses the hit point from this frame's raycast, not the point where the delay
                    // began.
                    this.ShowTooltip(this.currentTarget, this.hitTargetPoint);
                }
            }
        }
    }
    public virtual TooltipText GetTooltipUnderMouse()
    {
        Vector3 mousePosition = Input.mousePosition;
        if (!MUI_Input.GetCamera())
        {
            return null;
        }
        Ray ray = MUI_Input.GetCamera().ScreenPointToRay(mousePosition);
        RaycastHit raycastHit = default(RaycastHit);
        int mask = MUI_Input.GetMUIlayerMask();
        int additionalMUIlayerMask = MUI_Input.GetAdditionalMUIlayerMask();
        // The ray is limited to 100 units and to the MUI plus additional MUI layers. A collider
        // without TooltipText yields null, which LateUpdate treats as no target.
        if (Physics.Raycast(ray, out raycastHit, 100f, mask | additionalMUIlayerMask))
        {
            TooltipText tooltipText = (TooltipText)raycastHit.collider.gameObject.GetComponent(typeof(TooltipText));
            this.hitTargetPoint = raycastHit.point;
            return tooltipText;
        }
        return null;
    }
    public virtual void ShowTooltip(TooltipText target, Vector3 pos)
    {
        this.tooltipObject.SetActive(true);
        // Scale is reset to 1 first so the text bounds below are measured unscaled, before
        // MUI_data.scale is applied.
        this.tooltipObject.transform.localScale = new Vector3(1f, 1f, 1f);
        string text = Trl.Get(target.text);
        if (target.kbdShortcut != KbdShortcut.None)
        {
            text = text + "\n" + Trl.GetFormat("tShortcutLabelFormat", KeyboardShortcuts.GetKeyName(target.kbdShortcut));
        }
        this.tooltipText.text = text;
        Vector3 size = this.tooltipText.renderer.bounds.size;
        // The background is padded by 0.5 in width and 0.2 in height, and the same padded size
        // drives the placement below.
        this.tooltipBkg.transform.localScale = new Vector3(size.x + 0.5f, size.y + 0.2f, 1f);
        this.tooltipBkg.SendMessage("Calculate");
        this.tooltipObject.transform.localScale = this.tooltipObject.transform.localScale * MUI_data.scale;
        pos.z -= 2f;
        // Moves the center so the tooltip's upper-left corner sits at the hit point, 2 units
        // nearer in z. Example: with scale 1 and text 3 wide, the padded width is 3.5 and the
        // center x is hit x + 1.75. With the right anchor at 4 and hit x at 1, the right edge at
        // 4.5 exceeds it, so the center is clamped to 2.25.
        pos.x += (size.x + 0.5f) * MUI_data.scale / 2f;
        pos.y -= (size.y + 0.2f) * MUI_data.scale / 2f;
        // The left clamp runs before the right one and the top before the bottom. If the tooltip
        // is larger than the anchor area, the right and bottom edges therefore decide its
        // position.
        if (!(pos.x - (size.x + 0.5f) * MUI_data.scale / 2f >= this.upperLeftAnchor.transform.position.x))
        {
            pos.x = this.upperLeftAnchor.transform.position.x + (size.x + 0.5f) * MUI_data.scale / 2f;
        }
        if (!(pos.x + (size.x + 0.5f) * MUI_data.scale / 2f <= this.lowerRightAnchor.transform.position.x))
        {
            pos.x = this.lowerRightAnchor.transform.position.x - (size.x + 0.5f) * MUI_data.scale / 2f;
        }
        if (!(pos.y + (size.y + 0.2f) * MUI_data.scale / 2f <= this.upperLeftAnchor.transform.position.y))
        {
            pos.y = this.upperLeftAnchor.transform.position.y - (size.y + 0.2f) * MUI_data.scale / 2f;
        }
        if (!(pos.y - (size.y + 0.2f) * MUI_data.scale / 2f >= this.lowerRightAnchor.transform.position.y))
        {
            pos.y = this.lowerRightAnchor.transform.position.y + (size.y + 0.2f) * MUI_data.scale / 2f;
        }
        this.tooltipObject.transform.position = pos;
    }
    public new void Main()
    {
    }
}
