/*
 * Bolt entity holding IMapData state, reachable through a static Instance set in Awake.
 */
using Bolt;
using UnityEngine;

public class MapData : EntityBehaviour<IMapData>
{
    private static MapData mInstance;
    public static MapData Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }
}
