// Stand-in for Malee's ReorderableList: the inspector attribute and the serializable list type.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
	/// <summary>
	/// Every member passes straight through to the public List field array.
	/// </summary>
	public class ReorderableAttribute : PropertyAttribute
	{
	}

	[Serializable]
	public class ReorderableArray<T> : IEnumerable<T>
	{
		public List<T> array = new List<T>();

		public int Count
		{
			get { return array.Count; }
		}

		public T this[int index]
		{
			get { return array[index]; }
			set { array[index] = value; }
		}

		public void Add(T item)
		{
			array.Add(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return array.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
