using UnityEngine;

/// <summary>
/// Base for effects that add a temporary offset to a transform and undo it when removed.
/// </summary>
public class AbstractAppliedEffect : MonoBehaviour
{
    protected Transform mTrans;
    protected bool mFinished;

    protected Vector3 mOriginalPosition;

    #region Unity lifecycle

    /// <summary>
    /// Caches the transform and its local position when the component is added, for Reset.
    /// </summary>
    protected virtual void Awake()
    {
        mTrans = transform;
        mOriginalPosition = mTrans.localPosition;
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }

    protected virtual void OnDestroy()
    {
        mTrans = null;
    }
    #endregion

    /// <summary>
    /// Works on local position and adds to it, so several effects can stack on one object.
    /// </summary>
    protected void OffsetPosition(float aX, float aY, float aZ)
    {
        Vector3 position = mTrans.localPosition;
        position.x += aX;
        position.y += aY;
        position.z += aZ;
        mTrans.localPosition = position;
    }

    protected void OffsetLocalScale(float aX, float aY, float aZ)
    {
        Vector3 scale = mTrans.localScale;
        scale.x += aX;
        scale.y += aY;
        scale.z += aZ;
        mTrans.localScale = scale;
    }

    /// <summary>
    /// Restores the local position saved in Awake, undoing every offset since then.
    /// </summary>
    public virtual void Reset()
    {
        mTrans.localPosition = mOriginalPosition;
    }
}
