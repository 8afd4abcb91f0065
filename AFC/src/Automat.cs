/*
 * Runs an event-driven state machine described by an AutomatScheme. Run takes an event number, and
 * run picks the first transfer out of the current state y whose condition tree holds. It performs
 * that transfer's influences through the registered output performers and moves y to the target
 * state. Conditions read input variables through X, which asks the registered calculators and,
 * depending on CalculationMode, recomputes, caches or precomputes them per event. Each step is
 * reported to every logger, and each automat registers with the AutomatDispatcher under a unique
 * name on construction and unregisters in Dispose.
 */
using System;
using System.Collections;

namespace AFC
{
	public partial class Automat: IDisposable
	{
		#region Fields

		/// <summary>
		/// Opaque object passed on to every calculator and performer call next to the event
		/// context; the constructor sets it to null and this class only passes it along.
		/// </summary>
		protected object m_AutomatContext;
		private string m_Name;
		private AutomatScheme m_Scheme;
		private ArrayList m_Loggers;
		private ArrayList m_Input;
		private ArrayList m_Output;
		/// <summary>
		/// Context of the event being processed; Run sets it, and it reaches calculators and
		/// performers until the next Run.
		/// </summary>
		private object m_LastEventContext;
		/// <summary>
		/// Per-event table from variable number to bool, cleared at the start of each Run; Cached
		/// mode fills it as variables are computed, and PreCalculated mode fills it before the
		/// step.
		/// </summary>
		private Hashtable m_VariableValues;
		private CalculationMode m_CalculationMode;
		/// <summary>
		/// Set by the first Run and never cleared; once true, scheme changes no longer move y to
		/// StartY.
		/// </summary>
		private bool m_Started = false;
		/// <summary>
		/// True only while Run fills the precalculated table, so that X computes values instead of
		/// reading the table it is filling.
		/// </summary>
		private bool m_PreCalculating = false;
		/// <summary>
		/// Current state number.
		/// </summary>
		protected int y;

		#endregion

		#region Properties
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public bool Started
		{
			get
			{
				return m_Started;
			}
		}

		public AutomatScheme Scheme
		{
			get
			{
				return m_Scheme;
			}
			set
			{
				// Assigning the current scheme again returns early, so SchemeChanged is never
				// subscribed twice to one scheme.
				if(m_Scheme==value) 
					return;
				AutomatScheme oldScheme=m_Scheme;
				// Unsubscribing from the old scheme before the swap keeps its later edits from
				// reaching this automat.
				if(Scheme!=null)
					Scheme.OnChanged-=new ObjectChangedEventHandler(SchemeChanged);
				m_Scheme = value;
				if(Scheme!=null)
					Scheme.OnChanged+=new ObjectChangedEventHandler(SchemeChanged);
				// Loggers get the old and the new scheme; FollowStartY then moves y to the new
				// StartY if no event has run yet.
				foreach(ILogger logger in m_Loggers)
					logger.SchemeChanged (this, oldScheme, m_Scheme);
				FollowStartY();
			}
		}

		public CalculationMode CalculationMode
		{
			get
			{
				return m_CalculationMode;
			}
			set
			{
				// No equality check is made: loggers are told even when the mode is set to its
				// current value.
				CalculationMode oldValue=m_CalculationMode;
				m_CalculationMode = value;
				foreach(ILogger logger in m_Loggers)
					logger.CalculationModeChanged(this, oldValue, value);
			}
		}

		public int Y
		{
			get
			{
				return y;
			}
		}

		#endregion

		#region Public Methods

		public Automat(string name, AutomatScheme scheme, ILogger[] loggers, IInputVariableCalculator[] input, IOutputInfluencePerformer[] output)
		{
			// Initial state, matching the default scheme's start state 1; the Scheme assignment
			// below moves y to the scheme's StartY through FollowStartY.
			y=1;
			m_VariableValues=new Hashtable();

			m_Loggers=new ArrayList(loggers);
			m_Input=new ArrayList(input);
			m_Output=new ArrayList(output);
			m_AutomatContext=null;

			// The Scheme setter runs here, so loggers receive SchemeChanged, and possibly
			// FirstYChanged, before AutomatCreated.
			if(scheme!=null)
				Scheme=scheme;
			else
				Scheme=new AutomatScheme(1);

			if(name!=null)
				m_Name = name;

			// The dispatcher returns a free variant of the requested name; for example "door"
			// becomes "door-1" when "door" is taken.
			m_Name = AutomatDispatcher.CreateInstance().GetUniqueName(name);
			
			// Registration must follow naming, because the dispatcher keys automats by Name.
			AutomatDispatcher.CreateInstance().RegisterAutomat(this);

			foreach(ILogger logger in m_Loggers)
				logger.AutomatCreated(this);
		}

		public Automat (string name): this(name, null)
		{
		}

		public Automat (string name, AutomatScheme scheme): this(name, scheme, new ILogger[0], new IInputVariableCalculator[0], new IOutputInfluencePerformer[0])
		{
		}

		public bool Run(int e)
		{
			return Run(e, null);
		}

		public bool Run(int e, object eventContext)
		{
			// An unknown event number is added to the scheme with a default description before
			// m_Started is set.
			if(Scheme.FindEvent(e)==null)
				Scheme.AddEvent(e, "Без имени");
			m_Started=true;
			foreach(ILogger logger in m_Loggers)
				logger.EventRaised (this, e, eventContext);
			// The previous event's values are dropped before precalculation or the step fills the
			// table again.
			m_VariableValues.Clear();
			m_LastEventContext=eventContext;

			// Every variable the scheme lists is evaluated before any transfer is checked. A
			// variable missing from the scheme throws VariableNotPreCalculatedException on first
			// use in the step, but X has added it to the scheme by then, so the next Run
			// precalculates it.
			if(m_CalculationMode==CalculationMode.PreCalculated)
			{
				foreach(ILogger logger in m_Loggers)
					logger.PreCalculationStarted (this);
				m_PreCalculating=true;
				foreach(VariableScheme varScheme in Scheme.Variables)
					m_VariableValues[varScheme.Value]=X(varScheme.Value);
				m_PreCalculating=false;
				foreach(ILogger logger in m_Loggers)
					logger.PreCalculationFinished (this, m_VariableValues);
			}

			// Kept so that loggers can be told which state the event started from.
			int oldY=y;
			bool res=run(e);
			if(Scheme.FindState(y)==null)
				Scheme.AddState(y, "Без имени", new int[0]);
			foreach(ILogger logger in m_Loggers)
				logger.EventProcessingFinished (this, e, oldY, res);
			// True when a transfer fired and false when none applied; in the false case y is
			// unchanged.
			return res;
		}

		public void AddLogger(ILogger logger)
		{
			// Every logger in the list, the new one included, is told about the addition.
			if(logger!=null)
				m_Loggers.Add(logger);
			foreach(ILogger _logger in m_Loggers)
				_logger.LoggerAdded(this, logger);
		}

		public void RemoveLogger(ILogger logger)
		{
			// ArrayList.Remove drops the first equal entry; the removed logger is no longer in the
			// list, so it is not notified.
			m_Loggers.Remove(logger);
			foreach(ILogger _logger in m_Loggers)
				_logger.LoggerRemoved (this, logger);
		}

		/// <summary>
		/// X asks calculators in insertion order, so an earlier calculator that claims a variable
		/// shadows later ones.
		/// </summary>
		public void AddInput(IInputVariableCalculator input)
		{
			if(input!=null)
				m_Input.Add(input);
			foreach(ILogger logger in m_Loggers)
				logger.InputAdded (this, input);
		}

		public void RemoveInput(IInputVariableCalculator input)
		{
			m_Input.Remove(input);
			foreach(ILogger logger in m_Loggers)
				logger.InputRemoved (this, input);
		}

		public void AddOutput(IOutputInfluencePerformer output)
		{
			// Z asks performers in insertion order; the first one that claims an influence
			// performs it.
			if(output!=null)
				m_Output.Add(output);
			foreach(ILogger logger in m_Loggers)
				logger.OutputAdded (this, output);
		}

		public void RemoveOutput(IOutputInfluencePerformer output)
		{
			m_Output.Remove(output);
			foreach(ILogger logger in m_Loggers)
				logger.OutputRemoved (this, output);
		}

		#endregion

		#region IDispose Members

		public void Dispose()
		{
			// Loggers hear of destruction while the dispatcher still holds this automat.
			foreach(ILogger logger in m_Loggers)
				logger.AutomatDestroyed(this);
			// After a first Dispose the name is gone from the dispatcher, so a second Dispose
			// throws AutomatNotFoundException.
			AutomatDispatcher.CreateInstance().UnregisterAutomat(this);
			if(Scheme!=null)
				Scheme.OnChanged-=new ObjectChangedEventHandler(SchemeChanged);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Tries transfers in the order FindTransfersFromY gives, with group transfers first. The
		/// first transfer whose condition holds fires, and later ones are not checked. Returns
		/// false when the scheme is null or no condition holds.
		/// </summary>
		protected virtual bool run (int e)
		{
			if(m_Scheme!=null)
			{
				ICollection transfers=m_Scheme.FindTransfersFromY(Y);
				foreach(TransferScheme trans in transfers)
				{
					foreach(ILogger logger in m_Loggers)
						logger.TransferCheckingStarted (this, trans.Value);

					// Evaluation may call X, which can throw; the exception then leaves Run with y
					// unchanged.
					if(CalculateCondition(trans.ConditionTree, e))
					{
						foreach(ILogger logger in m_Loggers)
							logger.TransferRealizationStarted (this, trans.Value);

						// If an influence throws, the transfer stops partway with y still at the
						// source state.
						foreach(int z in trans.Influences)
							Z(z);

						foreach(ILogger logger in m_Loggers)
							logger.TransferRealizationFinished (this, trans.Value);
						// y is set before the entry influences run, so performers see the new
						// state through Y.
						y=trans.YTo;
						StateScheme state=m_Scheme.FindState(trans.YTo);
						// Entry influences run only when the target state has any. A target the
						// scheme does not list yet has none; Run adds it after the step.
						if(state!=null && state.Influences.Count>0)
						{
							foreach(ILogger logger in m_Loggers)
								logger.StateEnteringStarted (this, y);

							foreach(int z in state.Influences)
								Z(z);
						}
						return true;
					}
					foreach(ILogger logger in m_Loggers)
						logger.TransferCheckingFailed (this, trans.Value);
				}
				return false;
			}
			else
				return false;
		}
		
		/// <summary>
		/// Reads an input variable. In Cached mode each variable is computed at most once per
		/// event. In PreCalculated mode it is read from the table filled by Run, which computes it
		/// there. Otherwise it is computed on every call. The first calculator that claims the
		/// variable wins.
		/// </summary>
		protected bool X(int x)
		{
			if(Scheme.FindVariable(x)==null)
				Scheme.AddVariable(x, "Без имени");
			bool varValue;

			foreach(ILogger logger in m_Loggers)
				logger.InputVariableAsked (this, x);
			
			if(CalculationMode==CalculationMode.Cached && m_VariableValues.ContainsKey(x))
			{
				varValue=(bool)m_VariableValues[x];
				foreach(ILogger logger in m_Loggers)
					logger.CashedValueReturned (this, x, varValue);
				return varValue;
			}
			else if(CalculationMode==CalculationMode.PreCalculated && !m_PreCalculating)
			{
				if(m_VariableValues.ContainsKey (x))
				{
					varValue = (bool)m_VariableValues[x];
					foreach(ILogger logger in m_Loggers)
						logger.PreCalculatedValueReturned (this, x, varValue);
					return varValue;
				}
				else
					throw new VariableNotPreCalculatedException("Не выислена PreCalculated входная переменная", x, this);
			}
			else
			{
				foreach(IInputVariableCalculator input in m_Input)
					if(input.ImplementsVariable (x, this))
					{
						foreach(ILogger logger in m_Loggers)
							logger.VariableCalculationStarted(this, x);
						varValue = input.CalculateVariable(x, this, m_LastEventContext, m_AutomatContext);
						// записываем значения переменных при Cached mode
						if(CalculationMode==CalculationMode.Cached)
							m_VariableValues[x]=varValue;
						foreach(ILogger logger in m_Loggers)
							logger.VariableCalculationFinished(this, x, varValue);

						return varValue;
					}
				throw new VariableNotImplementedException("Отсутствует реализация входной переменной", x, this);
			}
		}

		/// <summary>
		/// Unknown influence numbers are first added to the scheme. Performers are asked in
		/// insertion order; the first that claims z performs it and the rest are skipped. If none
		/// claims it, InfluenceNotImplementedException is thrown.
		/// </summary>
		protected void Z(int z)
		{
			if(Scheme.FindInfluence(z)==null)
				Scheme.AddInfluence(z, "Без имени");
			foreach(ILogger logger in m_Loggers)
				logger.OutputInfluenceCalled(this, z);
			foreach(IOutputInfluencePerformer output in m_Output)
				if(output.ImplementsInfluence(z, this))
				{
					output.PerformInfluence (z, this, m_LastEventContext, m_AutomatContext);
					foreach(ILogger logger in m_Loggers)
						logger.OutputInfluenceFinished(this, z);
					return;
				}
			throw new InfluenceNotImplementedException ("отсутствует реализация выходного воздействия", z, this);
		}
		/// <summary>
		/// Evaluates a parsed condition tree against event e; a leaf is a variable read through X
		/// or a test e == Value.
		/// </summary>
		protected bool CalculateCondition(ConditionNode condition, int e)
		{
			if(condition.ConditionType==ConditionType.ValueCondition)
			{
				bool res;

				if(condition.ValueNodeType==ValueNodeType.Variable)
					res=this.X(condition.Value);
				else
					res=(e==condition.Value);

				if(condition.NegValue)
					return !res;
				else
					return res;
			}
			else if(condition.ConditionType==ConditionType.AndCondition)
				return (CalculateCondition(condition.Left, e) && CalculateCondition (condition.Right, e))!=condition.NegValue;
			else if(condition.ConditionType==ConditionType.OrCondition)
				return (CalculateCondition(condition.Left, e) || CalculateCondition (condition.Right, e))!=condition.NegValue;

			else
				return false;
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Handler for the scheme's OnChanged; the same scheme is passed as both old and new,
		/// marking a change of contents rather than a swap.
		/// </summary>
		protected void SchemeChanged(ChangeEventRaiser sender)
		{
			foreach(ILogger logger in m_Loggers)
				logger.SchemeChanged(this, Scheme, Scheme);
			FollowStartY();
		}

		// The current state follows the scheme's start state, whether a scheme is assigned or its
		// StartY changes, only before the first event; after Run it is kept.
		private void FollowStartY()
		{
			// The y != StartY check keeps FirstYChanged from firing when nothing moves.
			if(!m_Started && Scheme!=null && y!=Scheme.StartY)
			{
				int oldY=y;
				y=Scheme.StartY;
				foreach(ILogger logger in m_Loggers)
					logger.FirstYChanged (this, oldY, y);
			}
		}
		#endregion
	}
}
