/*
 * Routes touch input between a base scroll panel and child panels inside its grid cells. Presses
 * go to the base and to all active children. Mostly vertical drags scroll the child that is
 * centered in view; other drags scroll the base.
 */
using UnityEngine;

public class UIDragController : MonoBehaviour
{
    public UIDraggablePanel draggableBasePanel;
    
    public UIDraggablePanel[] draggableChildPanel;

    public UIGrid grid;

    /// <summary>
    /// Holds the last pressed state received, even when forwarding is skipped.
    /// </summary>
    public bool bPressed { get; private set; }

    void OnPress(bool pressed)
    {
        bPressed = pressed;

        if (enabled && NGUITools.GetActive(gameObject) && draggableBasePanel != null && draggableChildPanel != null)
        {
            draggableBasePanel.Press(pressed);

            foreach (UIDraggablePanel item in draggableChildPanel)
            {
                if (item.gameObject.activeSelf)
                {
                    item.Press(pressed);
                }
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggableBasePanel != null && draggableChildPanel != null)
        {
            Vector2 totalDelta = UICamera.currentTouch.totalDelta;
            // Vertical means the total movement on y is more than twice that on x. For example,
            // (10, 30) is vertical and (20, 30) is not.
            if (Mathf.Abs(totalDelta.y) > 2 * Mathf.Abs(totalDelta.x))
            {
                foreach (UIDraggablePanel childPanel in draggableChildPanel)
                {
                    // A child is dragged only if its x offset from the base is under half a cell
                    // width. With cellWidth 100, an offset of 40 qualifies and one of 60 does not.
                    if (Mathf.Abs(Utility.CalcRelationPostion(draggableBasePanel.transform, childPanel.transform).x) * 2 < grid.cellWidth)
                    {
                        childPanel.Drag();
                    }
                }
            }
            else
            {
                draggableBasePanel.Drag();
            } 
        }
    }
}
