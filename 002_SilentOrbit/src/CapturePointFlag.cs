/*
 * Capture point variant for flag modes: scoring is allowed only while the team's own flag is at
 * its base, and the visuals follow that state. Start chooses blue visuals for team 1 and red for
 * any other team. It then hooks GetFlag onto the game-start event, first waiting for common
 * objects to load if needed. Update polls the flag each frame and switches between active and
 * inactive visuals only when its at-base state changes.
 */
using UnityEngine;

public class CapturePointFlag : CapturePoint
{
    private const string WAVES_STR = "Waves";
    private const string VISUAL_INACTIVE_STR = "VisualInactive";
    private const string VISUAL_ACTIVE_STR = "VisualActive";
    private const string CROIX_BLEU_STR = "croix_bleu";
    private const string CROIX_ROUGE_STR = "croix_rouge";

    public Color blueWavesColor;
    public Color redWavesColor;

    private Flag mTeamFlag;

    private tk2dSprite mActiveCapturePointVisual;
    private tk2dSprite mInactiveCapturePointVisual;
    private ParticleSystem mWavesFx;
    private bool mIsActive = false;

    private void Start()
    {
        mWavesFx = gameObject.GetChildByName(WAVES_STR).GetComponent<ParticleSystem>();

        mInactiveCapturePointVisual = gameObject.GetChildByName(VISUAL_INACTIVE_STR).GetComponent<tk2dSprite>();
        mActiveCapturePointVisual = gameObject.GetChildByName(VISUAL_ACTIVE_STR).GetComponent<tk2dSprite>();

        mActiveCapturePointVisual.SetSprite(mTeamId == 1 ? CROIX_BLEU_STR : CROIX_ROUGE_STR);

        ParticleSystem waveFx = gameObject.GetComponentInChildren<ParticleSystem>();
        waveFx.startColor = mTeamId == 1 ? blueWavesColor : redWavesColor;

        // LevelManager is used only once common objects are loaded, so the subscription is
        // deferred until then.
        if (CommonObjectsLoadedChecker.Instance.Loaded)
            LevelManager.Instance.OnGameStart += GetFlag;
        else
            CommonObjectsLoadedChecker.Instance.OnCommonObjectsLoaded += OnCommonsLoaded;

        // The point starts active; Update corrects this once a flag has been found.
        SetActive();
    }

    private void OnCommonsLoaded()
    {
        CommonObjectsLoadedChecker.Instance.OnCommonObjectsLoaded -= OnCommonsLoaded;

        LevelManager.Instance.OnGameStart += GetFlag;
    }

    private void GetFlag()
    {
        // Takes the first Flag in the scene with this team id. If there is none, mTeamFlag stays
        // null and Update does nothing.
        var flags = FindObjectsOfType<Flag>();
        for (int i = 0; i < flags.Length; i++)
        {
            if (flags[i].mTeamId == mTeamId)
            {
                mTeamFlag = flags[i];
                break;
            }
        }
    }

    protected override void OnTriggerStay(Collider aCollider)
    {
        Character character = aCollider.GetComponent<Character>();
        // Adds the condition that the team's own flag is at base to the base class's check.
        if (character != null && character.TeamId == mTeamId && character.HasCapturable && mTeamFlag.IsAtBase)
        {
            character.Capture();
        }
    }

    private void Update()
    {
        if (mTeamFlag == null)
            return;

        if (mIsActive && !mTeamFlag.IsAtBase)
        {
            SetInactive();
        }
        else if (!mIsActive && mTeamFlag.IsAtBase)
        {
            SetActive();
        }
    }

    private void SetActive()
    {
        mIsActive = true;
        mInactiveCapturePointVisual.gameObject.SetActive(false);
        mActiveCapturePointVisual.gameObject.SetActive(true);
        // Simulate(1) advances the particles by one second, so the waves show fully at once
        // instead of building up.
        mWavesFx.Simulate(1);
        mWavesFx.Play();
    }

    private void SetInactive()
    {
        mIsActive = false;
        mInactiveCapturePointVisual.gameObject.SetActive(true);
        mActiveCapturePointVisual.gameObject.SetActive(false);
        mWavesFx.Stop();
    }
}
