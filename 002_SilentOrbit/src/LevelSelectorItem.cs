/*
 * Lets the player pick a map for the chosen game mode and shows the map's picture. For Random it
 * shows a fixed random-map picture with no arrows; otherwise it loads the mode's maps from
 * MapsManager and selects the first. The selector sits lower and smaller when the condition
 * selector is shown above it, and higher at full size when the mode's condition is
 * NoGameCondition. ForceToGameMode places it at once, and SetGameMode tweens it. Each picture is a
 * sprite built at runtime from a texture, and it is destroyed together with its generated
 * collection before the next one is made.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelSelectorItem : LevelSelectItemSelector
{
    #region Constants

    private const string TWEEN_SHOW_NAME = "TWEEN_SHOW";
    private const string TWEEN_HIDE_NAME = "TWEEN_HIDE";

    #endregion

    #region Members

    /// <summary>
    /// Placement used when the condition selector is hidden: higher and at full scale.
    /// </summary>
    protected Vector3 NO_CONDITION_POSITION = new Vector3(1.72f, -1.21f, 0f);    
    protected Vector3 NO_CONDITION_SCALE = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Placement used when a condition selector is shown above: 1.11 units lower and at 0.9 scale.
    /// </summary>
    protected Vector3 WITH_CONDITION_POSITION = new Vector3(1.72f, -2.32f, 0f);
    protected Vector3 WITH_CONDITION_SCALE = new Vector3(0.9f, 0.9f, 1f);

    private Texture2D mRandomTexture;

    private List<MapMetaData> mLevelData;

    private MapMetaData mCurrentData;

    private GameObject mLevelSprite;
    private GameObject mLevelSpriteContainer;

    /// <summary>
    /// Assigned to the material of each generated map sprite.
    /// </summary>
    private Shader mShaderParticle;

    private bool mIsRandom;
    /// <summary>
    /// True in the with-condition placement; Show and Hide use it to skip calls that would change
    /// nothing.
    /// </summary>
    private bool mVisible;

    private bool mShowing;
    private bool mHiding;

    private tk2dSprite mDLC;

    #endregion

    #region ChainsawBehaviour

    protected override void Awake()
    {
        mShaderParticle = Shader.Find("Unlit/Texture");
        mDLC = gameObject.GetChildByName("DLC").GetComponent<tk2dSprite>();
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        mLevelSpriteContainer = gameObject.GetChildByName("LevelImage");
    }

    public void ForceToGameMode(EGameModes aMode)
    {
        SetupLevelSelector(aMode);
        mDLC.gameObject.SetActive(IsDLCMode(aMode));

        if (GameConditionsManager.GameConditions[aMode] is NoGameCondition)
        {
            ForceHide();
        }
        else
        {
            ForceShow();
        }
    }

    protected bool IsDLCMode(EGameModes aMode)
    {
        return aMode == EGameModes.ArmsRace || aMode == EGameModes.JailBreak || aMode == EGameModes.SerialKiller || aMode == EGameModes.SoulHunter;
    }

    private void SetupLevelSelector(EGameModes aMode)
    {
        if (aMode == EGameModes.Random)
        {
            // An empty list gives an ItemCount of zero, so there is nothing to step through.
            mIsRandom = true;
            mLevelData = new List<MapMetaData>();
            mLeftArrow.SetActive(false);
            mRightArrow.SetActive(false);

            mTextField.text = I2.Loc.LocalizationManager.GetTermTranslation("gameMode_Random", false);
            mTextField.Commit();

            // Called directly because this branch doesn't go through SetSelectedIndex.
            ChangeLevelImage();
        }
        else
        {
            mIsRandom = false;
            mLevelData = MapsManager.Instance.GetMapsOfType(aMode, 8);
            // The arrows follow the lock state, so a locked selector keeps them hidden.
            mLeftArrow.SetActive(!mLocked);
            mRightArrow.SetActive(!mLocked);
            // Selects the first map, so the mode's list must not be empty.
            SetSelectedIndex(0);
        }
    }

    private void ForceShow()
    {
        mVisible = true;
        SetLocalTransform(WITH_CONDITION_POSITION, WITH_CONDITION_SCALE);
    }

    private void ForceHide()
    {
        mVisible = false;
        SetLocalTransform(NO_CONDITION_POSITION, NO_CONDITION_SCALE);
    }

    protected virtual void SetLocalTransform(Vector3 aPosition, Vector3 aScale)
    {
        transform.localPosition = aPosition;
        transform.localScale = aScale;
    }

    public void SetGameMode(EGameModes aMode)
    {
        SetupLevelSelector(aMode);
        mDLC.gameObject.SetActive(IsDLCMode(aMode));

        if (GameConditionsManager.GameConditions[aMode] is NoGameCondition)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    private void Show()
    {
        if (mShowing || mVisible)
        {
            return;
        }

        mShowing = true;
        mHiding = false;
        mVisible = true;

        HandleTweenTransform(WITH_CONDITION_POSITION, WITH_CONDITION_SCALE, TWEEN_HIDE_NAME, "OnShowComplete");
    }

    private void OnShowComplete()
    {
        mShowing = false;
    }

    private void Hide()
    {
        if (mHiding || !mVisible)
        {
            return;
        }

        mHiding = true;
        mShowing = false;
        mVisible = false;

        HandleTweenTransform(NO_CONDITION_POSITION, NO_CONDITION_SCALE, TWEEN_SHOW_NAME, "OnHideComplete");
    }

    /// <summary>
    /// iTween calls the method named by aCompleteCallback on this object when the move ends; the
    /// scale tween has no callback and runs for the same 0.3 seconds.
    /// </summary>
    protected virtual void HandleTweenTransform(Vector3 aPosition, Vector3 aScale, string aStopName, string aCompleteCallback)
    {
        iTween.StopByName(gameObject, aStopName);
        iTween.MoveTo(gameObject, iTween.Hash("position", aPosition, "islocal", true, "time", 0.3f, "oncomplete", aCompleteCallback));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", aScale, "time", 0.3f));
    }

    private void OnHideComplete()
    {
        mHiding = false;
    }

    #endregion

    #region Properties    

    protected override int ItemCount
    {
        get { return mLevelData.Count; }
    }

    protected override void SetSelectedIndex(int aIndex)
    {
        base.SetSelectedIndex(aIndex);

        mCurrentData = mLevelData[aIndex];
        mTextField.text = I2.Loc.LocalizationManager.GetTermTranslation(mCurrentData.mapName, false);
        mTextField.Commit();
        ChangeLevelImage();
    }

    protected void ChangeLevelImage()
    {
        // The sprite and the collection that CreateFromTexture made for it are destroyed together,
        // so switching maps doesn't leave collections behind.
        if (mLevelSprite != null)
        {
            Destroy(mLevelSprite.GetComponent<tk2dSprite>().Collection.gameObject);
            Destroy(mLevelSprite);
        }

        // Covers calls made before Start has looked up the container.
        if (mLevelSpriteContainer == null)
        {
            mLevelSpriteContainer = gameObject.GetChildByName("LevelImage");
        }

        Texture2D lTexture = null;
        if (mIsRandom)
        {
            if (mRandomTexture == null)
            {
                // Loaded on first use and then reused.
                mRandomTexture = ResourcesLoader.Load("Art/random_map") as Texture2D;
            }

            lTexture = mRandomTexture;
        }
        else
        {
            lTexture = mCurrentData.imageTexture;
        }

        var lRect = new Rect(0, 0, lTexture.width, lTexture.height);
        // The sprite is sized at 45 pixels per unit and pivots on the texture's centre; for
        // example, a 450 by 270 texture becomes 10 by 6 units.
        mLevelSprite = tk2dSprite.CreateFromTexture(lTexture, tk2dSpriteCollectionSize.PixelsPerMeter(45), lRect, lRect.center);

        mLevelSprite.transform.parent = mLevelSpriteContainer.transform;
        mLevelSprite.transform.localPosition = new Vector3(0.04f, 0f, 0f);
        mLevelSprite.GetComponent<Renderer>().material.shader = mShaderParticle;
        mLevelSprite.transform.localScale = new Vector3(1.007f, 1f, 1f);
    }

    public void ForceData(MapMetaData aData)
    {
        // aData must be one of the maps loaded for the current mode.
        SetSelectedIndex(mLevelData.IndexOf(aData));
    }

    public void ForceData(string aDataName)
    {
        // When no map has that name, the selection is left unchanged.
        var lData = MapsManager.Instance.GetMapByName(aDataName);

        if (lData != null)
        {
            ForceData(lData);
        }
    }

    public MapMetaData CurrentData
    {
        get { return mCurrentData; }
    }

    public override string CurrentSelectedText
    {
        // Returns the untranslated map name term, the form that ForceData(string) looks up.
        get { return mCurrentData.mapName; }
    }

    #endregion
}
