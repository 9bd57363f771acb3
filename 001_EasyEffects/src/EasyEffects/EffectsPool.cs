/*
 * Keeps effects for reuse in one first-in-first-out queue per concrete runtime type, creating each
 * queue on first request. Get hands out a queued instance, or builds a new one when that type's
 * queue is empty. Return files an effect under its actual runtime type, so Get<T> finds it only
 * when T is exactly that type.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace EasyEffects
{
    public class EffectsPool
    {
        protected Dictionary<System.Type, Queue<AbstractEffect>> mUnusedEffects;

        public EffectsPool()
        {
            mUnusedEffects = new Dictionary<System.Type, Queue<AbstractEffect>>();
        }

        public T Get<T>() where T : AbstractEffect, new()
        {
            Queue<AbstractEffect> effectsPoolForT = GetQueueForType( typeof( T ) );

            if (effectsPoolForT.Count == 0)
                return new T();
            else
                return effectsPoolForT.Dequeue() as T;
        }

        public void Return<T>(T aEffect) where T : AbstractEffect
        {
            Queue<AbstractEffect> effectsPoolForT = GetQueueForType( aEffect.GetType() );
            effectsPoolForT.Enqueue( aEffect );
        }

        protected Queue<AbstractEffect> GetQueueForType(System.Type aType)
        {
            Queue<AbstractEffect> effectsPoolForT = null;

            if (mUnusedEffects.TryGetValue( aType, out effectsPoolForT ) == false)
            {
                effectsPoolForT = new Queue<AbstractEffect>();
                mUnusedEffects.Add( aType, effectsPoolForT );
            }

            return effectsPoolForT;
        }
    }
}
