/*
 * Represents one spawn location identified by mId, with a sprite recoloured per player and an
 * optional second flag sprite for the serial killer mode. That flag slides down, changes colour
 * and slides back. The id is written to, and read back from, an additional-data dictionary under a
 * fixed key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnPoint : Bolt.EntityBehaviour, IContainsAdditionalData {

    private const string SPAWN_ID = "SpawnId";

    public int mId;
    private tk2dSprite mVisual;
    private tk2dSprite mSerialKillerVisual;

    private Vector3 mSerialKillerFlagHidePosition;
    private Vector3 mSerialKillerFlagShowPosition;

    void Awake()
    {
        // Takes the first tk2dSprite among the children; InitSerialKiller clones this sprite, so
        // it must run after Awake.
        mVisual = GetComponentInChildren<tk2dSprite>();
    }
    public void ChangeVisual(int aId)
    {
        mVisual.SetSprite("spawnpoint_" + aId);
    }

    public void InitSerialKiller()
    {
        // The clone starts at the main sprite's pose. The show position is that pose shifted (.75,
        // 0, .5) in local space, and the hide position is the main sprite's position half a unit
        // lower. The clone is then parked back on the main sprite until a show tween moves it.
        mSerialKillerVisual = Instantiate(mVisual.gameObject).GetComponent<tk2dSprite>();
        mSerialKillerVisual.gameObject.transform.parent = this.gameObject.transform;
        mSerialKillerVisual.transform.rotation = mVisual.transform.rotation;
        mSerialKillerVisual.transform.position = mVisual.transform.position;
        mSerialKillerFlagHidePosition = mVisual.transform.position;
        mSerialKillerFlagHidePosition.y = mSerialKillerFlagHidePosition.y - .5f;

        mSerialKillerVisual.transform.localPosition += new Vector3(.75f, 0f, .5f);

        mSerialKillerFlagShowPosition = mSerialKillerVisual.transform.position;
        mSerialKillerVisual.transform.position = mVisual.transform.position;

        
    }

    public void ChangeSerialKillerFlag(int aNewTargetId)
    {
        StartCoroutine("ChangeSerialKillerFlagCoroutine", aNewTargetId);
    }

    public void SetSerialKillerFlagColor(int aId)
    {
        mSerialKillerVisual.SetSprite("serialspawn_" + aId);
    }

    public void HideSerialKillerFlag()
    {
        iTween.MoveTo(mSerialKillerVisual.gameObject, mSerialKillerFlagHidePosition, .3f);     
    }

    public void ShowSerialKillerFlag()
    {
        iTween.MoveTo(mSerialKillerVisual.gameObject, mSerialKillerFlagShowPosition, .3f);
    }

    private IEnumerator ChangeSerialKillerFlagCoroutine(int aNewTargetId)
    {
        HideSerialKillerFlag();
        // The 0.4 second wait outlasts the 0.3 second hide tween, so the colour swaps out of
        // sight; the wait runs on scaled time.
        yield return new WaitForSeconds(.4f);

        SetSerialKillerFlagColor(aNewTargetId);
        ShowSerialKillerFlag();
    }

    public void AddAdditionalData(Dictionary<string, object> aData)
    {
        // Dictionary.Add throws if the key is already present.
        aData.Add(SPAWN_ID, mId);
    }

    public void FillWithAdditionalData(Dictionary<string, object> aData)
    {
        // The stored value must be a boxed int or the cast throws.
        mId = (int)aData[SPAWN_ID];
    }

}
