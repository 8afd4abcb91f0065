/*
 * Keeps one process-wide table of automats keyed by name. Automat fills it on construction and
 * empties it on Dispose, and registered watchers are told each name as it is added or removed.
 * GetUniqueName makes names free by appending or bumping a numeric "-n" suffix.
 */
using System;
using System.Collections;

namespace AFC
{
	/// <summary>
	/// Определяет класс для работы с коллекцией всех созданных автоматов.
	/// </summary>
	public class AutomatDispatcher
	{
		#region Fields

		/// <summary>
		/// Created by the first CreateInstance call and kept for the life of the process.
		/// </summary>
		private static AutomatDispatcher m_Instance = null;
		private Hashtable m_Automats;
		private ArrayList m_Watchers;

		#endregion

		#region Public Static Methods

		public static AutomatDispatcher CreateInstance()
		{
			if(m_Instance==null)
				m_Instance = new AutomatDispatcher();
			return m_Instance;
		}

		#endregion

		#region Public Properties
		public ICollection Automats
		{
			get
			{
				// Hashtable values come in no defined order.
				return m_Automats.Values;
			}
		}
		#endregion

		#region Public and Protected Methods

		public string GetUniqueName(string preferedName)
		{
			// Bumped until free: with "door" and "door-1" taken, "door" goes to "door-1" and then
			// "door-2".
			while(m_Automats.ContainsKey(preferedName))
				preferedName = NextName(preferedName);
			return preferedName;
		}

		public void RegisterAutomat (Automat automat)
		{
			if(automat==null) 
				throw new NullAutomatRegistrationException ("Регистрация null автомата");
			// The instance is checked before the name, so registering the same automat twice
			// reports a repeat rather than a name clash.
			if(m_Automats.ContainsValue(automat))
				throw new RepeatedAutomatRegistrationException ("Повторная регистраци автомата", automat);
			if(m_Automats.ContainsKey(automat.Name))
				throw new NotUniqueNameException ("Не уникальное имя автомата", automat);
			m_Automats[automat.Name]=automat;
			foreach(IAutomatWatcher watcher in m_Watchers)
				watcher.AutomatRegistered(automat.Name);
		}

		public void UnregisterAutomat (Automat automat)
		{
			if(automat==null) 
				throw new NullAutomatRegistrationException ("Регистрация null автомата");
			// The name must map to this very instance. Another automat under that name gives
			// NotUniqueNameException, and an absent name gives AutomatNotFoundException.
			if(m_Automats.ContainsKey(automat.Name))
				if(m_Automats[automat.Name]==automat)
				{
					m_Automats.Remove(automat.Name);
					foreach(IAutomatWatcher watcher in m_Watchers)
						watcher.AutomatUnregistered(automat.Name);
				}
				else
					throw new NotUniqueNameException("Не уникальное иям автомата",automat);
			else
				throw new AutomatNotFoundException("Не найден удаляемый автомат", automat);
		}

		public Automat GetAutomat (string name)
		{
			if(m_Automats.ContainsKey(name))
				return m_Automats[name] as Automat;
			else
				throw new NameNotFoundException ("Отсутствует автомат с указанным именем", name);
		}

		public void AddAutomatWatcher(IAutomatWatcher watcher)
		{
			m_Watchers.Add(watcher);
		}

		public void RemoveAutomatWatcher (IAutomatWatcher watcher)
		{
			// Removes only the first watcher that is equal by Equals, and throws if none matches.
			for(int i=0; i<m_Watchers.Count; i++)
				if(m_Watchers[i].Equals(watcher))
				{
					m_Watchers.RemoveAt(i);
					return;
				}
			throw new WatcherNotFoundException("Не найден удаляемый наблюдатель", watcher);
		}
		#endregion

		#region Private Constructors

		private AutomatDispatcher()
		{
			m_Automats = new Hashtable();
			m_Watchers = new ArrayList();
		}

		#endregion

		#region Private Methods
		private static bool IsDigit (char c)
		{
			return c>='0' && c<='9';
		}
		/// <summary>
		/// Splits off the trailing digit run. "door7" gives "door-8", and "door-1" gives "door-2"
		/// because a dash before the digits is dropped and added back. A name with no trailing
		/// digits, or one made only of digits such as "42", gets "-1" appended. A digit run beyond
		/// Int32 range makes Convert.ToInt32 throw OverflowException.
		/// </summary>
		private static string NextName (string s)
		{
			string dig="";
			int i;
			for(i=s.Length-1; i>=0; i--)
				if(IsDigit (s[i]))
					dig=s[i]+dig;
				else
					break;
			if(dig=="" || dig==s)
				return s+"-1";
			else
			{
				int d=Convert.ToInt32(dig);
				d++;
				return s.Substring(0, s[i]=='-' ? i : i+1)+"-"+d.ToString();
			}
		}
		#endregion

	}
}
