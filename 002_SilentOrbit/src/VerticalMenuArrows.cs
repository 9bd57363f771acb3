/*
 * Turns a click on this object's collider into a step of the nearest parent item menu, moving by
 * direction (+1 by default, so -1 steps the other way). It also plays the arrow animation while
 * the object is active in the hierarchy.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class VerticalMenuArrows : MonoBehaviour
{
    protected const string ARROW_MOVE = "SteelArrowMove";

    protected AbstractMenuWithItems mMenu = null;
    protected Animation mAnimation = null;
    public int direction = +1;

    private void Start()
    {
        mMenu = this.GetComponentInParents<AbstractMenuWithItems>();
        mAnimation = GetComponent<Animation>();
    }

    private void OnMouseUpAsButton()
    {
        if (mMenu != null)
        {
            mMenu.CallChange(direction);
            PlayAnimation();
        }
    }

    public void PlayAnimation()
    {
        if (mAnimation != null && gameObject.activeInHierarchy)
        {
            mAnimation.Play(ARROW_MOVE);
        }
    }
}
