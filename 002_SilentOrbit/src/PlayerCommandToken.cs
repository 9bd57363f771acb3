/*
 * Bolt protocol token carrying a list of kill records, each holding killer and dead entities, a
 * skeleton flag and a timestamp. Write sends a count, then each record's two network ids, its bool
 * and its float; Read follows the same order and resolves the ids back to entities.
 */
using Bolt;
using System;
using System.Collections.Generic;
using UdpKit;
using System.Linq;

public class PlayerCommandToken : IProtocolToken
{
    public List<KillInformation> kills;

    public PlayerCommandToken()
    {
        kills = new List<KillInformation>(); ;
    }

    public PlayerCommandToken(List<KillInformation> aKills)
    {
        this.kills = aKills;
    }

    public void Read (UdpPacket packet)
    {
        int count = packet.ReadInt();

        this.kills = new List<KillInformation>();

        // Reading stops early if the packet runs out, so a truncated packet yields fewer kills
        // than the count.
        for (int i = 0; i < count && packet.CanRead(); ++i)
        {
            KillInformation kill = new KillInformation();
            kill.killer        = BoltNetwork.FindEntity(packet.ReadNetworkId());
            kill.dead          = BoltNetwork.FindEntity(packet.ReadNetworkId());
            kill.spawnSkeleton = packet.ReadBool();
            kill.timeStamp     = packet.ReadFloat();
            this.kills.Add(kill);
        }

    }

    public void Write(UdpPacket packet)
    {
        // The field order here must match Read exactly.
        packet.WriteInt(kills.Count);

        for (int i = 0; i < kills.Count; ++i)
        {
            packet.WriteNetworkId(kills[i].killer.networkId);
            packet.WriteNetworkId(kills[i].dead.networkId);
            packet.WriteBool(kills[i].spawnSkeleton);
            packet.WriteFloat(kills[i].timeStamp);
        }
        
    }
}

public class KillInformation
{
    public BoltEntity killer;
    public BoltEntity dead;

    public bool       spawnSkeleton;
    public float      timeStamp;
}
