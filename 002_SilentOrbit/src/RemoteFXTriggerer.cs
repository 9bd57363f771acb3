/*
 * Sends sound and visual effect notifications from one scene entity to every peer, and plays
 * received visual effects through FXSpawner, looked up by the enum value's name. Awake stores the
 * latest instance for static access.
 */
using Bolt;
using UnityEngine;

public class RemoteFXTriggerer : EntityEventListener<IEmptyState>
{
    static RemoteFXTriggerer mInstance;
	
    public static RemoteFXTriggerer Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }

    public override void OnEvent(TriggerSoundFXNotification evnt)
    {
    }

    public override void OnEvent(TriggerVisualFXNotification evnt)
    {
        // -1 stands for EVisualFX.None, so no effect is requested.
        if (evnt.visualFx != -1)
        {
            EVisualFX fxId = (EVisualFX)evnt.visualFx;
            FXSpawner.Instance.RequestFX(fxId.ToString(), evnt.position);
        }
    }

    public void TriggerSoundFX(ESound aSoundFX, Vector3 aPosition)
    {
        // Defaults to full volume, 1.
        TriggerSoundFX(aSoundFX, aPosition, 1f);
    }

    public void TriggerSoundFX(ESound aSoundFX, Vector3 aPosition, float aVolume)
    {
        TriggerSoundFXNotification evnt = TriggerSoundFXNotification.Create(entity, EntityTargets.Everyone);
        evnt.position = aPosition;
        evnt.volume = aVolume;
        evnt.Send();
    }

    public void TriggerVisualFX(EVisualFX aVisualFX, Vector3 aPosition)
    {
        TriggerVisualFXNotification evnt = TriggerVisualFXNotification.Create(entity, EntityTargets.Everyone);
        evnt.position = aPosition;
        // None is sent as -1, which receivers skip; other values travel as their enum integer and
        // are cast back on receipt.
        evnt.visualFx = aVisualFX == EVisualFX.None ? -1 : (int)aVisualFX;
        evnt.Send();
    }
}
