/*
 * Base for GUI controls whose placement is stored relative to a parent rectangle and worked out at
 * render time. Subclasses implement Render and use GetBounds for placement relative to the parent.
 * TryMouseoverEvent converts to screen space through the window the control was last drawn in. It
 * then runs the registered mouseover callback, unless another control's expanded dropdown popup
 * covers the pointer.
 */
using UnityEngine;

public abstract class AbstractZenmevelControl
{
    /// <summary>
    /// Offset and size relative to the parent rectangle passed to Render, not screen coordinates;
    /// SetBounds, SetWidth and SetHeight write into it directly.
    /// </summary>
    public Rect childBounds = new Rect(0, 0, 0, 0);
    public AbstractZenmevelWindow LastDrawnInWindow = null;
    public int RestrictExpandedDropdownToBeAboveThisY = -1;
    public bool IsVisible = true;
    public bool IsEnabled = true;
    private ZenmevelControlMouseoverDelegate mouseoverDelegate;

    protected AbstractZenmevelControl()
    {
    }

    public void SetBounds(Rect NewBounds)
    {
        childBounds = NewBounds;
    }

    public void SetWidth(float NewWidth)
    {
        childBounds.width = NewWidth;
    }

    public void SetHeight(float NewHeight)
    {
        childBounds.height = NewHeight;
    }

    /// <summary>
    /// The offset is added to the parent's corner and the size is kept as is: a parent at (100, 50)
    /// with childBounds (10, 20, 80, 26) gives (110, 70, 80, 26).
    /// </summary>
    protected Rect GetBounds(Rect ParentZenmevelRectangle)
    {
        return new Rect(
            ParentZenmevelRectangle.xMin + childBounds.xMin,
            ParentZenmevelRectangle.yMin + childBounds.yMin,
            childBounds.width,
            childBounds.height
        );
    }

    /// <summary>
    /// This method will get bounds relative to the screen. This will look bugged if you call it in a delegate method
    /// that is called during the scrolling of an element with scrollbars.
    /// </summary>
    protected Rect GetAbsoluteBounds(Rect ParentZenmevelRectangle)
    {
        // With no recorded window there is no window offset to add, so the parent-relative bounds
        // are returned unchanged.
        if (this.LastDrawnInWindow == null)
            return this.GetBounds(ParentZenmevelRectangle);

        return new Rect(
            LastDrawnInWindow.windowBoxBounds.xMin + ParentZenmevelRectangle.xMin + childBounds.xMin,
            LastDrawnInWindow.windowBoxBounds.yMin + ParentZenmevelRectangle.yMin + childBounds.yMin,
            childBounds.width,
            childBounds.height
        );
    }

    public void SetMouseoverDelegate(ZenmevelControlMouseoverDelegate NewMouseoverDelegate)
    {
        mouseoverDelegate = NewMouseoverDelegate;
    }

    protected void TryMouseoverEvent(Rect ParentBounds, Vector3 MousePositionFromTopLeft)
    {
        if (mouseoverDelegate == null)
            return;

        if (!GetAbsoluteBounds(ParentBounds).Contains(MousePositionFromTopLeft))
            return;
        
        // The cast to object makes this a reference-identity check, so a dropdown's own popup
        // never blocks that dropdown's mouseover.
        if (ZenmevelGUIManager.Instance.ExpandedDropdown != null && (object)ZenmevelGUIManager.Instance.ExpandedDropdown != (object)this)
        {
            //the pointer is over another control's expanded popup, so this control is covered
            if (ZenmevelGUIManager.Instance.ExpandedDropdown.GetLastPopupContentBounds().Contains(MousePositionFromTopLeft))
                return;
        }

        mouseoverDelegate();
    }

    public abstract void Render(
        Rect ParentZenmevelRectangle
        , Vector2 EffectiveScrollPosition
        , Vector3 MousePositionFromTopLeft
        );
    public virtual void RenderPopupContent()
    {
    }

    public virtual Rect GetLastPopupContentBounds()
    {
        return new Rect();
    }
}
