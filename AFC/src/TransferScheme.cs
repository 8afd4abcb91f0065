using System;
using System.Collections;

namespace AFC
{
	/// <summary>
	/// Схема перехода из одного состояния в другое и воздействия на внешние устройства
	/// </summary>
	public class TransferScheme: DescriptedAutomatAttribute, ICloneable
	{
		private IntArray m_Inf;
		private IntArray m_YFrom;
        private int m_YTo;
        private ConditionNode m_ConditionTree;

        public ICollection UsedEvents { 
            get {
                return ConditionTree.UsedEvents;
            } 
        }

        public ICollection UsedVariables {
            get {
                return m_ConditionTree.UsedVariables;
            }
        }

        /// <summary>
        /// True when the transfer leaves from more than one state, e.g. yfrom {1, 2} gives Count 2.
        /// </summary>
        public bool IsGroupTransfer {
            get {
                return m_YFrom.Count > 1;
            }
        }

		/// <summary>
		/// Массив воздействий на внешние устройства
		/// </summary>
		public IntArray Influences {
			get {
				return m_Inf;
			}
		}

        /// <summary>
        /// Массив идентификаторов состояний, из которых этот переход
        /// </summary>
        public IntArray YFrom {
            get {
                return m_YFrom;
            }
        }

        /// <summary>
        /// Идентификатор состояние, в которое этот переход
        /// </summary>
        public int YTo
        {
            get
            {
                return m_YTo;
            }
            set
            {
                // Changed is raised on every assignment, even when the value is the same.
                m_YTo = value;
                Changed();
            }
        }


        /// <summary>
        /// Условие перехода
        /// </summary>
        public string Condition
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
                // The tree is rebuilt on each assignment, so it always matches the current
                // Description text.
                m_ConditionTree = new ConditionNode(Description);
                Changed();
            }
        }

        public ConditionNode ConditionTree {
            get {
                return m_ConditionTree;
            }
        }

		/// <summary>
		/// Создать схему перехода
		/// </summary>
		/// <param name="t">Номер перехода</param>
		/// <param name="yfrom">Исходное состояние</param>
		/// <param name="condition">Условие перехода</param>
		/// <param name="yto">id состояния, в которое переход</param>
		/// <param name="inf">Список номеров воздействий на внешние устройства</param>
		public TransferScheme(int t, int[] yfrom, string condition, int yto, params int[] inf): base(t, condition)
		{
			// The yfrom array is wrapped before validation, so an empty array throws here before
			// any handler is attached.
			m_YFrom = new IntArray(yfrom);
            CheckYFrom();
			// Any edit to the source-state list raises Changed and then re-validates; removing the
			// last source state throws after the change has already been reported.
			m_YFrom.OnChanged += new ObjectChangedEventHandler(MembersChanged);
            m_YTo = yto;
            // Assigned through the property so the condition tree is parsed from the text;
            // UsedEvents and UsedVariables depend on it.
            Condition = condition;
			// Influences are wrapped after the condition is set, so a parse failure leaves this
			// list unset.
			m_Inf = new IntArray(inf);
			m_Inf.OnChanged += new ObjectChangedEventHandler(MembersChanged);
		}

        public TransferScheme(int t, int yfrom, string condition, int yto, params int[] inf)
            : this(t, new int[] { yfrom }, condition, yto, inf)
        {
		}
		
		/// <summary>
		/// Changed is raised before the check, so listeners see an edit even if it leaves YFrom
		/// empty.
		/// </summary>
		protected void MembersChanged(ChangeEventRaiser sender) {
			Changed();
            CheckYFrom();
		}

        private void CheckYFrom() {
            if (m_YFrom.Count == 0)
                throw new InvalidYFromException(m_YFrom.ToArray(), "Некорректное значение начальных массива состояний");
        }

		
		#region ICloneable Members
		
		public object Clone()
		{
			// Arrays are copied through ToArray, so the clone gets its own lists and handlers.
			return new TransferScheme(this.Value, m_YFrom.ToArray(), this.Condition, this.m_YTo, m_Inf.ToArray());
		}
		#endregion
	}
}
