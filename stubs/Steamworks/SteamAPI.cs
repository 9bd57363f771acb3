// Stand-in for the Steamworks platform service (Steamworks.NET): SteamAPI and the callback dispatch; plain, all in this process.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		static readonly List<Action> sQueue = new List<Action>();
		static ulong sLastCall;
		internal static bool Initialized;

		static SteamAPI() { UnityEngine.Engine.Resetting += () => { sQueue.Clear(); Initialized = false; }; }

		/// <summary>
		/// Init always succeeds in this stub, unlike the real SteamAPI.Init, which returns false
		/// when the Steam client is not running or the app cannot be initialised.
		/// </summary>
		public static bool Init() { Initialized = true; return true; }
		public static void Shutdown() { Initialized = false; }

		// Runs what was queued before this call; anything a handler queues waits for the next call.
		public static void RunCallbacks()
		{
			Action[] batch = sQueue.ToArray();
			sQueue.Clear();
			foreach (Action a in batch) a();
		}

		internal static void Later(Action a) { sQueue.Add(a); }
		internal static void Post<T>(T data) { sQueue.Add(() => Callback<T>.Dispatch(data)); }
		internal static SteamAPICall_t Call<T>(T data, Action before = null)
		{
			SteamAPICall_t call = new SteamAPICall_t(++sLastCall);
			sQueue.Add(() => { if (before != null) before(); CallResult<T>.Dispatch(call, data); });
			return call;
		}
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<Callback<T>> sAll = new List<Callback<T>>();
		readonly DispatchDelegate mFunc;

		static Callback() { UnityEngine.Engine.Resetting += sAll.Clear; }

		public Callback(DispatchDelegate func) { mFunc = func; sAll.Add(this); }
		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
		public void Unregister() { sAll.Remove(this); }

		internal static void Dispatch(T data)
		{
			foreach (Callback<T> c in sAll.ToArray())
				if (sAll.Contains(c)) c.mFunc(data);
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		static readonly List<CallResult<T>> sPending = new List<CallResult<T>>();
		APIDispatchDelegate mFunc;
		SteamAPICall_t mCall;

		static CallResult() { UnityEngine.Engine.Resetting += sPending.Clear; }

		public CallResult(APIDispatchDelegate func = null) { mFunc = func; }
		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

		// One call at a time, as the real one: a new Set replaces the call waited for.
		public void Set(SteamAPICall_t call, APIDispatchDelegate func = null)
		{
			if (func != null) mFunc = func;
			mCall = call;
			if (!sPending.Contains(this)) sPending.Add(this);
		}

		internal static void Dispatch(SteamAPICall_t call, T data)
		{
			foreach (CallResult<T> c in sPending.ToArray())
			{
				if (c.mCall.m_SteamAPICall != call.m_SteamAPICall) continue;
				sPending.Remove(c);
				c.mCall = SteamAPICall_t.Invalid;
				if (c.mFunc != null) c.mFunc(data, false);
			}
		}
	}
}
