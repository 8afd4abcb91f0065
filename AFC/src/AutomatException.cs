/*
 * Declares the library's exception family, all derived from AFCException, which only carries a
 * message. Most types also hold the object the failure concerns: an automat, watcher, name,
 * variable or influence number, condition text or source-state array. Handlers can use it without
 * parsing the message.
 */
using System;

namespace AFC
{
	public class AFCException: Exception
	{
		public AFCException(string s): base(s){}
	}
	/// <summary>
	/// Thrown by UnregisterAutomat when no automat is registered under the automat's name.
	/// </summary>
	public class AutomatNotFoundException: AFCException
	{
		private Automat m_Automat;

		public Automat Automat
		{
			get
			{
				return m_Automat;
			}
		}

		public AutomatNotFoundException(string s, Automat automat): base(s)
		{
			m_Automat = automat;
		}
	}
	/// <summary>
	/// Thrown by RegisterAutomat when the same instance is already registered.
	/// </summary>
	public class RepeatedAutomatRegistrationException: AFCException
	{
		private Automat m_Automat;

		public Automat Automat
		{
			get
			{
				return m_Automat;
			}
		}

		public RepeatedAutomatRegistrationException (string s, Automat automat): base(s)
		{
			m_Automat = automat;
		}
	}
	/// <summary>
	/// Thrown by RegisterAutomat and UnregisterAutomat when given null.
	/// </summary>
	public class NullAutomatRegistrationException: AFCException
	{
		public NullAutomatRegistrationException (string s): base(s){}
	}
	public class WatcherNotFoundException: AFCException
	{
		private IAutomatWatcher m_Watcher;

		public IAutomatWatcher Watcher
		{
			get
			{
				return m_Watcher;
			}
		}

		public WatcherNotFoundException(string s, IAutomatWatcher watcher): base(s)
		{
			m_Watcher = watcher;
		}
	}
	/// <summary>
	/// Thrown on registration when another automat holds the name, and on removal when the name
	/// maps to a different instance.
	/// </summary>
	public class NotUniqueNameException: AFCException
	{
		private Automat m_Automat;

		public Automat Automat
		{
			get
			{
				return m_Automat;
			}
		}

		public NotUniqueNameException(string s, Automat automat): base(s)
		{
			m_Automat = automat;
		}
	}
	/// <summary>
	/// Thrown by GetAutomat when no automat holds the name.
	/// </summary>
	public class NameNotFoundException: AFCException
	{
		private string m_Name;

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public NameNotFoundException(string s, string name): base(s)
		{
			m_Name = name;
		}
	}
	/// <summary>
	/// Thrown by X when no calculator claims the variable, and by SimpleAutomat's default
	/// CalculateVariable.
	/// </summary>
	public class VariableNotImplementedException: AFCException
	{
		private int x;
		private Automat m_Automat;

		public int X
		{
			get
			{
				return x;
			}
		}

		public Automat Automat
		{
			get
			{
				return m_Automat;
			}
		}

		public VariableNotImplementedException (string s, int x, Automat automat): base(s)
		{
			this.x = x;
			m_Automat = automat;
		}
	}
	/// <summary>
	/// Thrown by Z when no performer claims the influence, and by SimpleAutomat's default
	/// PerformInfluence.
	/// </summary>
	public class InfluenceNotImplementedException: AFCException
	{
		private int z;
		private Automat m_Automat;

		public int Z
		{
			get
			{
				return z;
			}
		}

		public Automat Automat
		{
			get
			{
				return m_Automat;
			}
		}

		public InfluenceNotImplementedException (string s, int z, Automat automat): base(s)
		{
			this.z = z;
			m_Automat = automat;
		}
	}
	/// <summary>
	/// Thrown by X in PreCalculated mode when the variable is missing from the table Run filled.
	/// </summary>
	public class VariableNotPreCalculatedException: AFCException
	{
		private int x;
		private Automat m_Automat;

		public int X
		{
			get
			{
				return x;
			}
		}

		public Automat Automat
		{
			get
			{
				return m_Automat;
			}
		}

		public VariableNotPreCalculatedException (string s, int x, Automat automat): base(s)
		{
			this.x = x;
			m_Automat = automat;
		}
	}
	/// <summary>
	/// Thrown by the ConditionNode constructor for any parse failure; Condition holds the text as
	/// the parser last rewrote it.
	/// </summary>
	public class InvalidConditionException: AFCException
	{
		private string m_Condition;

		public string Condition
		{
			get
			{
				return m_Condition;
			}
		}
		
		public InvalidConditionException(string s, string cond): base(s)
		{
			m_Condition=cond;
		}
	}
	public class InvalidYFromException: AFCException
	{
		private int[] m_YFrom;

		public int[] YFrom
		{
			get
			{
				return m_YFrom;
			}
		}		

		/// <summary>
		/// Unlike the other exceptions, this constructor takes the payload first and the message
		/// second.
		/// </summary>
		public InvalidYFromException(int[] yFrom, string s): base(s)
		{
			m_YFrom = yFrom;
		}
		
	}
}
