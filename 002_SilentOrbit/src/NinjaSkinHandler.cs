/*
 * Builds and retextures the ninja's SmoothMoves bone-animated skin. SetVisibleSkin makes two
 * copies of the skin prefab under this transform with the same rotation. One is the visible copy,
 * given to the AnimationHandler as Visual, and the other is tinted translucent black and given as
 * Shadow. SwapSkinTextures and ChangeTeamVisual swap bone textures on the visible copy only, so
 * they rely on SetVisibleSkin having run first.
 */
using UnityEngine;
using SmoothMoves;

public class NinjaSkinHandler : SkinHandler
{
    public override void SetVisibleSkin(Character aCharacter)
    {
        // Later calls do nothing, so there is only ever one visual copy and one shadow copy.
        if (mCurrentSkin == null)
        {
            mCurrentSkin = Instantiate(mSkin) as GameObject;
            mCurrentSkin.transform.parent = transform as Transform;
            mCurrentSkin.transform.localPosition = Vector3.zero;
            mCurrentSkin.transform.localRotation = Quaternion.Euler(90, -90, 0);

            mAnimation = mCurrentSkin.GetComponent<BoneAnimation>() as BoneAnimation;
            mAnimationHandler = GetComponent<AnimationHandler>();
            mAnimationHandler.Visual = mAnimation;

            mShadowGO = Instantiate(mSkin) as GameObject;
            mShadowGO.transform.parent = transform as Transform;
            mShadowGO.transform.localPosition = Vector3.zero;
            mShadowGO.transform.localRotation = Quaternion.Euler(90, -90, 0);            
            mShadow = mShadowGO.GetComponent<BoneAnimation>() as BoneAnimation;
            // The mesh color is applied through updateColors: black at 0.38 alpha gives the shadow
            // look.
            mShadow.updateColors = true;
            mShadow.mMeshColor = new Color(0,0,0, 0.38f);
            mAnimationHandler.Shadow = mShadow;
        }
    }

    public override void SwapSkinTextures(int aId)
    {
        // Head and weapon are restored first so a head or sword swap from an earlier id doesn't
        // stay.
        mAnimation.RestoreBoneTexture("Tete");
        mAnimation.RestoreBoneTexture("Weapon");

        // Id 1 keeps the default "_1" textures. Any higher id maps them to its own number, for
        // example id 5 gives "cornes_5". Zero or negative ids only restore head and weapon.
        if (aId == 1)
        {
            mAnimation.RestoreBoneTexture("Cornes");            
            mAnimation.RestoreBoneTexture("cape_haut");
            mAnimation.RestoreBoneTexture("cape_bas");
        }
        else if (aId > 0)
        {
            mAnimation.SwapBoneTexture("Cornes", "Skeletons", "cornes_1", "Skeletons", "cornes_" + aId);
            mAnimation.SwapBoneTexture("cape_haut", "Skeletons", "cape_haut_1", "Skeletons", "cape_haut_" + aId);
            mAnimation.SwapBoneTexture("cape_bas", "Skeletons", "cape_bas_1", "Skeletons", "cape_bas_" + aId);
            // Id 1 never gets here, so only id 13 swaps the head, and only id 12 swaps the sword.
            if (aId == 1 || aId == 13)
            {
                mAnimation.SwapBoneTexture("Tete", "Skeletons", "tete", "Skeletons", "tete_" + aId);
            }
            else if (aId == 12)
            {
                mAnimation.SwapBoneTexture("Weapon", "Skeletons", "sword", "Skeletons", "sword_" + aId);
            }
        }
    }
    
    public override void ChangeTeamVisual(int aTeamId)
    {
        // NONE leaves the current textures untouched.
        if (aTeamId == (int)TeamID.NONE)
        {
            return;
        }

        // The DEVIL team uses the default textures, and every other team uses the "_4" variants.
        if (aTeamId == (int)TeamID.DEVIL)
        {
            mAnimation.RestoreBoneTexture("Cornes");
            mAnimation.RestoreBoneTexture("cape_haut");
            mAnimation.RestoreBoneTexture("cape_bas");
        }
        else
        {
            mAnimation.SwapBoneTexture("Cornes", "Skeletons", "cornes_1", "Skeletons", "cornes_4");
            mAnimation.SwapBoneTexture("cape_haut", "Skeletons", "cape_haut_1", "Skeletons", "cape_haut_4");
            mAnimation.SwapBoneTexture("cape_bas", "Skeletons", "cape_bas_1", "Skeletons", "cape_bas_4");
        }
    }
}
