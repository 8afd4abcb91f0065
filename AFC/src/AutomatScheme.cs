/*
 * Holds the static description of an automat: states, events, input variables, output influences
 * and transfers. Each kind sits in a SortedList keyed by its number, so enumeration runs in
 * ascending order. The scheme stays closed under reference: adding or editing a state or transfer,
 * or removing an item, creates default-described entries for every number still referenced. A
 * removed item that is still in use therefore reappears. Changes raise OnChanged through
 * ChangeEventRaiser, batched with SuppressEvents so one compound edit fires once.
 */
using System;
using System.Collections;

namespace AFC
{
	public class AutomatScheme : ChangeEventRaiser, ICloneable
	{
		private SortedList m_States;
		private SortedList m_Events;
		private SortedList m_Variables;
		private SortedList m_Influences;
		private SortedList m_Transfers;
		
		/// <summary>
		/// Start state number; the setter makes sure a state with this number exists.
		/// </summary>
		private int m_StartY;

		public int StartY
		{
			get
			{
				return m_StartY;

			}
			set
			{
				// Suppressed so that creating the state and changing StartY fire a single
				// OnChanged.
				SuppressEvents(true);
				m_StartY=value;
				if(!m_States.ContainsKey(StartY))
					AddState(StartY, "Без имени");
				Changed();
				SuppressEvents(false);
			}
		}

		public ICollection States
		{
			get
			{
				return m_States.Values;
			}
		}

		public ICollection Events
		{
			get
			{
				return m_Events.Values;
			}
		}

		public ICollection Variables
		{
			get
			{
				return m_Variables.Values;
			}
		}

		public ICollection Infuences
		{
			get
			{
				return m_Influences.Values;
			}
		}

		public ICollection Transfers
		{
			get
			{
				return m_Transfers.Values;
			}
		}

		#region Private Methods

		/// <summary>
		/// Subscribed to every added member. A member's change is forwarded as a scheme change, and
		/// an edited state or transfer is checked again so that new numbers in it get entries.
		/// </summary>
		protected void MembersChanged(ChangeEventRaiser sender)
		{
			Changed();
			if(sender is StateScheme)
				CheckState(sender as StateScheme);
			if(sender is TransferScheme)
				CheckTransfer(sender as TransferScheme);
		}

		protected void CheckState(StateScheme state)
		{
			foreach(int inf in state.Influences)
				if (!m_Influences.ContainsKey (inf)) 
					AddInfluence(inf, "Без имени");
		}

		protected void CheckTransfer(TransferScheme transfer)
		{
			foreach(int inf in transfer.Influences)
				if (!m_Influences.ContainsKey (inf)) 
					AddInfluence(inf, "Без имени");
			// A transfer references source states, the target state, influences, and the events
			// and variables in its condition; each missing one is created.
			foreach(int y in transfer.YFrom)
				if (!m_States.ContainsKey (y)) 
					AddState(y, "Без имени");
			if (!m_States.ContainsKey (transfer.YTo)) AddState(transfer.YTo, "Без имени");
			foreach(int e in transfer.UsedEvents )
				if (!m_Events.ContainsKey (e)) AddEvent(e, "Без имени");
			foreach(int x in transfer.UsedVariables )
				if (!m_Variables.ContainsKey (x)) AddVariable(x, "Без имени");
		}

		#endregion

		#region Public Methods

		#region StateScheme methods
		/// <summary>
		/// Indexer assignment replaces any state with the same number. CheckState then adds missing
		/// influences, and all of this raises one OnChanged.
		/// </summary>
		public StateScheme AddState(StateScheme state)
		{
			SuppressEvents(true);
			state.OnChanged+=new ObjectChangedEventHandler(MembersChanged);
			m_States[state.Value]=state;
			CheckState(state);
			Changed();
			SuppressEvents(false);
			return state;
		}

		/// <summary>
		/// Removing a state still used by a transfer re-creates it. With a transfer from 1 to 3,
		/// RemoveState(3) deletes state 3, and CheckTransfer adds it back with a default
		/// description.
		/// </summary>
		public void RemoveState(int y)
		{
			if(m_States.ContainsKey(y))
			{
				SuppressEvents(true);
				m_States.Remove(y);
				foreach(TransferScheme trans in Transfers)
					CheckTransfer(trans);
				Changed();
				SuppressEvents(false);
			}
		}

		public void RemoveState(StateScheme state)
		{
			RemoveState(state.Value);
		}

		public StateScheme AddState(int y, string description, params int[] inf)
		{
			return AddState (new StateScheme(y, description, inf));
		}

		public StateScheme FindState (int y)
		{
			return m_States[y] as StateScheme;
		}

		#endregion
		#region EventScheme methods

		/// <summary>
		/// No suppression is needed here, since only one Changed is raised.
		/// </summary>
		public EventScheme AddEvent(EventScheme ev)
		{
			ev.OnChanged+=new ObjectChangedEventHandler(MembersChanged);
			m_Events[ev.Value]=ev;
			Changed();
			return ev;
		}

		public void RemoveEvent(int e)
		{
			if(m_Events.ContainsKey(e))
			{
				SuppressEvents(true);
				m_Events.Remove(e);
				foreach(TransferScheme trans in Transfers)
					CheckTransfer(trans);
				Changed();
				SuppressEvents(false);
			}
		}

		public void RemoveEvent(EventScheme ev)
		{
			RemoveEvent(ev.Value);
		}

		public EventScheme AddEvent (int e, string description)
		{
			return AddEvent(new EventScheme(e, description));
		}

		public EventScheme FindEvent (int e)
		{
			return m_Events[e] as EventScheme;
		}

	#endregion
		#region VariableScheme methods
		public VariableScheme AddVariable(VariableScheme var)
		{
			var.OnChanged+=new ObjectChangedEventHandler(MembersChanged);
			m_Variables[var.Value]=var;
			Changed();
			return var;
		}

		/// <summary>
		/// The same re-creation rule as for states applies to variables used in transfer
		/// conditions.
		/// </summary>
		public void RemoveVariable(int x)
		{
			if(m_Variables.ContainsKey(x))
			{
				SuppressEvents(true);
				m_Variables.Remove(x);
				foreach(TransferScheme trans in Transfers)
					CheckTransfer(trans);
				Changed();
				SuppressEvents(false);
			}
		}

		public void RemoveVariable(VariableScheme var)
		{
			RemoveVariable(var.Value);
		}

		public VariableScheme AddVariable(int x, string description)
		{
			return AddVariable(new VariableScheme(x, description));
		}

		public VariableScheme FindVariable (int x)
		{
			return m_Variables[x] as VariableScheme;
		}

		#endregion
		#region InfluenceScheme methods
		public InfluenceScheme AddInfluence(InfluenceScheme inf)
		{
			inf.OnChanged+=new ObjectChangedEventHandler(MembersChanged);
			m_Influences[inf.Value]=inf;
			Changed();
			return inf;
		}

		/// <summary>
		/// Both transfers and states are checked again, since both reference influences.
		/// </summary>
		public void RemoveInfluence(int z)
		{
			if(m_Influences.ContainsKey(z))
			{
				SuppressEvents(true);
				m_Influences.Remove(z);
				foreach(TransferScheme trans in Transfers)
					CheckTransfer(trans);
				foreach(StateScheme state in States)
					CheckState(state);
				Changed();
				SuppressEvents(false);
			}
		}

		public void RemoveInfluence(InfluenceScheme inf)
		{
			RemoveInfluence(inf.Value);
		}

		public InfluenceScheme AddInfluence(int z, string description)
		{
			return AddInfluence(new InfluenceScheme(z, description));
		}

		public InfluenceScheme FindInfluence (int z)
		{
			return m_Influences[z] as InfluenceScheme;
		}

		#endregion
		#region TransferScheme methods
		public TransferScheme AddTransfer(TransferScheme transfer)
		{
			SuppressEvents(true);
			transfer.OnChanged+=new ObjectChangedEventHandler(MembersChanged);
			m_Transfers[transfer.Value]=transfer;
			CheckTransfer(transfer);
			Changed();
			SuppressEvents(false);
			return transfer;
		}

		/// <summary>
		/// No checks follow: entries the transfer caused to be created stay in the scheme.
		/// </summary>
		public void RemoveTransfer(int t)
		{
			if(m_Transfers.ContainsKey(t))
			{
				m_Transfers.Remove(t);
				Changed();
			}
		}

		public void RemoveTransfer (TransferScheme transfer)
		{
			RemoveTransfer(transfer.Value);
		}

		public TransferScheme AddTransfer(int t, int[] yfrom, string condition, int yto, params int[] inf)
		{
			return AddTransfer(new TransferScheme(t, yfrom, condition, yto, inf));
		}

		public TransferScheme AddTransfer(int t, int yfrom, string condition, int yto, params int[] inf)
		{
			return AddTransfer(new TransferScheme(t, yfrom, condition, yto, inf));
		}

		public TransferScheme FindTransfer (int t)
		{
			return m_Transfers[t] as TransferScheme;
		}

		/// <summary>
		/// Group transfers come first, then the rest, each part in ascending transfer number.
		/// Automat.run fires the first whose condition holds, so this order sets transfer priority.
		/// </summary>
		public ICollection FindTransfersFromY(int y)
		{
			ArrayList res=new ArrayList();
			ArrayList gres=new ArrayList();
			foreach(TransferScheme trans in m_Transfers.Values)
				if(trans.YFrom.Contains(y))
					if(trans.IsGroupTransfer)
						gres.Add(trans);
					else
						res.Add(trans);
			gres.AddRange(res);
			return gres;
		}
		#endregion
		#endregion
		#region ICloneable Members

		/// <summary>
		/// Each member is cloned into a new scheme, and the copy's OnChanged starts with no
		/// subscribers. Influences and variables are added first, so checks on the cloned states
		/// and transfers find them. Events come after transfers, so any event CheckTransfer created
		/// with a default description is then replaced by the cloned one. The start state made by
		/// the constructor is overwritten by its clone.
		/// </summary>
		public object Clone()
		{
			AutomatScheme scheme=new AutomatScheme(StartY);
			foreach(InfluenceScheme inf in Infuences)
				scheme.AddInfluence(inf.Clone() as InfluenceScheme);
			foreach(VariableScheme var in Variables)
				scheme.AddVariable(var.Clone() as VariableScheme);
			foreach(StateScheme state in States)
				scheme.AddState (state.Clone () as StateScheme);
			foreach(EventScheme ev in Events)
				scheme.AddEvent (ev.Clone() as EventScheme);
			foreach(TransferScheme trans in Transfers)
				scheme.AddTransfer(trans.Clone() as TransferScheme);
			return scheme;
		}
		
		#endregion

		/// <summary>
		/// The lists must exist before StartY is assigned, because its setter adds the start state;
		/// a new scheme therefore always holds that state.
		/// </summary>
		public AutomatScheme(int startY)
		{
			m_States=new SortedList();
			m_Events=new SortedList();
			m_Variables=new SortedList();
			m_Influences=new SortedList();
			m_Transfers=new SortedList();
			StartY=startY;
		}
	}
}
