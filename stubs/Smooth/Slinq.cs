// Stand-in for the Smooth.Foundations library (Smooth.Slinq, Smooth.Delegates): the LINQ-like queries the game calls,
// run for real over any IEnumerable<T>, with the optional extra parameter passed to the delegates.
using System.Collections.Generic;
using Smooth.Delegates;

namespace Smooth.Delegates
{
	public delegate void DelegateAction<T>(T _1);
	public delegate void DelegateAction<T1, T2>(T1 _1, T2 _2);
	public delegate R DelegateFunc<T, R>(T _1);
	public delegate R DelegateFunc<T1, T2, R>(T1 _1, T2 _2);
}

namespace Smooth.Slinq.Context
{
	// The sequence a Slinq walks; it is copied when the query starts, so the source may change during ForEach.
	public sealed class EnumerableContext<T>
	{
		public readonly IEnumerable<T> Source;
		public EnumerableContext(IEnumerable<T> source) { Source = source ?? new T[0]; }
		public List<T> Snapshot() => new List<T>(Source);
	}
}

namespace Smooth.Slinq
{
	using Smooth.Slinq.Context;

	public static class Slinqable
	{
		public static Slinq<T> Slinq<T>(this IEnumerable<T> source) => new Slinq<T>(new EnumerableContext<T>(source));
	}

	public struct Slinq<T>
	{
		readonly EnumerableContext<T> mContext;
		public Slinq(EnumerableContext<T> context) { mContext = context; }

		List<T> Items => mContext.Snapshot();

		public void ForEach(DelegateAction<T> action) { foreach (var t in Items) action(t); }
		public void ForEach<P>(DelegateAction<T, P> action, P parameter) { foreach (var t in Items) action(t, parameter); }

		public T FirstOrDefault(DelegateFunc<T, bool> predicate) { foreach (var t in Items) if (predicate(t)) return t; return default(T); }
		public T FirstOrDefault<P>(DelegateFunc<T, P, bool> predicate, P parameter) { foreach (var t in Items) if (predicate(t, parameter)) return t; return default(T); }

		public bool Any(DelegateFunc<T, bool> predicate) { foreach (var t in Items) if (predicate(t)) return true; return false; }
		public bool Any<P>(DelegateFunc<T, P, bool> predicate, P parameter) { foreach (var t in Items) if (predicate(t, parameter)) return true; return false; }

		public bool All(DelegateFunc<T, bool> predicate) { foreach (var t in Items) if (!predicate(t)) return false; return true; }

		public bool Contains(T item) { var eq = EqualityComparer<T>.Default; foreach (var t in mContext.Source) if (eq.Equals(t, item)) return true; return false; }

		public Slinq<U> Select<U>(DelegateFunc<T, U> selector)
		{
			var list = new List<U>();
			foreach (var t in Items) list.Add(selector(t));
			return new Slinq<U>(new EnumerableContext<U>(list));
		}

		public List<T> ToList() => Items;
	}
}
