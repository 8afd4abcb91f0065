/*
 * Parses a condition string such as "x1&!(e2|x3)" into a binary tree. The root is the loosest
 * operator, each side is parsed recursively, and a leaf names a variable (x) or an event (e),
 * possibly negated. UsedEvents and UsedVariables list the numbers the tree refers to, which
 * AutomatScheme uses to create missing entries.
 */
using System;
using System.Collections;

namespace AFC
{
	public class ConditionNode
	{
		private ConditionNode m_Left;
		private ConditionNode m_Right;
		private int m_Value;
		private ConditionType m_ConditionType;
		private bool m_NegValue;
		private ValueNodeType m_ValueNodeType;

		/// <summary>
		/// Keeps order, with the items of a first, then the new items of b.
		/// </summary>
		private ICollection JoinUnique(ICollection a, ICollection b)
		{
			ArrayList res=new ArrayList(a);
			foreach (int elem in b)
				if(!res.Contains(elem))
					res.Add(elem);
			return res;
		}
		/// <summary>
		/// For And and Or nodes both Left and Right are set, so the recursion reaches every leaf.
		/// </summary>
		public ICollection UsedEvents
		{
			get
			{
				if(ConditionType==ConditionType.ValueCondition)
					if(ValueNodeType==ValueNodeType.Event)
						return new int[1] { m_Value };
					else
						return m_EmptyArr;
				else
					return JoinUnique (Left.UsedEvents, Right.UsedEvents);
			}
		}

		public ICollection UsedVariables
		{
			get
			{
				if(ConditionType==ConditionType.ValueCondition)
					if(ValueNodeType==ValueNodeType.Variable)
						return new int[1] { m_Value };
					else
						return m_EmptyArr;
				else
					return JoinUnique (Left.UsedVariables, Right.UsedVariables);
			}
		}
		public ConditionNode Left
		{
			get
			{
				return m_Left;
			}
		}

		public ConditionNode Right
		{
			get
			{
				return m_Right;
			}
		}

		public ConditionType ConditionType
		{
			get
			{
				return m_ConditionType;
			}
		}

		public int Value
		{
			get
			{
				return m_Value;
			}
		}

		public bool NegValue
		{
			get
			{
				return m_NegValue;
			}
		}

		public ValueNodeType ValueNodeType
		{
			get
			{
				return m_ValueNodeType;
			}
		}

		public ConditionNode(string condition)
		{
			try
			{
				// Each bracket level counts 2, so an '&' at bracket+1 ranks between an '|' at its
				// own level and an '|' one level deeper.
				int bracket=0; // счетчик относительной "скобочности"
				int group_op=-1;
				int group_priority=0xFFFF;

				ConditionType opType=ConditionType.ValueCondition;

				for(int i=0; i<condition.Length; i++)
				{
					int priority=0xFFFF; // приоритет очередной операции (чем меньше число, тем приоритетнее 
					ConditionType opType_=ConditionType.ValueCondition;
					if(condition[i]=='(')
						bracket+=2;
					if(condition[i]==')')
						bracket-=2;
					if(condition[i]=='|')
					{
						priority=bracket;
						opType_=ConditionType.OrCondition;
					}
					
					if(condition[i]=='&')
					{
						priority=bracket+1;
						opType_=ConditionType.AndCondition;
					}
				
					// Strict < keeps the leftmost of equally loose operators. "x1&x2|e3" gives '&'
					// priority 1 and '|' priority 0, so the root is Or over "x1&x2" and "e3". In
					// "(x1|x2)&x3" the '|' gets 2 and the '&' gets 1, so the root is And. "a|b|c"
					// splits into "a" and "b|c".
					if(priority<group_priority)
					{
						group_op=i; 
						group_priority=priority;
						opType=opType_;
					}
				}
				m_ConditionType=opType;
				if(opType==ConditionType.ValueCondition)
				{
					// Any '!' in a leaf sets a single negation, however many there are: "!!x1" is
					// still negated.
					m_NegValue=!(condition.IndexOf("!")==-1);
					condition=condition.Replace("(", "");
					condition=condition.Replace(")", "");
					condition=condition.Replace("!", "");
					condition=condition.Replace(" ", "");

					// After stripping, anything not starting with 'x' is taken as an event.
					if(condition[0]=='x')
						m_ValueNodeType=ValueNodeType.Variable;
					else
						m_ValueNodeType=ValueNodeType.Event;

					condition=condition.Replace("x", "");
					condition=condition.Replace("e", "");
					// An empty or non-numeric remainder, such as "x" alone, throws and ends in
					// InvalidConditionException below.
					m_Value=Convert.ToInt32(condition);
				}
				else
				{
					// A '!' outside the brackets that hold the root operator negates the whole
					// group; it is blanked, so that the first leaf does not take it.
					char[] group=condition.ToCharArray();
					bracket=0;
					for(int i=0; i<group_op; i++)
					{
						if(group[i]=='(')
							bracket+=2;
						if(group[i]==')')
							bracket-=2;
						// group_priority minus its low bit is the depth of the root operator, for
						// both '|' (even) and '&' (odd). In "!(x1&x2)" the '&' has depth 2 and
						// priority 3, so the '!' at depth 0 negates the whole And.
						if(group[i]=='!' && bracket<group_priority-group_priority%2)
						{
							m_NegValue=true;
							group[i]=' ';
						}
					}
					m_Left=new ConditionNode(new string(group, 0, group_op));
					m_Right=new ConditionNode(condition.Substring(group_op+1, condition.Length-group_op-1));
				}
			}
			catch (Exception)
			{
				// condition may already be rewritten by the leaf branch; null input also ends up
				// here.
				throw new InvalidConditionException("Некорректное условие", condition);
			}
		}

		private static int[] m_EmptyArr=new int[0];
	}
}
