/*
 * A two-option popup: SetupPopup fills in the localized title and option texts, highlights the
 * first option and takes the two callbacks from mAdditionalData. HandlePopupCondition then reads
 * each player's controls to move the gold highlight or to confirm. Confirming runs the callback of
 * the highlighted option and hides the popup, and cancel always picks the second option.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class ConfirmationPopup : BaseKSPopup
{
    protected const string OPTION1_TXT_MESH = "Option1";
    protected const string OPTION2_TXT_MESH = "Option2";

    /// <summary>
    /// Index 0 is Option1 and index 1 is Option2; Move, Confirm and the cancel branch depend on
    /// this order.
    /// </summary>
    private List<tk2dTextMesh> mOptions;
    private tk2dTextMesh mCurrentSelectedText;
    private int mCurrentSelectedIndex;

    private System.Action mOnOption1Selected;
    private System.Action mOnOption2Selected;

    protected override void Awake()
    {
        base.Awake();

        mOptions = new List<tk2dTextMesh>();
        mOptions.Add(GetTextMesh(OPTION1_TXT_MESH));
        mOptions.Add(GetTextMesh(OPTION2_TXT_MESH));
    }

    protected override void HandlePopupCondition()
    {
        for (int i = 0; i < mControls.Count; i++)
        {
            // The control is released before it is checked, so one that confirms or cancels leaves
            // the popup no longer overridden; controls that only navigate are overridden again at
            // the end of the iteration.
            mControls[i].OverriddenControls = false;

            if (mControls[i].Confirm)
            {
                Confirm(mControls[i]);
                return;
            }
            else if (mControls[i].Cancel)
            {
                SelectIndex(1);
                Confirm(mControls[i]);
                return;
            }
            else if (Mathf.Abs(mControls[i].Direction.y) > 0.4f)
            {
                // The selection moves only on the frame the stick crosses 0.4, so holding it does
                // not scroll repeatedly; up is +1 and down is -1.
                if (Mathf.Abs(mControls[i].LastDirection.y) < 0.4f)
                    Move((mControls[i].Direction.y > 0) ? 1 : -1);
            }

            mControls[i].OverriddenControls = true;
        }
    }

    protected override void SetupPopup(EPopupTypes aType)
    {
        // Types other than these two keep whatever texts the meshes already hold.
        if (aType == EPopupTypes.ONLINE_MENU_LEAVE_CONFIRMATION)
        {
            SetupGenericConfirmationPopup("popup_confirmation_return_main_title",
                                            "popup_confirmation_return_main_option1", "popup_confirmation_return_main_option2");
        }
        else if (aType == EPopupTypes.ONLINE_IN_GAME_LEAVE_CONFIRMATION)
        {
            SetupGenericConfirmationPopup("popup_confirmation_quit_online_game_title",
                                            "popup_confirmation_return_main_option1", "popup_confirmation_return_main_option2");
        }

        SelectIndex(0);

        // Both entries are expected to be System.Action; anything else becomes null through the as
        // cast.
        mOnOption1Selected = mAdditionalData[0] as System.Action;
        mOnOption2Selected = mAdditionalData[1] as System.Action;

        base.SetupPopup(aType);
    }

    protected override Bounds AdditionalPositioningOperations(Bounds aBaseBounds)
    {
        tk2dTextMesh textMesh = GetTextMesh(OPTION1_TXT_MESH);
        // Widens the base bounds to take in both option lines.
        aBaseBounds.Encapsulate(textMesh.gameObject.ComputeBounds());
        textMesh = GetTextMesh(OPTION2_TXT_MESH);
        aBaseBounds.Encapsulate(textMesh.gameObject.ComputeBounds());

        return aBaseBounds;
    }

    private void SetupGenericConfirmationPopup(string aTitle, string aOption1, string aOption2)
    {
        SetTextMeshText(TITLE_TXT_MESH, LocalizationManager.GetTermTranslation(aTitle));
        SetTextMeshText(OPTION1_TXT_MESH, LocalizationManager.GetTermTranslation(aOption1));
        SetTextMeshText(OPTION2_TXT_MESH, LocalizationManager.GetTermTranslation(aOption2));
    }

    private void Move(int aMoveValue)
    {
        AudioController.Play(ESound.Next.ToString());

        int nextIndex = mCurrentSelectedIndex + aMoveValue;
        // Wraps around at both ends: from index 1, moving +1 gives Repeat(2, 2) = 0, and from 0,
        // moving -1 gives 1.
        nextIndex = (int)Mathf.Repeat(nextIndex, mOptions.Count);

        SelectIndex(nextIndex);
    }

    private void SelectIndex(int aIndex)
    {
        // The previous option goes back to the standard font before the new one gets the golden
        // font, so only one option stays highlighted.
        if (mCurrentSelectedText != null)
        {
            mCurrentSelectedText.font = Fonts.StandardFont;
            mCurrentSelectedText.Commit();
        }

        mCurrentSelectedIndex = aIndex;
        mCurrentSelectedText = mOptions[aIndex];
        mCurrentSelectedText.font = Fonts.GoldenFont;
        mCurrentSelectedText.Commit();
    }

    private void Confirm(AbstractControls aControls)
    {
        if (mCurrentSelectedIndex == 0)
            mOnOption1Selected.Raise();
        else if (mCurrentSelectedIndex == 1)
            mOnOption2Selected.Raise();

        Hide(aControls);
    }
}
