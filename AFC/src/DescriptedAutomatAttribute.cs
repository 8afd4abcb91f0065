/*
 * Base for numbered, described scheme items; setting Value or Description raises Changed, which
 * the owning scheme hears through MembersChanged.
 */
namespace AFC
{
	public class DescriptedAutomatAttribute: ChangeEventRaiser
	{
		private string m_Description;

		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description=value;
				Changed();
			}
		}

		private int m_Value;

		public int Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value=value;
				Changed();
			}
		}

		
		public DescriptedAutomatAttribute(int value, string description)
		{
			m_Value=value;
			m_Description=description;
		}
	}
}
