using System;
using System.Linq;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The clients waiting on the site: how many fit (from the buildings), the attraction level
	/// they come by, and serving them for their reward.
	/// </summary>
	public class UserProfileClientsManager
	{
		public const int SERVE_ENERGY_COST = 1;

		private UserProfileManager m_manager;
		private UPProfile m_profile;
		private bool m_wasFull;

		public UserProfileClientsManager(UserProfileManager manager)
		{
			m_manager = manager;
		}

		public UPProfile Profile
		{
			get { return m_profile; }
			set
			{
				m_profile = value;
				m_wasFull = value != null && GetClientsCount() >= GetClientsMaximumCount();
			}
		}

		private static TimeSpan UpdatePeriod
		{
			get { return TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.clients_update_period")); }
		}

		public int GetClientsCount()
		{
			return Profile.Clients.Objects.Sum(x => x.Count);
		}

		/// <summary>
		/// The sum of the MaximumClientsBonus of every building on the field and the lakes.
		/// </summary>
		public int GetClientsMaximumCount()
		{
			return UserProfileBuildingsManager.GetAllBuildingsFromProfile(Profile)
				.Sum(building => building.Type.Abilities.OfType<MaximumClientsBonus>().Select(x => x.Value).FirstOrDefault());
		}

		/// <summary>
		/// A new client arrives: the next one is due one period later; while the site is full the
		/// countdown waits.
		/// </summary>
		public void PutNewClient(ClientType clientType)
		{
			UPClient clients = Profile.Clients.GetObjectByIdentifier(clientType.XmlModel.id);
			if (clients == null)
			{
				clients = new UPClient(clientType);
				Profile.Clients.AddObject(clients);
			}
			clients.Count += 1;
			Profile.LastClient += UpdatePeriod;
			m_wasFull = GetClientsCount() >= GetClientsMaximumCount();
			if (m_wasFull)
			{
				Profile.LastClient = MainTimer.Now;
			}
			m_manager.UpdateProfile();
		}

		/// <summary>
		/// Called when the site's room for clients changed. While the site is full no client is
		/// counted down; when room appears the countdown starts from now.
		/// </summary>
		public void StartOrStopClientsGeneration()
		{
			bool full = GetClientsCount() >= GetClientsMaximumCount();
			if (full || m_wasFull)
			{
				Profile.LastClient = MainTimer.Now;
				m_manager.UpdateProfile();
			}
			m_wasFull = full;
		}

		/// <summary>
		/// Serving costs energy and pays the client's reward, or the event reward of eventIndex
		/// (-1 for the base reward).
		/// </summary>
		public void ServeClient(ClientType clientType, int eventIndex)
		{
			Catalog.Reward reward = eventIndex < 0 ? clientType.Reward : clientType.PossibleEvents[eventIndex];
			m_manager.BeginUpdate();
			if (GetClientsCount() >= GetClientsMaximumCount())
			{
				Profile.LastClient = MainTimer.Now;
			}
			UPClient clients = Profile.Clients.GetObjectByIdentifier(clientType.XmlModel.id);
			if (clients != null && --clients.Count <= 0)
			{
				Profile.Clients.RemoveObject(clients);
			}
			m_manager.Resource.ChangeEnergy(-SERVE_ENERGY_COST);
			m_manager.Inventory.ReceiveReward(reward);
			GameEventsManager.SharedInstance.OnClientWasServed(clientType, reward);
			m_wasFull = GetClientsCount() >= GetClientsMaximumCount();
			m_manager.EndUpdate();
		}

		/// <summary>
		/// The client type of the current attraction level: the one with the highest minimum
		/// attraction reached.
		/// </summary>
		private ClientType GetAttractionLevelClientType()
		{
			return CatalogManager.Shared.ClientTypeManager.GetAllClientTypes()
				.Where(x => x.XmlModel.MinimumAttraction <= Profile.Attraction)
				.OrderBy(x => x.XmlModel.MinimumAttraction).LastOrDefault();
		}

		public int GetAttractionLevel()
		{
			ClientType type = GetAttractionLevelClientType();
			return type != null ? CatalogManager.Shared.ClientTypeManager.GetClientLevel(type) : 0;
		}

		public int GetAttractionLevelMinValue()
		{
			ClientType type = GetAttractionLevelClientType();
			return type != null ? type.XmlModel.MinimumAttraction : 0;
		}

		/// <summary>
		/// The attraction the next level needs; the top level's own minimum when there is none.
		/// </summary>
		public int GetAttractionLevelMaxValue()
		{
			ClientType next = CatalogManager.Shared.ClientTypeManager.GetAllClientTypes()
				.Where(x => x.XmlModel.MinimumAttraction > Profile.Attraction)
				.OrderBy(x => x.XmlModel.MinimumAttraction).FirstOrDefault();
			return next != null ? next.XmlModel.MinimumAttraction : GetAttractionLevelMinValue();
		}

		public Asset GetAttractionLevelPicture(int minValue)
		{
			ClientType type = CatalogManager.Shared.ClientTypeManager.GetAllClientTypes().FirstOrDefault(x => x.XmlModel.MinimumAttraction == minValue);
			return type != null ? type.XmlModel.Image : null;
		}
	}
}
