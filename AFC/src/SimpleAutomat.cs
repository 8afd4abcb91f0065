namespace AFC
{
	/// <summary>
	/// Its own first input and output. By default claims no variables or influences, so Run
	/// throws unless a subclass overrides these or other calculators are added.
	/// </summary>
	public class SimpleAutomat: Automat, IInputVariableCalculator, IOutputInfluencePerformer
	{
		public SimpleAutomat (string name): base(name)
		{
			AddInput(this);
			AddOutput(this);
		}

		#region IVariableCalculator Members

		public virtual bool ImplementsVariable(int x, Automat automat)
		{
			return false;
		}

		public virtual bool CalculateVariable(int x, Automat automat, object eventContext, object automatContext)
		{
			throw new VariableNotImplementedException("Нереализовано вычисление входной переменной", x, this);
		}
		#endregion
		
		#region IInfluencePerformer Members
		
		public virtual bool ImplementsInfluence(int z, Automat automat)
		{
			return false;
		}
		
		public virtual void PerformInfluence(int z, Automat automat, object eventContext, object automatContext)
		{
			throw new InfluenceNotImplementedException ("Нереализовано выходное вздействие", z, this);
		}
		
		#endregion
	}
}
