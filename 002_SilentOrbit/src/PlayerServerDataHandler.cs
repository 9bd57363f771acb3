/*
 * Keeps a static list of every attached server-side player data entity: each adds itself on attach
 * and removes itself on detach. Setters write networked state only on the server, so calls on
 * clients do nothing.
 */
using Bolt;
using Smooth.Slinq;
using System.Collections.Generic;

public class PlayerServerDataHandler : EntityBehaviour<IPlayerServerHandledData>
{
    public static List<PlayerServerDataHandler> ALL_PLAYER_SERVER = new List<PlayerServerDataHandler>();

    public override void Attached()
    {
        ALL_PLAYER_SERVER.Add(this);
    }

    public override void Detached()
    {
        ALL_PLAYER_SERVER.Remove(this);
    }

    public void SetScore(int aNewScore)
    {
        if (BoltNetwork.isServer)
        {
            state.score = aNewScore;
        }
    }

    public void SetIsJailed(bool aJailed)
    {
        if (BoltNetwork.isServer)
        {
            state.isJailed = aJailed;
        }
    }

    public static PlayerServerDataHandler GetPlayerById(int aCharacterId)
    {
        // Returns null when no attached handler has that character id.
        return ALL_PLAYER_SERVER.Slinq().FirstOrDefault((handler, idToFind) => handler.state.characterId == idToFind, aCharacterId);
    }
}
