/*
 * Shows a power-up name and level on two text clips coloured for the character who collected it.
 * SetText chooses a text field by team in team games or by skin otherwise, and writes both strings
 * in upper case. Calls made before the base start-up has finished are deferred through
 * WaitForStart.
 */
using UnityEngine;
using System.Collections;
using pumpkin.display;
using pumpkin.text;

public class PowerUpFeedback : AbstractUIFeedback
{

    #region Consts

    private const string ONE = "1";
    private const string FOUR = "4";

    private const string TXT_UNDERSCORE = "txt_";
    #endregion

    private MovieClip mTextContainer;
    private MovieClip mTextContainer2;

    protected override void Start()
    {
        base.Start();

        mTextContainer = mVisual.getChildByName<MovieClip>("txt");
        mTextContainer2 = mVisual.getChildByName<MovieClip>("txt2");
    }

    public void SetText(string aText, string aLevelTxt, Character aCharacter)
    {
        if (!mStarted)
        {
            StartCoroutine(WaitForStart(aText, aLevelTxt, aCharacter));
            return;
        }

        // Both containers return to frame 1 before a field is chosen.
        mTextContainer.gotoAndStop(1);
        mTextContainer2.gotoAndStop(1);

        TextField txtField0;
        TextField txtField1;

        if (DataManager.Instance.CurrentMap.teamGame)
        {
            // Team 1 uses txt_1, and any other team uses txt_4.
            string fieldName = TXT_UNDERSCORE + ((aCharacter.TeamId == 1) ? ONE : FOUR);

            mTextContainer.showOnlyChildWithName(fieldName);
            mTextContainer2.showOnlyChildWithName(fieldName);

            txtField0 = mTextContainer.getChildByName<TextField>(fieldName);
            txtField1 = mTextContainer2.getChildByName<TextField>(fieldName);
        }
        else
        {
            // The field is numbered by skin id plus one, so skin 0 uses txt_1.
            string fieldName = TXT_UNDERSCORE + (aCharacter.SkinId + 1);
            mTextContainer.showOnlyChildWithName(fieldName);
            mTextContainer2.showOnlyChildWithName(fieldName);

            if (aCharacter.SkinId + 1 == CharacterSelectVisuals.RAINBOW.SkinId)
            {
                // Random.Range with ints excludes the upper bound, so one of txt_1 to txt_4 is
                // picked, and both lines use the same one.
                string rName = TXT_UNDERSCORE + Random.Range(1, 5);
                txtField0 = GetRainbowTxt(mTextContainer, rName);
                txtField1 = GetRainbowTxt(mTextContainer2, rName);
            }
            else
            {
                txtField0 = mTextContainer.getChildByName<TextField>(fieldName);
                txtField1 = mTextContainer2.getChildByName<TextField>(fieldName);
            }
        }

        txtField0.text = aText.ToUpper();
        txtField1.text = aLevelTxt.ToUpper();
    }

    private TextField GetRainbowTxt(MovieClip aContainer, string aRandom)
    {
        // The rainbow fields live inside the txt_11 child, where only the chosen field is left
        // visible.
        MovieClip rainbowContainer = aContainer.getChildByName<MovieClip>("txt_11");
        rainbowContainer.showOnlyChildWithName(aRandom);
        return rainbowContainer.getChildByName<TextField>(aRandom);
    }

    private IEnumerator WaitForStart(string aText, string aLevelTxt, Character aCharacter)
    {
        // Polls once per frame until the base marks the feedback as started, then repeats the
        // call.
        while (!mStarted)
            yield return null;

        SetText(aText, aLevelTxt, aCharacter);
    }
}
