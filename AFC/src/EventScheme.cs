/*
 * An event entry with a number and a description; Clone returns a copy with no subscribers.
 */
using System;

namespace AFC
{
	public class EventScheme: DescriptedAutomatAttribute, ICloneable
	{
		public EventScheme(int e, string description): base(e, description){}

		#region ICloneable Members

		public object Clone()
		{
			return new EventScheme(Value, Description);
		}

		#endregion
	}
}
