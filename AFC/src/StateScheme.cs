/*
 * A state entry holding the influences performed on entering it. Edits to that list are raised
 * again as the state's own Changed, so AutomatScheme adds any new influence numbers. Clone copies
 * the list.
 */
using System;

namespace AFC
{
	public class StateScheme: DescriptedAutomatAttribute, ICloneable
	{
		private IntArray m_Array;

		public IntArray Influences
		{
			get
			{
				return m_Array;
			}
		}

		public StateScheme (int y, string description, params int[] inf): base(y, description)
		{
			m_Array=new IntArray(inf);
			m_Array.OnChanged +=new ObjectChangedEventHandler(ArrayChanged);
		}

		protected void ArrayChanged(ChangeEventRaiser sender)
		{
			Changed();
		}

		#region ICloneable Members

		public object Clone()
		{
			return new StateScheme (Value, Description, m_Array.ToArray());
		}

		#endregion
	}
}
