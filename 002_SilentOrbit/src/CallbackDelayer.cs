/*
 * Runs named callbacks once, after a delay counted in real time, which timeScale does not slow.
 * Scheduling again under a name that is still pending replaces the earlier call. Update runs in
 * two passes: it collects the names that are due, then runs them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Smooth.Collections;
using Smooth.Slinq;

public class CallbackDelayer : MonoBehaviour {

    /// <summary>
    /// Maps each name to its callback and the realtimeSinceStartup moment at which it becomes due.
    /// </summary>
    private Dictionary<string, STuple<Action, float>> mDelayedActions;

    private List<string> toRemove;

    private void Awake() {
        mDelayedActions = new Dictionary<string, STuple<Action, float>>();
        toRemove = new List<string>();
    }

    public void DelayFunction(string aName, Action aCallback, float aTime) {
        STuple<Action, float> action = new STuple<Action, float>(aCallback, Time.realtimeSinceStartup + aTime);
        mDelayedActions[aName] = action;
    }

    public void ClearFunctionCall(string aName) {
        mDelayedActions.Remove(aName);
    }

    private void Update() {
        mDelayedActions.Slinq().ForEach(CheckForDelayCallback);
        // Due names are gathered first because invoking and removing entries while the dictionary
        // is being enumerated would break the enumeration.
        toRemove.Slinq().ForEach(RunDelayCallback);
        toRemove.Clear();
    }

    private void CheckForDelayCallback(KeyValuePair<string, STuple<Action, float>> keyValuePair) {
        if(keyValuePair.Value.item1 <= Time.realtimeSinceStartup) {
            toRemove.Add(keyValuePair.Key);
        }
    }

    private void RunDelayCallback(string aName) {
        STuple<Action, float> action;
        // A callback run earlier in this pass may clear or reschedule this name, so both its
        // presence and its due time are checked again. The entry is removed before invoking, so
        // the callback can reschedule itself under the same name.
        if(mDelayedActions.TryGetValue(aName, out action) && action.item1 <= Time.realtimeSinceStartup) {
            mDelayedActions.Remove(aName);
            action.item0();
        }
    }


}
