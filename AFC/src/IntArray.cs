/*
 * List of ints that raises Changed after every mutation, letting a state's influence list notify
 * its owner. ToString(add) prefixes each number and joins them with ", ": [1, 2] with "z" gives
 * "z1, z2", and an empty list gives "". ToArray returns a new array.
 */
using System;
using System.Collections;

namespace AFC
{
	public class IntArray: ChangeEventRaiser, IEnumerable
	{
		ArrayList m_Array;

		public IntArray(params int[] val)
		{
			m_Array=new ArrayList(val);
		}

		public int Count
		{
			get
			{
				return m_Array.Count;
			}
		}
		public override string ToString()
		{
			return ToString("");
		}

		public string ToString(string add)
		{
			string res="";
			foreach(int i in m_Array)
				if(res=="")
					res+=add+i.ToString();
				else
					res+=", "+add+i.ToString();

			return res;
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return m_Array.GetEnumerator ();
		}

		#endregion

		public void RemoveAt(int index)
		{
			m_Array.RemoveAt(index);
			Changed();
		}

		public void Remove(int val)
		{
			m_Array.Remove (val);
			Changed();
		}

		public int Add(int val)
		{
			int res=m_Array.Add (val);
			Changed();
			return res;
		}

		public int[] ToArray ()
		{
			return (int[])m_Array.ToArray(typeof(int));
		}

		public bool Contains(int val)
		{
			return m_Array.Contains(val);
		}

		public int this[int index]
		{
			get
			{
				return (int)m_Array[index];
			}
			set
			{
				m_Array[index]=value;
				Changed();
			}
		}
	}
}
