/*
 * An influence entry with a number and a description; Clone returns a copy with no subscribers.
 */
using System;

namespace AFC
{
	public class InfluenceScheme: DescriptedAutomatAttribute, ICloneable
	{
		public InfluenceScheme(int z, string description): base(z, description){}

		#region ICloneable Members

		public object Clone()
		{
			return new InfluenceScheme(Value, Description);
		}

		#endregion
	}
}
