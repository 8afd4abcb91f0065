/*
 * Raises OnChanged on each change. While SuppressEvents(true) calls outnumber
 * SuppressEvents(false) calls, a change is only recorded, and it is raised once when the count
 * returns to zero.
 */
namespace AFC
{
	public class ChangeEventRaiser
	{
		public event ObjectChangedEventHandler OnChanged;
		private bool m_Changed;
		private int m_SuppressLevel;

		public ChangeEventRaiser()
		{
			m_Changed=false;
			m_SuppressLevel=0;
		}

		protected void Changed()
		{
			if (m_SuppressLevel>0) m_Changed=true; else Raise ();
		}

		public void SuppressEvents(bool suppress)
		{
			if(suppress)
				m_SuppressLevel++;
			else
				m_SuppressLevel--;
			if(m_SuppressLevel==0 && m_Changed)
				Raise();
		}

		private void Raise()
		{
			m_Changed=false;
			if(OnChanged!=null)
				OnChanged(this);
		}
	}
}
