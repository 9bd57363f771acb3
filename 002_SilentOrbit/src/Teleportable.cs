/*
 * Moves the object onto a teleporter's position, ignores requests within 0.2 s of the last one,
 * and sends before and after messages that may have no receiver.
 */
using UnityEngine;
using Bolt;

public class Teleportable : ChainsawBehaviour
{
    private const float TIME_BETWEEN_TELEPORT = 0.2f;

    private float mLastTeleport;

    public void TeleportToTeleporter(Teleporter aTeleporter)
    {
        if(mLastTeleport + TIME_BETWEEN_TELEPORT > Time.time)
        {
            return;
        }

        gameObject.SendMessage("OnBeforeTeleport", SendMessageOptions.DontRequireReceiver);
        transform.position = aTeleporter.transform.position;
        mLastTeleport = Time.time;
        gameObject.SendMessage("OnAfterTeleport", SendMessageOptions.DontRequireReceiver);
    }
}
