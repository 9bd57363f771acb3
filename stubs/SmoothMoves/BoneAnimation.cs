// Stand-in for the SmoothMoves bone animation library (SmoothMoves.BoneAnimation): plain; it holds the
// playing clip, colours, texture swaps and attachments, and passes Play/CrossFade/Stop on to the
// object's Animation component. Clips the code names are made on first use (in the Animation too,
// with the engine's default clip length, unless the host added them).
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	[System.Serializable]
	public class AnimationClipSM
	{
		public string animationName;
		public float fps = 30f;
	}

	[RequireComponent(typeof(Animation))]
	public class BoneAnimation : MonoBehaviour
	{
		public List<AnimationClipSM> mAnimationClips = new List<AnimationClipSM>();
		public bool updateColors;
		public Color mMeshColor = Color.white;
		public readonly Dictionary<string, Color> boneColors = new Dictionary<string, Color>();
		// bone -> "atlas/texture", and "<clip index>/<bone>" -> "atlas/texture" for one clip.
		public readonly Dictionary<string, string> boneTextures = new Dictionary<string, string>();
		public readonly Dictionary<string, string> animationBoneTextures = new Dictionary<string, string>();
		public string playingClip;

		public AnimationClipSM this[int index]
		{
			get { while (mAnimationClips.Count <= index) mAnimationClips.Add(new AnimationClipSM { animationName = "" }); return mAnimationClips[index]; }
		}

		public int GetAnimationClipIndex(string clipName)
		{
			int i = mAnimationClips.FindIndex(c => c.animationName == clipName);
			if (i >= 0) return i;
			mAnimationClips.Add(new AnimationClipSM { animationName = clipName });
			return mAnimationClips.Count - 1;
		}

		public void Play(string clipName)
		{
			Animation a = Clip(clipName);
			if (a != null) a.Play(clipName);
		}

		Animation Clip(string clipName)
		{
			GetAnimationClipIndex(clipName);
			playingClip = clipName;
			Animation a = GetComponent<Animation>();
			if (a != null && a[clipName] == null) a.AddClip(new AnimationClip { name = clipName }, clipName);
			return a;
		}

		public void CrossFade(string clipName) { CrossFade(clipName, 0.3f); }

		public void CrossFade(string clipName, float fadeLength)
		{
			Animation a = Clip(clipName);
			if (a != null) a.CrossFade(clipName, fadeLength);
		}

		public void Stop()
		{
			playingClip = null;
			Animation a = GetComponent<Animation>();
			if (a != null) a.Stop();
		}

		public bool IsPlaying(string clipName) { return playingClip == clipName; }

		public void SetMeshColor(Color color) { mMeshColor = color; }
		public void SetBoneColor(string boneName, Color color, float blendingWeight) { boneColors[boneName] = color; }

		public void SwapBoneTexture(string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture)
		{
			boneTextures[boneName] = newAtlas + "/" + newTexture;
		}

		public void SwapAnimationBoneTexture(string clipName, string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture)
		{
			SwapAnimationBoneTexture(GetAnimationClipIndex(clipName), boneName, originalAtlas, originalTexture, newAtlas, newTexture);
		}

		public void SwapAnimationBoneTexture(int clipIndex, string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture)
		{
			animationBoneTextures[clipIndex + "/" + boneName] = newAtlas + "/" + newTexture;
		}

		public void RestoreBoneTexture(string boneName) { boneTextures.Remove(boneName); }
		public void RestoreAnimationBoneTexture(string clipName, string boneName) { animationBoneTextures.Remove(GetAnimationClipIndex(clipName) + "/" + boneName); }
		public void RestoreTextures() { boneTextures.Clear(); animationBoneTextures.Clear(); }

		// The bone is the child object of that name below this one.
		public Transform GetBoneTransform(string boneName) { return Find(transform, boneName); }

		static Transform Find(Transform t, string boneName)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (c.name == boneName) return c;
				c = Find(c, boneName);
				if (c != null) return c;
			}
			return null;
		}

		// Parents the transform to the bone (to this object when the placeholder has no such bone).
		public void AttachTransform(Transform t, string boneName)
		{
			Transform bone = GetBoneTransform(boneName);
			t.parent = bone != null ? bone : transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
		}
	}
}
