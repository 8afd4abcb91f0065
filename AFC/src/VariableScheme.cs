using System;

namespace AFC
{
	/// <summary>
	/// Схема входной переменной
	/// </summary>
	public class VariableScheme:DescriptedAutomatAttribute, ICloneable
	{
		/// <summary>
		/// Создать схему входной переменной
		/// </summary>
		/// <param name="x">Идентификатор входной переменной</param>
		/// <param name="description">Строковое описание входной переменной</param>
		public VariableScheme(int x, string description): base(x, description)
		{		
		}
		
		#region ICloneable Members
		
		public object Clone()
		{
			// The clone keeps the same identifier and description.
			return new VariableScheme(Value, Description);
		}
		#endregion
	}
}
