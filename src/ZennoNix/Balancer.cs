using System.Collections.Generic;

namespace ZennoNix
{
	/// <summary>
	/// Pools of server addresses. A caller takes an address and removes it when a request to it
	/// fails; an emptied pool starts over with all its addresses.
	/// </summary>
	public class Balancer
	{
		private static Balancer s_instance;

		public class AddressPool
		{
			private readonly string[] m_all;
			private readonly List<string> m_alive;

			public AddressPool(params string[] addresses)
			{
				m_all = addresses;
				m_alive = new List<string>(addresses);
			}

			public string GetAddress()
			{
				if (m_alive.Count == 0)
				{
					m_alive.AddRange(m_all);
				}
				return m_alive[0];
			}

			public void RemoveAddress(string address)
			{
				m_alive.Remove(address);
			}
		}

		public static Balancer GetInstance()
		{
			return s_instance ?? (s_instance = new Balancer());
		}

		public AddressPool ApacheServerSSLPool { get; private set; }

		private Balancer()
		{
			ApacheServerSSLPool = new AddressPool("https://srv1.example.net", "https://srv2.example.net");
		}
	}
}
