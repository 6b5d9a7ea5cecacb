// Stand-in for UnityScript's runtime library (UnityScript.Lang.Array, UnityBuiltins) and the
// Boo.Lang.Runtime namespace that the decompiled scripts name in their usings.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	// UnityScript's growable untyped array; `new Array(n)` has n null slots.
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public Array() { }
		public Array(int length) { for (int i = 0; i < length; i++) items.Add(null); }
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public void Add(object value) { items.Add(value); }
		public void Clear() { items.Clear(); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(float value) { return (int)value; }
		public static int parseInt(string value)
		{
			int n;
			return int.TryParse(value == null ? "" : value.Trim(), out n) ? n : 0;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices { }
}
