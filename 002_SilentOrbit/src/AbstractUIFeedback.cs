/// <summary>
/// Plays a one-shot movie-clip feedback that is pooled through UIFeedbackSpawner. A ShowFeedback
/// call made before Start is remembered in mRequiresPlaying and replayed at the end of Start. Show
/// parks the object at a fixed far position for one frame, then a coroutine moves it to
/// mGoodPosition, which OnSpawned captured. Reaching the "end" label stops and hides a shown clip
/// and hands the transform back to the spawner; OnDespawned rewinds the clip to frame 1, hides it
/// and deactivates the object.
/// </summary>
public class AbstractUIFeedback : MovieClipWrapperBehaviour
{
    private const string END = "end";
    protected bool mRequiresPlaying;
    protected bool mStarted;
    protected bool mShown;
    protected UnityEngine.Vector3 mGoodPosition;

    protected override void Start()
    {
        base.Start();
        // The end callback is registered before the deferred replay below, so a replayed feedback
        // already has it in place.
        mLabelCallbacks.Add(END, OnEndReached);
        mStarted = true;
        if(mRequiresPlaying)
        {
            ShowFeedback();
            mRequiresPlaying = false;
        }
    }

    protected virtual void OnEndReached()
    {
        // Only a shown feedback is stopped and despawned; mShown is cleared after despawning.
        if(mShown == false)
        {
            return;
        }
        if(mVisual != null)
        {
            mVisual.stop();
            Hide();
        }
        mShown = false;
        UIFeedbackSpawner.Instance.DespawnFeedback(this.transform);
    }
    
    public virtual void ShowFeedback()
    {
        if(mStarted == false)
        {
            mRequiresPlaying = true;
            return;
        }
        mShown = true;
        Show();
        mVisual.gotoAndPlay(1);
    }

    public override void Show()
    {
        base.Show();
        
        this.transform.position = new UnityEngine.Vector3(8888,8888,8888);
        StartCoroutine(BriefDelayShow()); //Play with a delay so that it does not play at last position
    }

    protected virtual System.Collections.IEnumerator BriefDelayShow()
    {
        yield return null;
        this.transform.position = mGoodPosition;
    }
    
    protected void OnSpawned()
    {
        mGoodPosition = this.transform.position;
    }

    protected void OnDespawned()
    {
        this.transform.position = new UnityEngine.Vector3(10000,10000,10000);
        mVisual.gotoAndStop(1);
        mVisual.visible = false;
        mRenderer.enabled = false;
        this.gameObject.SetActive(false);
    }
}
