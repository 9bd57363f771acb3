/*
 * A clickable arrow that forwards mouse input to the AbstractMenuItem found among its parents: a
 * click moves that item by mDirection, and a hover forwards OnMouseEnter.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class MenuItemArrow : MonoBehaviour
{
    protected AbstractMenuItem mItem;
    public int mDirection = 1;

    void Start()
    {
        mItem = this.GetComponentInParents<AbstractMenuItem>();
    }

    void OnMouseUpAsButton()
    {
        if(mItem != null)
        {
            mItem.HorizontalMove(mDirection);
        }	
    }

    void OnMouseEnter()
    {
        if(mItem != null)
        {
            mItem.OnMouseEnter();
        }	
    }
}
