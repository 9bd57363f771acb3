/*
 * Team goal zone: a character of the matching team that carries a capturable while inside the
 * trigger captures it. The team id is saved into and restored from a level data dictionary under
 * the key CapturePointId.
 */
using UnityEngine;
using System.Collections.Generic;

public class CapturePoint : ChainsawBehaviour, IContainsAdditionalData
{
    private const string CAPTURE_ID = "CapturePointId";

    public int mTeamId;

    protected virtual void OnTriggerStay(Collider aCollider)
    {
        Character character = aCollider.GetComponent<Character>();

        if (character != null && character.TeamId == mTeamId && character.HasCapturable)
        {
            character.Capture();
        }
    }

    public void AddAdditionalData(Dictionary<string, object> aData)
    {
        // Dictionary.Add throws if the key is already present. The read below casts, so the stored
        // value must be a boxed int.
        aData.Add(CAPTURE_ID, mTeamId);
    }

    public void FillWithAdditionalData(Dictionary<string, object> aData)
    {
        mTeamId = (int)aData[CAPTURE_ID];
    }
}
