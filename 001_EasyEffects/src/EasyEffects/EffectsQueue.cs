/*
 * Plays a list of effects one after another as a single effect. Create gets the queue from the
 * manager's pool, copies the given effects and marks each as not handled by the manager. Start
 * starts the first effect unregistered, with its OnFinished pointing back here. Each finish moves
 * that effect to the finished list and starts the next, until the queue finishes itself. Only the
 * current effect is updated, from the queue's own Update, and Dispose returns every held effect to
 * the manager.
 */
using System.Collections.Generic;
using EasyEffects;
using UnityEngine;

namespace EasyEffects
{
    public class EffectsQueue : AbstractEffect
    {
        protected List<AbstractEffect> mEffects = new List<AbstractEffect>();
        protected List<AbstractEffect> mFinishedEffects = new List<AbstractEffect>();
        protected AbstractEffect mCurrentEffect;

        public EffectsQueue()
        {
        }

        public override AbstractEffect Start( bool aNeedsRegistration )
        {
            base.Start( aNeedsRegistration );

            // Finished effects were appended in play order and all of them come before the pending
            // ones, so inserting them at the front restores the original order for a replay.
            mEffects.InsertRange( 0, mFinishedEffects );
            mFinishedEffects.Clear();

            if(mEffects.Count > 0)
            {
                mCurrentEffect = mEffects[0];
                // Started unregistered, because the queue calls its Update rather than the
                // manager. The callback is set first, as in OnCurrentEffectFinished.
                mCurrentEffect.OnFinished = OnCurrentEffectFinished;
                mCurrentEffect.Start( false );
            }

            return this;
        }

        void OnCurrentEffectFinished()
        {
            mEffects.Remove( mCurrentEffect );
            mFinishedEffects.Add( mCurrentEffect );

            if(mEffects.Count > 0)
            {
                mCurrentEffect = mEffects[0];
                mCurrentEffect.OnFinished = OnCurrentEffectFinished;
                mCurrentEffect.Start( false );
            }
            else
            {
                // The last effect is done, so the queue finishes and passes on its own
                // HandledByEffectsManager flag.
                Finish( HandledByEffectsManager );
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            for(int i = 0, count = mEffects.Count; i < count; i++)
            {
                SimpleSingleton<EffectsManager>.Instance.ReturnEffect( mEffects[i] );
            }

            for(int i = 0, count = mFinishedEffects.Count; i < count; i++)
            {
                SimpleSingleton<EffectsManager>.Instance.ReturnEffect( mFinishedEffects[i] );
            }

            mEffects.Clear();
            mFinishedEffects.Clear();
            mCurrentEffect = null;
        }

        public override void Update()
        {
            if (mFinished)
                return;

            // A fresh or disposed queue started with no effects has no current effect, so it
            // finishes on its next update.
            if (mCurrentEffect == null)
                Finish();
            else
                mCurrentEffect.Update();
        }

        public static EffectsQueue Create(params AbstractEffect[] aEffectsQueue)
        {
            EffectsQueue t = SimpleSingleton<EffectsManager>.Instance.GetEffect<EffectsQueue>();
            t.mEffects = new List<AbstractEffect>( aEffectsQueue );

            for(int i = 0; i < t.mEffects.Count; i++)
            {
                // The children are driven by this queue, not by the manager.
                t.mEffects[i].HandledByEffectsManager = false;
            }

            return t;
        }
    }
}
