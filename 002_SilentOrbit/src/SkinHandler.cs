/*
 * Shows a character's look by swapping sprite frames on a SmoothMoves bone-animated knight. The
 * look covers skin, team colours, mount and weapon upgrade levels, and every swap is also applied
 * to a darkened shadow copy. SetVisibleSkin must run first: it instantiates the prefab twice,
 * gives both BoneAnimations to the AnimationHandler, and fixes the skin id and replacement atlas
 * that all later methods read. Every other method loops twice through the shared mTempAnimation
 * field, first over the visible animation and then over the shadow, so the two stay in step.
 * SwapSkinTextures and ChangeTeamVisual set the base look and then call into the weapon swaps;
 * later calls overwrite frames bone by bone, so for each bone the most recent call wins.
 */
using System;
using UnityEngine;
using SmoothMoves;

public class SkinHandler : ChainsawBehaviour
{
	/// <summary>
	/// Bone names in the prefab; each swap call targets one of these bones.
	/// </summary>
	private const String SHOULDERS = "Shoulders";
	private const String HEAD = "Head";
	private const String FEATHER = "Feather";
	private const String TORSO = "Torso";
	private const String HAND_1 = "Hand1";
	private const String HAND_2 = "Hand2";
	private const String LEG_1 = "Leg1";
	private const String LEG_2 = "Leg2";
	private const String FOOT_1 = "Foot1";
	private const String FOOT_2 = "Foot2";
	
	/// <summary>
	/// Atlas names. Every swap matches the current frame in the Knights atlas and replaces it from
	/// mReplaceAtlasName, which is one of these two.
	/// </summary>
	private const String KNIGHTS = "Knights";
	private const String KNIGHTS2 = "Knights2";
	
	/// <summary>
	/// Frame names the prefab's bones are built with. They are passed as the frame to match, so a
	/// swap only affects a bone still set up from that frame.
	/// </summary>
	private const String EPAULE_1 = "epaule_1";
	private const String TETE_1 = "tete_1";
	private const String PLUME_1 = "plume_1";
	private const String TORSE_1 = "torse_1";
	private const String MAIN_1_1 = "main1_1";
	private const String MAIN_2_1 = "main2_1";
	private const String JAMBE_1_1 = "jambe1_1";
	private const String JAMBE_2_1 = "jambe2_1";
	private const String PIED_1_1 = "pied1_1";
	private const String PIED_2_1 = "pied2_1";
	
	/// <summary>
	/// Red-team prefixes get the skin id appended. The "_4" frames are the shared red hands, legs
	/// and feet, and the "_1" frames above serve as the shared blue ones.
	/// </summary>
	private const String EPAULE_RED_PREFIX = "epaule_red_";
	private const String TETE_RED_PREFIX = "tete_red_";
	private const String PLUME_RED_PREFIX = "plume_red_";
	private const String TORSE_RED_PREFIX = "torse_red_";
	private const String CAPE_RED_PREFIX = "cape_red_";
	private const String MAIN_1_4 = "main1_4";
	private const String MAIN_2_4 = "main2_4";
	private const String JAMBE_1_4 = "jambe1_4";
	private const String JAMBE_2_4 = "jambe2_4";
	private const String PIED_1_4 = "pied1_4";
	private const String PIED_2_4 = "pied2_4";
   
	/// <summary>
	/// Arm frames. Skin 10 uses the plain names, and skins from 11 use BRAS_1_PREFIX/BRAS_2_PREFIX
	/// plus the id.
	/// </summary>
	private const String BRAS_1 = "bras_1";
	private const String BRAS_2 = "bras_2";
	private const String EPAULE_BLEU_PREFIX = "epaule_blue_";
	private const String TETE_BLEU_PREFIX = "tete_blue_";
	private const String PLUME_BLEU_PREFIX = "plume_blue_";
	private const String TORSE_BLEU_PREFIX = "torse_blue_";
	private const String CAPE_BLEU_PREFIX = "cape_blue_";
	private const String PREFIX = "Skin_";
	private const String TETE_PREFIX = "tete_";
	private const String PLUME_PREFIX = "plume_";
	private const String EPAULE_PREFIX = "epaule_";
	private const String TORSE_PREFIX = "torse_";
	private const String MAIN_1_PREFIX = "main1_";
	private const String MAIN_2_PREFIX = "main2_";
	private const String BRAS_1_PREFIX = "bras_1_";
	private const String BRAS_2_PREFIX = "bras_2_";
	private const String JAMBE_1_PREFIX = "jambe1_";
	private const String JAMBE_2_PREFIX = "jambe2_";
	private const String PIED_1_PREFIX = "pied1_";
	private const String PIED_2_PREFIX = "pied2_";
	/// <summary>
	/// The mount and cape bones are matched on this frame. Legs and feet are replaced with it when
	/// the horse is shown.
	/// </summary>
	private const String EMPTY = "empty";
	private const String EMPTY2 = "empty2";
	private const String HORSE_STR = "Horse";
	private const String HORSE_MIN_STR = "horse";
	private const String UNICORN = "unicorn";
	private const String CAPE = "Cape";
	private const String TETE_9_PREFIX = "tete_9_";
	
	/// <summary>
	/// Drill animation clips whose Weapon bone SetDrillVisual swaps. Every weapon uses the same
	/// four-clip pattern of Idle, Walk, New and the bare name.
	/// </summary>
	private const string IDLE_DRILL_ANIM 	= "IdleDrill";
	private const string WALK_DRILL_ANIM 	= "WalkDrill";
	private const string NEW_DRILL_ANIM 	= "NewDrill";
	private const string DRILL_ANIM 		= "Drill";
	
	/// <summary>
	/// Bone that carries the held weapon in every weapon clip.
	/// </summary>
	private const string WEAPON_PART 		= "Weapon";
	private const string DRILL_BIG_BASE 	= "drill_big_base";
	private const string DRILL_BIG_BASE_2 	= "drill_big_base2";
	
	/// <summary>
	/// Minigun clips. Their body frames are replaced with the juggernaut set in
	/// SwapJuggernautTextures.
	/// </summary>
	private const string IDLE_MINIGUN 		= "IdleMinigun";
	private const string WALK_MINIGUN 		= "WalkMinigun";
	private const string NEW_MINIGUN 		= "NewMinigun";
	private const string MINIGUN 			= "Minigun";
	
	private const String ARM_1 = "Arm1";
	private const String ARM_2 = "Arm2";
	
	/// <summary>
	/// Juggernaut frames the minigun clips are built with, used as the match argument. Both arms
	/// match JUGGER_BRAS_1.
	/// </summary>
	private const String JUGGER_GUN_1 		= "jugger_gun_1";
	private const string JUGGER_TORSE_1 	= "jugger_torse_1";
	private const string JUGGER_PLUME_1 	= "jugger_plume_1";
	private const string JUGGER_BRAS_1 		= "jugger_bras_1";
	private const string JUGGER_JAMBE1 		= "jugger_jambe1";
	private const string JUGGER_JAMBE2 		= "jugger_jambe2";
	private const string JUGGER_TETE 		= "jugger_tete";
	private const string JUGGER_EPAULE 		= "jugger_epaule";
	
	/// <summary>
	/// Juggernaut replacement prefixes, completed with the skin id, for example "jugger_gun_" + 3
	/// gives "jugger_gun_3".
	/// </summary>
	private const string JUGGER_BRAS_PREFIX 			= "jugger_bras_";
	private const string JUGGER_PLUME_PREFIX 			= "jugger_plume_";
	private const string JUGGER_TORSE_PREFIX 			= "jugger_torse_";
	private const string JUGGER_GUN_PREFIX 				= "jugger_gun_";
	private const string JUGGER_TETE_PREFIX 			= "jugger_tete_";
	private const string JUGGER_EPAULE_PREFIX 			= "jugger_epaule_";
	private const string JUGGER_JAMBE1_PREFIX 			= "jugger_jambe1_";
	private const string JUGGER_JAMBE2_PREFIX 			= "jugger_jambe2_";
	private const String CAPE_PREFIX = "cape_";

  /// <summary>
  /// Prefab instantiated twice by SetVisibleSkin, once as the visible body and once as the shadow;
  /// it must carry a SmoothMoves BoneAnimation.
  /// </summary>
  public GameObject mSkin;
  /// <summary>
  /// Null until SetVisibleSkin runs; that method uses the null check to build the visuals only
  /// once.
  /// </summary>
  protected GameObject mCurrentSkin;
  /// <summary>
  /// Second instance of mSkin drawn as a translucent black shadow under the same parent.
  /// </summary>
  protected GameObject mShadowGO;
  protected SmoothMoves.BoneAnimation mAnimation;
  protected SmoothMoves.BoneAnimation mShadow;
  protected AnimationHandler mAnimationHandler;
  /// <summary>
  /// Character.SkinId plus one, so it counts from 1. The value picks the atlas and is appended to
  /// most replacement frame names.
  /// </summary>
  protected int mCurrentSkinId;
  /// <summary>
  /// Scratch reference shared by all the two-pass loops. It ends each loop pointing at mShadow and
  /// holds no meaning between calls.
  /// </summary>
  protected SmoothMoves.BoneAnimation mTempAnimation;
  protected Character mCharacter;
  /// <summary>
  /// "Knights" for skin ids 1 to 9 and "Knights2" from 10, set once in SetVisibleSkin.
  /// </summary>
  protected String mReplaceAtlasName;
  /// <summary>
  /// Stays -1 until ChangeTeamVisual stores a team. Only 2 is treated as red, so -1 and any other
  /// value fall on the blue side of every team check.
  /// </summary>
  protected int mTeamId = -1;

  /// <summary>
  /// Builds the visible and shadow instances and records skin data from the first character it is
  /// given. Later calls do nothing because mCurrentSkin is then set, so the character and skin id
  /// cannot change through this method. Both instances are parented to this transform at the origin
  /// with the same rotation, so the shadow sits exactly under the body. The AnimationHandler on
  /// this GameObject receives both BoneAnimations, which means that component must be present.
  /// </summary>
  public virtual void SetVisibleSkin(Character aCharacter)
  {
  	if (mCurrentSkin == null)
  	{
  		mCharacter = aCharacter;
  		// Example: SkinId 9 gives mCurrentSkinId 10, which the next test sends to the Knights2
  		// atlas.
  		mCurrentSkinId = aCharacter.SkinId + 1;
  		
  		mReplaceAtlasName = KNIGHTS;
  		
  		if (mCurrentSkinId >= 10)
  			mReplaceAtlasName = KNIGHTS2;
  		
	  	mCurrentSkin = (GameObject)Instantiate(mSkin);
	  	mCurrentSkin.transform.parent = transform;
	  	mCurrentSkin.transform.localPosition = Vector3.zero;
	  	// Euler(90, -90, 0) turns the 2D bone rig to face the camera; the shadow below uses the
	  	// same rotation so the two meshes overlap.
	  	mCurrentSkin.transform.localRotation = Quaternion.Euler(90f, -90f, 0f);
	  	mAnimation = mCurrentSkin.GetComponent<SmoothMoves.BoneAnimation>();
	  	
	  	mAnimationHandler = GetComponent<AnimationHandler>();
	  	mAnimationHandler.Visual = mAnimation;
	  	
	  	// The shadow is a full second copy of the rig, which is why every later swap has to be
	  	// applied to both animations.
	  	mShadowGO = (GameObject)Instantiate(mSkin);
	  	mShadowGO.transform.parent = transform;
	  	mShadowGO.transform.localPosition = Vector3.zero;
	  	mShadowGO.transform.localRotation = Quaternion.Euler(90f, -90f, 0f);
	  	mShadow = mShadowGO.GetComponent<SmoothMoves.BoneAnimation>();
	  	mShadow.updateColors = true;
	  	// updateColors lets the mesh tint take effect. Black at 0.38 alpha draws the rig as a
	  	// translucent silhouette.
	  	mShadow.mMeshColor = new Color(0f, 0f, 0f, 0.38f);
	  	mAnimationHandler.Shadow = mShadow;
  	}
	  	
  }
  
  /// <summary>
  /// Applies the full base skin for mCurrentSkinId to both animations, then adds juggernaut and
  /// weapon frames. It needs SetVisibleSkin to have run, because mAnimation, mShadow and
  /// mReplaceAtlasName all come from there; the aId argument is not read.
  /// </summary>
  public virtual void SwapSkinTextures(int aId)
  {
  	// Pass 0 works on the visible animation and pass 1 on the shadow, so both receive identical
  	// frame swaps.
  	for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
  		// Each replacement frame is a prefix plus the skin id, for example skin 5 gives "tete_5"
  		// from Knights, and skin 12 gives "tete_12" from Knights2.
  		mTempAnimation.SwapBoneTexture(HEAD, KNIGHTS, TETE_1, mReplaceAtlasName, TETE_PREFIX + mCurrentSkinId); 
  		mTempAnimation.SwapBoneTexture(FEATHER, KNIGHTS, PLUME_1, mReplaceAtlasName, PLUME_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(SHOULDERS, KNIGHTS, EPAULE_1, mReplaceAtlasName, EPAULE_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(TORSO, KNIGHTS, TORSE_1, mReplaceAtlasName, TORSE_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(HAND_1, KNIGHTS, MAIN_1_1, mReplaceAtlasName, MAIN_1_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(HAND_2, KNIGHTS, MAIN_2_1, mReplaceAtlasName, MAIN_2_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, JAMBE_1_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, JAMBE_2_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, PIED_1_PREFIX + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, PIED_2_PREFIX + mCurrentSkinId);
      
     // Arms are only swapped from skin 10 on. Skin 10 uses "bras_1"/"bras_2" unsuffixed, skin 11
     // uses "bras_1_11", and skins below 10 keep the prefab arms.
     if (mCurrentSkinId == 10)
     {
      mTempAnimation.SwapBoneTexture(ARM_1, KNIGHTS, BRAS_1, mReplaceAtlasName, BRAS_1);
      mTempAnimation.SwapBoneTexture(ARM_2, KNIGHTS, BRAS_2, mReplaceAtlasName, BRAS_2);
     }
     else if (mCurrentSkinId >= 11)
  		{
  			mTempAnimation.SwapBoneTexture(ARM_1, KNIGHTS, BRAS_1, mReplaceAtlasName, BRAS_1_PREFIX + mCurrentSkinId);
  			mTempAnimation.SwapBoneTexture(ARM_2, KNIGHTS, BRAS_2, mReplaceAtlasName, BRAS_2_PREFIX + mCurrentSkinId);
  		}

      // Only skins 9 and 14 have a cape. It replaces the cape bone's "empty" frame, for example
      // "cape_14".
      if (mCurrentSkinId == 9 || mCurrentSkinId == 14)
      {
      	mTempAnimation.SwapBoneTexture(CAPE, KNIGHTS, EMPTY, mReplaceAtlasName, CAPE_PREFIX + mCurrentSkinId);
      }
  	}

    // Skin 13 also gets the gold knight effect, spawned one unit above the character and parented
    // to it so it moves with the character. This happens on every call.
    if (mCurrentSkinId == 13)
    {
      FXSpawner.Instance.RequestFX(EFX.GOLD_KNIGHT_FX.Name, transform.position + new Vector3(0,1,0)).transform.parent = gameObject.transform;
    }

    // Juggernaut swaps run only here, not in ChangeTeamVisual. They rely on mCurrentSkinId and
    // mReplaceAtlasName, which are already fixed.
    SwapJuggernautTextures();
    SwapWeaponTextures();

    // Skins from 10 draw from Knights2, so the remaining weapon frames must also be pointed at
    // that atlas.
    if (mCurrentSkinId >= 10)
    {
      SwapWeaponTexturesForNewAtlas();
    }
  }

  /// <summary>
  /// Gives skin 9 one of three helmets at random, on both animations. Every other skin is left
  /// untouched.
  /// </summary>
  public void CustomizeBrownKnightHelm()
  {
  	if (mCurrentSkinId == 9)
  	{
  		int lStyleHelm = 1;
  		// Random.Range with ints excludes the upper bound, so the result is 1, 2 or 3. A result of
  		// 1 keeps the helmet already on the head.
  		lStyleHelm = UnityEngine.Random.Range(1, 4);
  	
  		if (lStyleHelm > 1)
  		{
  			for (int i = 0; i < 2; i++)
  			{
  				mTempAnimation = mAnimation;
  				if (i == 1)
  					mTempAnimation = mShadow;
  		
  				// Example: a roll of 3 selects "tete_9_3". KNIGHTS is used directly here, which
  				// matches mReplaceAtlasName for skin 9 anyway.
  				mTempAnimation.SwapBoneTexture(HEAD, KNIGHTS, TETE_1, KNIGHTS, TETE_9_PREFIX + lStyleHelm); 
  			}
  		}
  	}
  }
  	  
  /// <summary>
  /// Stores the team and recolours body frames for it on both animations, then reapplies the weapon
  /// swaps so that weapons also follow the new team. Because mTeamId is assigned first, the team
  /// checks inside SwapWeaponTextures already see the new value.
  /// </summary>
  public virtual void ChangeTeamVisual(int aTeamId)
  {
  	mTeamId = aTeamId;
  	// Team 2 is red; every other team id, including the initial -1, uses the blue frames.
  	bool isRedTeam = mTeamId == 2;
  	
  	for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
		  // Head, shoulders, feather and torso keep a per-skin, per-team frame, for example red
		  // skin 5 gives "epaule_red_5" and blue skin 5 gives "epaule_blue_5".
		  mTempAnimation.SwapBoneTexture(SHOULDERS, KNIGHTS, EPAULE_1, mReplaceAtlasName, (isRedTeam ? EPAULE_RED_PREFIX : EPAULE_BLEU_PREFIX) + mCurrentSkinId); 
		  mTempAnimation.SwapBoneTexture(HEAD, KNIGHTS, TETE_1, mReplaceAtlasName, (isRedTeam ? TETE_RED_PREFIX : TETE_BLEU_PREFIX) + mCurrentSkinId);
		  mTempAnimation.SwapBoneTexture(FEATHER, KNIGHTS, PLUME_1, mReplaceAtlasName, (isRedTeam ? PLUME_RED_PREFIX : PLUME_BLEU_PREFIX) + mCurrentSkinId);
  		mTempAnimation.SwapBoneTexture(TORSO, KNIGHTS, TORSE_1, mReplaceAtlasName, (isRedTeam ? TORSE_RED_PREFIX : TORSE_BLEU_PREFIX) + mCurrentSkinId);
  		// Hands, legs and feet start from shared team frames ("_4" red, "_1" blue) whatever the
  		// skin. The blocks further down overwrite them for newer skins.
  		mTempAnimation.SwapBoneTexture(HAND_1, KNIGHTS, MAIN_1_1, mReplaceAtlasName, isRedTeam ? MAIN_1_4 : MAIN_1_1);
  		mTempAnimation.SwapBoneTexture(HAND_2, KNIGHTS, MAIN_2_1, mReplaceAtlasName, isRedTeam ? MAIN_2_4 : MAIN_2_1);
  		mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, isRedTeam ? JAMBE_1_4 : JAMBE_1_1);
  		mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, isRedTeam ? JAMBE_2_4 : JAMBE_2_1);
  		mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, isRedTeam ? PIED_1_4 : PIED_1_1);
  		mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, isRedTeam ? PIED_2_4 : PIED_2_1);
  		
  		// Skin 14 has team-coloured arms. Skins 11 to 13 keep their per-skin arms, and skin 10 and
  		// below get no arm swap here, so they keep whatever SwapSkinTextures set.
  		if (mCurrentSkinId >= 11)
  		{
  			if (mCurrentSkinId == 14)
  			{
  				mTempAnimation.SwapBoneTexture(ARM_1, KNIGHTS, BRAS_1, mReplaceAtlasName, isRedTeam ? "bras_1_red_14" : "bras_1_blue_14");
  				mTempAnimation.SwapBoneTexture(ARM_2, KNIGHTS, BRAS_2, mReplaceAtlasName, isRedTeam ? "bras_2_red_14" : "bras_2_blue_14");
  			}
  			else
  			{
  				mTempAnimation.SwapBoneTexture(ARM_1, KNIGHTS, BRAS_1, mReplaceAtlasName, BRAS_1_PREFIX + mCurrentSkinId);
  				mTempAnimation.SwapBoneTexture(ARM_2, KNIGHTS, BRAS_2, mReplaceAtlasName, BRAS_2_PREFIX + mCurrentSkinId);
  			}
  		}
  		
      // Same cape rule as SwapSkinTextures, but team-coloured, for example blue skin 9 gives
      // "cape_blue_9".
      if (mCurrentSkinId == 9 || mCurrentSkinId == 14)
      {
      	mTempAnimation.SwapBoneTexture(CAPE, KNIGHTS, EMPTY, mReplaceAtlasName, (isRedTeam ? CAPE_RED_PREFIX : CAPE_BLEU_PREFIX) + mCurrentSkinId);
      }
      
      // This block runs after the shared frames above and replaces them on the same bones, so
      // skins from 12 end with per-skin team legs and feet, for example blue 12 gives
      // "jambe1_blue_12".
      if (mCurrentSkinId >= 12)
      {
        mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, (isRedTeam ? "pied1_red_" : "pied1_blue_" ) + mCurrentSkinId);
  		  mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, (isRedTeam ? "pied2_red_" : "pied2_blue_" ) + mCurrentSkinId);
  		  mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, (isRedTeam ? "jambe1_red_" : "jambe1_blue_" ) + mCurrentSkinId);
  		  mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, (isRedTeam ? "jambe2_red_" : "jambe2_blue_" ) + mCurrentSkinId);
        
        // Hands get per-skin team frames only from skin 13, so skin 12 keeps the shared team
        // hands.
        if (mCurrentSkinId >= 13)
        {
          mTempAnimation.SwapBoneTexture(HAND_1, KNIGHTS, MAIN_1_1, mReplaceAtlasName, (isRedTeam ? "main1_red_" : "main1_blue_" ) + mCurrentSkinId);
	  		  mTempAnimation.SwapBoneTexture(HAND_2, KNIGHTS, MAIN_2_1, mReplaceAtlasName, (isRedTeam ? "main2_red_" : "main2_blue_" ) + mCurrentSkinId);
        }
      }

  	}
    if (mCurrentSkinId == 13)
    {
      FXSpawner.Instance.RequestFX(EFX.GOLD_KNIGHT_FX.Name, transform.position + new Vector3(0,1,0)).transform.parent = gameObject.transform;
    }
    
    // Juggernaut frames are not reapplied here; they stay as SwapSkinTextures set them.
    SwapWeaponTextures();

    if (mCurrentSkinId >= 10)
    {
      SwapWeaponTexturesForNewAtlas();
    }
  }
  
  /// <summary>
  /// Puts the horse frame on the mount bone and replaces both legs and feet with the "empty" frame
  /// on both animations. HideMount restores the legs.
  /// </summary>
  public void ShowHorse()
  {
  	for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
		// The mount bone is matched on its "empty" frame and given "horse" from the replacement
		// atlas.
		mTempAnimation.SwapBoneTexture(HORSE_STR, KNIGHTS, EMPTY, mReplaceAtlasName, HORSE_MIN_STR);
  		// Legs and feet are swapped to "empty", so while mounted the knight's own legs are
  		// replaced by that frame.
  		mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, EMPTY);
  		mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, EMPTY);
  		mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, EMPTY);
  		// The second foot swap matches on PIED_2_1, the frame FOOT_2 is built with.
  		mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, EMPTY);
  	}
  }
  

  
  /// <summary>
  /// Horse and unicorn share one hide routine, since both use the same mount bone.
  /// </summary>
  public void HideHorse()
  {
  	HideMount();
  }
  
  public void HideUnicorn()
  {
  	HideMount();
  }
  
  /// <summary>
  /// Clears the mount bone and gives the legs and feet back a normal frame. Which frame depends on
  /// team game mode, team and skin. Because it reads mTeamId, it should follow ChangeTeamVisual in
  /// team games.
  /// </summary>
  protected void HideMount()
  {
  	// Same red test as ChangeTeamVisual, so an unset team (-1) counts as blue.
  	bool isRedTeam = mTeamId == 2;
  
    for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
  		// The mount bone is set to "empty2" rather than restored.
  		mTempAnimation.SwapBoneTexture(HORSE_STR, KNIGHTS, EMPTY, mReplaceAtlasName, EMPTY2);
      
      // In team games, skins other than blue skin 1 get the red "_4" or blue "_1" legs. This does not
      // reproduce the team-coloured legs that ChangeTeamVisual gives to skins from 12, so hiding
      // the mount shows the generic team legs for those skins.
      if (DataManager.Instance.CurrentMap.teamGame)
      {
      // Skin 1 outside the red team goes back to the prefab's own frames instead of being swapped,
      // because its frames are the original ones.
      if (mCurrentSkinId == 1 && !isRedTeam)
  		{
  		 	mTempAnimation.RestoreBoneTexture(LEG_1);
  			mTempAnimation.RestoreBoneTexture(LEG_2);
  			mTempAnimation.RestoreBoneTexture(FOOT_1);
  			mTempAnimation.RestoreBoneTexture(FOOT_2);
  		}
  		else
  		{
  			mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, isRedTeam ? JAMBE_1_4 : JAMBE_1_1);
  			mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, isRedTeam ? JAMBE_2_4 : JAMBE_2_1);
  			mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, isRedTeam ? PIED_1_4 : PIED_1_1);
  			mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, isRedTeam ? PIED_2_4 : PIED_2_1);
  		}
  		}
  		else
  		{
  			// Outside team games, skin 1 is restored to the prefab frames and every other skin
  			// gets its per-skin frames, for example skin 7 gives "pied1_7".
  			if (mCurrentSkinId == 1)
  			{
  				mTempAnimation.RestoreBoneTexture(LEG_1);
  				mTempAnimation.RestoreBoneTexture(LEG_2);
  				mTempAnimation.RestoreBoneTexture(FOOT_1);
  				mTempAnimation.RestoreBoneTexture(FOOT_2);
  			}
  			else
  			{
  				mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, JAMBE_1_PREFIX + mCurrentSkinId);
  				mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, JAMBE_2_PREFIX + mCurrentSkinId);
  				mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, PIED_1_PREFIX + mCurrentSkinId);
  				mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, PIED_2_PREFIX + mCurrentSkinId);
  			}
  		}
  	}
  }
  
  /// <summary>
  /// Only swaps the mount bone to "unicorn". Unlike ShowHorse it leaves the legs and feet as they
  /// are.
  /// </summary>
  public void ShowUnicorn()
  {
  	for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
  		mTempAnimation.SwapBoneTexture(HORSE_STR, KNIGHTS, EMPTY, mReplaceAtlasName, UNICORN);
  	}
  }
  
  /// <summary>
  /// Replaces the body frames used in the four minigun clips with the juggernaut set for the
  /// current skin. The swap applies per clip, so other clips keep the normal body.
  /// </summary>
  private void SwapJuggernautTextures()
  {
    // Clip indices are read from mAnimation only and reused for the shadow. This works because
    // both instances come from the same prefab and share clip order.
    int[] lIndex = new int[] {mAnimation.GetAnimationClipIndex(IDLE_MINIGUN), mAnimation.GetAnimationClipIndex(WALK_MINIGUN), mAnimation.GetAnimationClipIndex(NEW_MINIGUN), mAnimation.GetAnimationClipIndex(MINIGUN)};

    for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
      for (int j = 0; j < lIndex.Length; j++)
      {
          // Hand1 carries the gun in these clips. Both arms match the single JUGGER_BRAS_1 frame
          // and receive the same replacement, for example "jugger_bras_11".
          mTempAnimation.SwapAnimationBoneTexture(lIndex[j], HAND_1, KNIGHTS, JUGGER_GUN_1, mReplaceAtlasName, JUGGER_GUN_PREFIX + mCurrentSkinId);
          mTempAnimation.SwapAnimationBoneTexture(lIndex[j], TORSO, KNIGHTS, JUGGER_TORSE_1, mReplaceAtlasName, JUGGER_TORSE_PREFIX + mCurrentSkinId);
          mTempAnimation.SwapAnimationBoneTexture(lIndex[j], FEATHER, KNIGHTS, JUGGER_PLUME_1, mReplaceAtlasName, JUGGER_PLUME_PREFIX + mCurrentSkinId);
          mTempAnimation.SwapAnimationBoneTexture(lIndex[j], ARM_1, KNIGHTS, JUGGER_BRAS_1, mReplaceAtlasName, JUGGER_BRAS_PREFIX + mCurrentSkinId);
          mTempAnimation.SwapAnimationBoneTexture(lIndex[j], ARM_2, KNIGHTS, JUGGER_BRAS_1, mReplaceAtlasName, JUGGER_BRAS_PREFIX + mCurrentSkinId);
          
          // Only skins 11 and 13 have juggernaut head and leg frames; other skins keep the
          // prefab's minigun head and legs.
          if (mCurrentSkinId == 11 || mCurrentSkinId == 13)
          {
              mTempAnimation.SwapAnimationBoneTexture(lIndex[j], HEAD, KNIGHTS, JUGGER_TETE, mReplaceAtlasName, JUGGER_TETE_PREFIX + mCurrentSkinId);
              mTempAnimation.SwapAnimationBoneTexture(lIndex[j], LEG_1, KNIGHTS, JUGGER_JAMBE1, mReplaceAtlasName, JUGGER_JAMBE1_PREFIX + mCurrentSkinId);
              mTempAnimation.SwapAnimationBoneTexture(lIndex[j], LEG_2, KNIGHTS, JUGGER_JAMBE2, mReplaceAtlasName, JUGGER_JAMBE2_PREFIX + mCurrentSkinId);
          }
          
          // Shoulders are swapped for every skin from 11; lower skins keep the shared minigun
          // shoulder frame.
          if (mCurrentSkinId >= 11)
          {
             mTempAnimation.SwapAnimationBoneTexture(lIndex[j], SHOULDERS, KNIGHTS, JUGGER_EPAULE, mReplaceAtlasName, JUGGER_EPAULE_PREFIX + mCurrentSkinId);
          }
      }
    }
  }
  
  /// <summary>
  /// Puts the base per-skin body frames back on both animations. Skin 1 is reset with one
  /// whole-animation RestoreTextures call, while other skins swap head, shoulders, torso, legs,
  /// feet and (from 10) arms. Feather, hands, cape and weapons are not touched on that swap path.
  /// </summary>
  public virtual void ResetFFATextures()
  {
    for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
    
  		if (mCurrentSkinId == 1)
  		{
  			// Skin 1's frames are the prefab's own, so restoring the whole animation is enough
  			// instead of swapping bone by bone.
  			mTempAnimation.RestoreTextures();
  		}
  		else
  		{
  			// Same names as in SwapSkinTextures, for example skin 4 gives "torse_4".
  			mTempAnimation.SwapBoneTexture(HEAD, KNIGHTS, TETE_1, mReplaceAtlasName, TETE_PREFIX + mCurrentSkinId); 
        mTempAnimation.SwapBoneTexture(SHOULDERS, KNIGHTS, EPAULE_1, mReplaceAtlasName, EPAULE_PREFIX + mCurrentSkinId);
  			mTempAnimation.SwapBoneTexture(TORSO, KNIGHTS, TORSE_1, mReplaceAtlasName, TORSE_PREFIX + mCurrentSkinId);
  			mTempAnimation.SwapBoneTexture(LEG_1, KNIGHTS, JAMBE_1_1, mReplaceAtlasName, JAMBE_1_PREFIX + mCurrentSkinId);
  			mTempAnimation.SwapBoneTexture(LEG_2, KNIGHTS, JAMBE_2_1, mReplaceAtlasName, JAMBE_2_PREFIX + mCurrentSkinId);
  			mTempAnimation.SwapBoneTexture(FOOT_1, KNIGHTS, PIED_1_1, mReplaceAtlasName, PIED_1_PREFIX + mCurrentSkinId);
  			mTempAnimation.SwapBoneTexture(FOOT_2, KNIGHTS, PIED_2_1, mReplaceAtlasName, PIED_2_PREFIX + mCurrentSkinId);
        
        if (mCurrentSkinId == 10)
        {
          mTempAnimation.SwapBoneTexture(ARM_1, KNIGHTS, BRAS_1, mReplaceAtlasName, BRAS_1);
          mTempAnimation.SwapBoneTexture(ARM_2, KNIGHTS, BRAS_2, mReplaceAtlasName, BRAS_2);
        }
        else if (mCurrentSkinId >= 11)
  			{
  				mTempAnimation.SwapBoneTexture(ARM_1, KNIGHTS, BRAS_1, mReplaceAtlasName, BRAS_1_PREFIX + mCurrentSkinId);
  				mTempAnimation.SwapBoneTexture(ARM_2, KNIGHTS, BRAS_2, mReplaceAtlasName, BRAS_2_PREFIX + mCurrentSkinId);
  			}
  		}
    }
  }
  
  /// <summary>
  /// Sets the boomerang, bomb and medic gun frames in their four clips each, using team colours in
  /// team games and skin frames otherwise. The three index arrays line up by position, so j picks
  /// the matching Idle, Walk, New or bare clip in each.
  /// </summary>
  private void SwapWeaponTextures()
  {
    // Clip order in every array is Idle, Walk, New, then the bare name. Loop counts use
    // lBoomerangIndex.Length, so all arrays must keep four entries.
    int[] lBoomerangIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleBoomerang"), mAnimation.GetAnimationClipIndex("WalkBoomerang"), mAnimation.GetAnimationClipIndex("NewBoomerang"), mAnimation.GetAnimationClipIndex("Boomerang")};
    int[] lBombIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleBombSpawner"), mAnimation.GetAnimationClipIndex("WalkBombSpawner"), mAnimation.GetAnimationClipIndex("NewBombSpawner"), mAnimation.GetAnimationClipIndex("BombSpawner")};
    int[] lProtectGunIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleMedicGun"), mAnimation.GetAnimationClipIndex("WalkMedicGun"), mAnimation.GetAnimationClipIndex("NewMedicGun"), mAnimation.GetAnimationClipIndex("MedicGun")};
    for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
  		for (int j = 0; j < lBoomerangIndex.Length; j++)
  		{
  		  // In team games, boomerang and bomb use red "_4" for team 2 and "_1" for anyone else,
  		  // whatever the skin.
  		  if (DataManager.Instance.CurrentMap.teamGame)
        {
          string lBoomerangTexture = "boomerang_1";
          string lBombTexture = "bombe_1";

          if (mTeamId == 2)
          {
            lBoomerangTexture = "boomerang_4";
            lBombTexture = "bombe_4";
          }

            mTempAnimation.SwapAnimationBoneTexture(lBoomerangIndex[j], WEAPON_PART, KNIGHTS, "boomerang_1", mReplaceAtlasName, lBoomerangTexture);
            mTempAnimation.SwapAnimationBoneTexture(lBombIndex[j], WEAPON_PART, KNIGHTS, "bombe_1", mReplaceAtlasName, lBombTexture);
            // The medic gun takes the raw team id, for example team 2 gives "protect_gun_2".
            mTempAnimation.SwapAnimationBoneTexture(lProtectGunIndex[j], WEAPON_PART, KNIGHTS, "protect_gun_1", mReplaceAtlasName, "protect_gun_" + mTeamId);
        }
        else
        {
            // Outside team games the skin decides instead, for example skin 6 gives "boomerang_6".
            // The medic gun is not swapped on this path.
            mTempAnimation.SwapAnimationBoneTexture(lBoomerangIndex[j], WEAPON_PART, KNIGHTS, "boomerang_1", mReplaceAtlasName, "boomerang_" + mCurrentSkinId);
            mTempAnimation.SwapAnimationBoneTexture(lBombIndex[j], WEAPON_PART, KNIGHTS, "bombe_1", mReplaceAtlasName, "bombe_" + mCurrentSkinId);
        }
      }
    }
  }
  
  /// <summary>
  /// Only called for skins from 10, so mReplaceAtlasName is always Knights2 here. It repeats the
  /// team and skin weapon swaps from SwapWeaponTextures and, outside team games, also moves four
  /// more weapons to Knights2.
  /// </summary>
  private void SwapWeaponTexturesForNewAtlas()
  {
      int[] lRailGunIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleRailGun"), mAnimation.GetAnimationClipIndex("WalkRailGun"), mAnimation.GetAnimationClipIndex("NewRailGun"), mAnimation.GetAnimationClipIndex("RailGun")};
      int[] lCrossbowIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleCrossbow"), mAnimation.GetAnimationClipIndex("WalkCrossbow"), mAnimation.GetAnimationClipIndex("NewCrossbow"), mAnimation.GetAnimationClipIndex("Crossbow")};
      int[] lLightningStaffIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleLightningStaff"), mAnimation.GetAnimationClipIndex("WalkLightningStaff"), mAnimation.GetAnimationClipIndex("NewLightningStaff"), mAnimation.GetAnimationClipIndex("LightningStaff")};
      int[] lCannonIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleCannon"), mAnimation.GetAnimationClipIndex("WalkCannon"), mAnimation.GetAnimationClipIndex("NewCannon"), mAnimation.GetAnimationClipIndex("Cannon")};
      int[] lBoomerangIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleBoomerang"), mAnimation.GetAnimationClipIndex("WalkBoomerang"), mAnimation.GetAnimationClipIndex("NewBoomerang"), mAnimation.GetAnimationClipIndex("Boomerang")};
      int[] lBombIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleBombSpawner"), mAnimation.GetAnimationClipIndex("WalkBombSpawner"), mAnimation.GetAnimationClipIndex("NewBombSpawner"), mAnimation.GetAnimationClipIndex("BombSpawner")};
      int[] lProtectGunIndex = new int[] {mAnimation.GetAnimationClipIndex("IdleMedicGun"), mAnimation.GetAnimationClipIndex("WalkMedicGun"), mAnimation.GetAnimationClipIndex("NewMedicGun"), mAnimation.GetAnimationClipIndex("MedicGun")};
      
      for (int i = 0; i < 2; i++)
  		  {
  		  		mTempAnimation = mAnimation;
  		  		if (i == 1)
  		  			mTempAnimation = mShadow;
  		  	
  		  		for (int j = 0; j < lRailGunIndex.Length; j++)
  		  		{
  		  		    // The team-game branch matches SwapWeaponTextures and leaves the rail gun,
  		  		    // crossbow, lightning staff and cannon frames unchanged.
  		  		    if (DataManager.Instance.CurrentMap.teamGame)
                  {
                      string lBoomerangTexture = "boomerang_1";
                      string lBombTexture = "bombe_1";

                      if (mTeamId == 2)
                      {
                        lBoomerangTexture = "boomerang_4";
                        lBombTexture = "bombe_4";
                      }

                      mTempAnimation.SwapAnimationBoneTexture(lProtectGunIndex[j], WEAPON_PART, KNIGHTS, "protect_gun_1", mReplaceAtlasName, "protect_gun_" + mTeamId);
                      mTempAnimation.SwapAnimationBoneTexture(lBoomerangIndex[j], WEAPON_PART, KNIGHTS, "boomerang_1", mReplaceAtlasName, lBoomerangTexture);
                      mTempAnimation.SwapAnimationBoneTexture(lBombIndex[j], WEAPON_PART, KNIGHTS, "bombe_1", mReplaceAtlasName, lBombTexture);
                  }
                  else
                  {
                      // Same frame name on both sides: the bone keeps its frame but now draws it
                      // from the Knights2 atlas.
                      mTempAnimation.SwapAnimationBoneTexture(lRailGunIndex[j], WEAPON_PART, KNIGHTS, "death_ray_small", mReplaceAtlasName, "death_ray_small");
                      mTempAnimation.SwapAnimationBoneTexture(lCrossbowIndex[j], WEAPON_PART, KNIGHTS, "crossbow", mReplaceAtlasName, "crossbow");
                      mTempAnimation.SwapAnimationBoneTexture(lLightningStaffIndex[j], WEAPON_PART, KNIGHTS, "lightning_staff", mReplaceAtlasName, "lightning_staff");
                      mTempAnimation.SwapAnimationBoneTexture(lCannonIndex[j], WEAPON_PART, KNIGHTS, "ripper", mReplaceAtlasName, "ripper");
                      mTempAnimation.SwapAnimationBoneTexture(lBoomerangIndex[j], WEAPON_PART, KNIGHTS, "boomerang_1", mReplaceAtlasName, "boomerang_" + mCurrentSkinId);
                      mTempAnimation.SwapAnimationBoneTexture(lBombIndex[j], WEAPON_PART, KNIGHTS, "bombe_1", mReplaceAtlasName, "bombe_" + mCurrentSkinId);
                  }
  		  		}
  		  }
  }
  
  /// <summary>
  /// Sets the sword frame in the four sword clips on both animations from the upgrade level. Level
  /// 1 is the base sword, level 2 "sword_longue", and any other value, including 0 or negative,
  /// falls to the last branch with "sword_mega". Skin 12 replaces all three with crystal swords.
  /// </summary>
  public void SetSwordVisual(int aSwordLevel)
  {
  	for (int i = 0; i < 2; i++)
  {
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  		
  		
  	
      if (aSwordLevel == 1)
      {
          // Skin 12 is tested before the general from-10 case, so it gets its own sword frame
          // rather than the Knights2 copy of the base sword.
          if (mCurrentSkinId == 12)
         {
             string lSwordTexture = "CrystalSword_1";
             // In team games the team id is appended, for example team 2 gives "CrystalSword_1_2";
             // otherwise the name stays "CrystalSword_1".
             if (DataManager.Instance.CurrentMap.teamGame)
                 lSwordTexture = lSwordTexture + "_" + mTeamId;
  		    mTempAnimation.SwapAnimationBoneTexture("IdleSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("WalkSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("NewSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("Sword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
          }
          else if (mCurrentSkinId >= 10)
          {
  		    // Skins from 10 other than 12 keep the "sword_big" frame but take it from Knights2.
  		    mTempAnimation.SwapAnimationBoneTexture("IdleSword", WEAPON_PART, KNIGHTS, "sword_big", KNIGHTS2, "sword_big");
  		    mTempAnimation.SwapAnimationBoneTexture("WalkSword", WEAPON_PART, KNIGHTS, "sword_big", KNIGHTS2, "sword_big");
  		    mTempAnimation.SwapAnimationBoneTexture("NewSword", WEAPON_PART, KNIGHTS, "sword_big", KNIGHTS2, "sword_big");
  		    mTempAnimation.SwapAnimationBoneTexture("Sword", WEAPON_PART, KNIGHTS, "sword_big", KNIGHTS2, "sword_big");
          }
  		  else
  		  {
  		    // Skins below 10 go back to the prefab's base sword in each clip, undoing any earlier
  		    // upgrade swap.
  		    mTempAnimation.RestoreAnimationBoneTexture("IdleSword", WEAPON_PART);
  		    mTempAnimation.RestoreAnimationBoneTexture("WalkSword", WEAPON_PART);
  		    mTempAnimation.RestoreAnimationBoneTexture("NewSword", WEAPON_PART);
  		    mTempAnimation.RestoreAnimationBoneTexture("Sword", WEAPON_PART);
  		  }
  		}
  	  else if (aSwordLevel == 2)
  		{
          // Level 2: skin 12 follows the same crystal naming with "_2", and every other skin gets
          // "sword_longue" from the skin's atlas.
          if (mCurrentSkinId == 12)
         {
             string lSwordTexture = "CrystalSword_2";
             if (DataManager.Instance.CurrentMap.teamGame)
                 lSwordTexture = lSwordTexture + "_" + mTeamId;
  		    mTempAnimation.SwapAnimationBoneTexture("IdleSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("WalkSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("NewSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("Sword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
          }
          else
          {
  		    mTempAnimation.SwapAnimationBoneTexture("IdleSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_longue");
  		    mTempAnimation.SwapAnimationBoneTexture("WalkSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_longue");
  		    mTempAnimation.SwapAnimationBoneTexture("NewSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_longue");
  		    mTempAnimation.SwapAnimationBoneTexture("Sword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_longue");
          }
  		}
  		else
  		{
          // Every level other than 1 and 2 lands here.
          if (mCurrentSkinId == 12)
         {
             string lSwordTexture = "CrystalSword_3";
             if (DataManager.Instance.CurrentMap.teamGame)
                 lSwordTexture = lSwordTexture + "_" + mTeamId;
  		    mTempAnimation.SwapAnimationBoneTexture("IdleSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("WalkSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("NewSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
  		    mTempAnimation.SwapAnimationBoneTexture("Sword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, lSwordTexture);
          }
          else
          {
  		  mTempAnimation.SwapAnimationBoneTexture("IdleSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_mega");
  		  mTempAnimation.SwapAnimationBoneTexture("WalkSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_mega");
  		  mTempAnimation.SwapAnimationBoneTexture("NewSword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_mega");
  		  mTempAnimation.SwapAnimationBoneTexture("Sword", WEAPON_PART, KNIGHTS, "sword_big", mReplaceAtlasName, "sword_mega");
          }
  		}
    }
  }
  
  /// <summary>
  /// Sets the bow frame in the four bow clips on both animations. Level 1 is the base bow; any
  /// other level gives "superbow" from the skin's atlas.
  /// </summary>
  public void SetBowVisual(int aBowLevel)
  {
  	for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;
  	
      if (aBowLevel == 1)
      {
          // Skins from 10 keep "bow2" but take it from Knights2, so level 1 matches the rest of
          // their atlas.
          if (mCurrentSkinId >= 10)
          {
  		    mTempAnimation.SwapAnimationBoneTexture("IdleBow", WEAPON_PART, KNIGHTS, "bow2", KNIGHTS2, "bow2");
  		    mTempAnimation.SwapAnimationBoneTexture("WalkBow", WEAPON_PART, KNIGHTS, "bow2", KNIGHTS2, "bow2");
  		    mTempAnimation.SwapAnimationBoneTexture("NewBow", WEAPON_PART, KNIGHTS, "bow2", KNIGHTS2, "bow2");
  		    mTempAnimation.SwapAnimationBoneTexture("Bow", WEAPON_PART, KNIGHTS, "bow2", KNIGHTS2, "bow2");
          }
  		  else
  		  {
  		    // Skins below 10 restore the prefab's bow in each clip, undoing an earlier "superbow".
  		    mTempAnimation.RestoreAnimationBoneTexture("IdleBow", WEAPON_PART);
  		    mTempAnimation.RestoreAnimationBoneTexture("WalkBow", WEAPON_PART);
  		    mTempAnimation.RestoreAnimationBoneTexture("NewBow", WEAPON_PART);
  		    mTempAnimation.RestoreAnimationBoneTexture("Bow", WEAPON_PART);
  		  }
  		}
  		else
  		{
  		// Any level other than 1, including 0, reaches this branch.
  		mTempAnimation.SwapAnimationBoneTexture("IdleBow", WEAPON_PART, KNIGHTS, "bow2", mReplaceAtlasName, "superbow");
  		mTempAnimation.SwapAnimationBoneTexture("WalkBow", WEAPON_PART, KNIGHTS, "bow2", mReplaceAtlasName, "superbow");
  		mTempAnimation.SwapAnimationBoneTexture("NewBow", WEAPON_PART, KNIGHTS, "bow2", mReplaceAtlasName, "superbow");
  		mTempAnimation.SwapAnimationBoneTexture("Bow", WEAPON_PART, KNIGHTS, "bow2", mReplaceAtlasName, "superbow");
  		}
    }
  }
  
  /// <summary>
  /// Sets the drill frame in the four drill clips on both animations. Level 1 is the base drill;
  /// any other level gives "drill_big_base2" from the skin's atlas.
  /// </summary>
  public void SetDrillVisual(int aDrillLevel)
  {
  	for (int i = 0; i < 2; i++)
  	{
  		mTempAnimation = mAnimation;
  		if (i == 1)
  			mTempAnimation = mShadow;

  		if (aDrillLevel == 1)
  		{
  		    // Skins from 10 keep "drill_big_base" but take it from Knights2; lower skins restore
  		    // the prefab frame.
  		    if (mCurrentSkinId >= 10)
            {
  			  mTempAnimation.SwapAnimationBoneTexture(IDLE_DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, KNIGHTS2, DRILL_BIG_BASE);
  			  mTempAnimation.SwapAnimationBoneTexture(WALK_DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, KNIGHTS2, DRILL_BIG_BASE);
  			  mTempAnimation.SwapAnimationBoneTexture(NEW_DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, KNIGHTS2, DRILL_BIG_BASE);
  			  mTempAnimation.SwapAnimationBoneTexture(DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, KNIGHTS2, DRILL_BIG_BASE);
            }
  			else
  			{
  				mTempAnimation.RestoreAnimationBoneTexture(IDLE_DRILL_ANIM, WEAPON_PART);
  				mTempAnimation.RestoreAnimationBoneTexture(WALK_DRILL_ANIM, WEAPON_PART);
  				mTempAnimation.RestoreAnimationBoneTexture(NEW_DRILL_ANIM, WEAPON_PART);
  				mTempAnimation.RestoreAnimationBoneTexture(DRILL_ANIM, WEAPON_PART);
  			}
  		}
  		else
  		{
  			// Every level other than 1 swaps to DRILL_BIG_BASE_2, which undoes a level-1 restore
  			// if called later.
  			mTempAnimation.SwapAnimationBoneTexture(IDLE_DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, mReplaceAtlasName, DRILL_BIG_BASE_2);
  			mTempAnimation.SwapAnimationBoneTexture(WALK_DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, mReplaceAtlasName, DRILL_BIG_BASE_2);
  			mTempAnimation.SwapAnimationBoneTexture(NEW_DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, mReplaceAtlasName, DRILL_BIG_BASE_2);
  			mTempAnimation.SwapAnimationBoneTexture(DRILL_ANIM, WEAPON_PART, KNIGHTS, DRILL_BIG_BASE, mReplaceAtlasName, DRILL_BIG_BASE_2);
  		}
    }
  }

  /// <summary>
  /// Visible skin instance; null until SetVisibleSkin has run.
  /// </summary>
  public GameObject CurrentSkin
  {
    get { return mCurrentSkin; }
  }

  /// <summary>
  /// Shadow BoneAnimation; null until SetVisibleSkin has run.
  /// </summary>
  public SmoothMoves.BoneAnimation Shadow
  {
    get { return mShadow; }
  }
}
