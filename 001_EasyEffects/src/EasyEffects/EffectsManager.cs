/*
 * Singleton component that owns the effect lifecycle. GetEffect takes an effect from mPool and
 * initializes it; DelayEffect queues it, StartEffect registers it, Update steps it every frame,
 * and ReturnEffect removes it and pools it again. Two lists hold the state: delayed effects
 * waiting on a countdown, and active effects being updated. Both add paths skip an effect that is
 * already in the list, so an active effect is updated once per manager Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EasyEffects
{
    public class EffectsManager : SimpleSingleton<EffectsManager>
    {
        private List<AbstractEffect> mActiveEffects;
        private List<AbstractEffect> mDelayedEffects;
        public EffectsPool mPool;

        /// <summary>
        /// Every other method uses these fields, so none of them may be called before Unity has run
        /// Awake.
        /// </summary>
        void Awake()
        {
            mPool = new EffectsPool();
            mActiveEffects = new List<AbstractEffect>();
            mDelayedEffects = new List<AbstractEffect>();
        }

        public List<AbstractEffect> GetEffectsAffectingGameObject(GameObject aAffected)
        {
            List<AbstractEffect> aEffects = new List<AbstractEffect>();
            // Walks from newest to oldest, so the result lists the most recently registered effect
            // first. Delayed effects are not included.
            for (int i = mActiveEffects.Count - 1; i >= 0; i--)
            {
                if (mActiveEffects[i].AffectedGameObject == aAffected)
                {
                    aEffects.Add(mActiveEffects[i]);
                }
            }
            return aEffects;
        }

        public List<T> GetEffectsOfTypeAffectingGameObject<T>(GameObject aAffected) where T : AbstractEffect
        {
            List<T> aEffects = new List<T>();
            for (int i = mActiveEffects.Count - 1; i >= 0; i--)
            {
                // The is test also matches subclasses, so asking for AbstractPositionEffect
                // returns moves, shakes and kickbacks alike.
                if (mActiveEffects[i].AffectedGameObject == aAffected && mActiveEffects[i] is T)
                {
                    aEffects.Add((T)mActiveEffects[i]);
                }
            }
            return aEffects;
        }

        public T GetEffect<T>(GameObject aAffected) where T : AbstractEffect, new()
        {
            // The effect comes from the pool and is then given its target. Callers fill in
            // duration and easing afterwards and must still start it.
            T aEffect = mPool.Get<T>();
            aEffect.Initialize(aAffected);
            return aEffect;
        }

        public T GetEffect<T>() where T : AbstractEffect, new()
        {
            // For effects with no object (tweens, waits, queues); Initialize marks them managed.
            return GetEffect<T>(null);
        }

        public void ReturnEffect<T>(T aEffect) where T : AbstractEffect
        {
            // Dispose clears the target, the leftover loop count and the callback before the
            // effect leaves both lists, so the pooled object carries nothing into its next use.
            aEffect.Dispose();
            StopEffect(aEffect);
            mPool.Return(aEffect);
        }

        public void DelayEffect(AbstractEffect aEffect)
        {
            if (!ListContains(mDelayedEffects, aEffect))
            {
                mDelayedEffects.Add(aEffect);
            }
        }

        public void StartEffect(AbstractEffect aEffect)
        {
            if (!ListContains(mActiveEffects, aEffect))
            {
                mActiveEffects.Add(aEffect);
            }
        }

        public void StopEffect(AbstractEffect aEffect)
        {
            mActiveEffects.Remove(aEffect);
            mDelayedEffects.Remove(aEffect);
        }

        void Update()
        {
            // Delayed effects go first: one whose countdown ends this frame is started, joins the
            // active list, and gets its first Update in the same frame.
            UpdateDelayedEffects();
            UpdateActiveEffects();
        }

        void UpdateActiveEffects()
        {
            // Walks backwards, since effects may finish and remove themselves during Update.
            for (int i = mActiveEffects.Count - 1; i >= 0; i--)
            {
                mActiveEffects[i].Update();
            }
        }

        void UpdateDelayedEffects()
        {
            // Walks backwards, so removing the current entry does not skip the next one.
            for (int i = mDelayedEffects.Count - 1; i >= 0; i--)
            {
                AbstractEffect aEffect = mDelayedEffects[i];
                // Time.deltaTime follows Time.timeScale, so delays pause with the game, while
                // running effects are timed in unscaled time.
                aEffect.DelayValue = aEffect.DelayValue - Time.deltaTime;
                if (aEffect.DelayValue <= 0)
                {
                    mDelayedEffects.Remove(aEffect);
                    aEffect.Start();
                }
            }
        }

        bool ListContains(List<AbstractEffect> aList, AbstractEffect aEffect)
        {
            int aListCount = aList.Count;
            for (int i = 0; i < aListCount; i++)
            {
                // Compares references, because AbstractEffect defines no equality of its own.
                if (aList[i] == aEffect)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
