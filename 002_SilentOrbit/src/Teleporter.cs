using UnityEngine;
using Bolt;

public class Teleporter : ChainsawBehaviour
{
    /// <summary>
    /// Destination pad; links go one way unless both pads point at each other.
    /// </summary>
    public Teleporter linkedTeleporter;

    private void Start()
    {

    }

    private void OnTriggerEnter(Collider aOther)
    {
        Teleportable lTeleportable = aOther.GetComponent<Teleportable>();
        if(lTeleportable != null && linkedTeleporter != null)
        {
            // Any collider with a Teleportable on the same object is moved, if this pad has a link,
            // on whichever peer this trigger fires.
            lTeleportable.TeleportToTeleporter(linkedTeleporter);
        }
    }

}
