/*
 * Counts the waiting clients of one catalog client type. The type's id is both the stored value
 * and the Identifier, so entries are keyed by client type, and Count starts at 0 until the caller
 * sets it.
 */
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The clients of one type waiting on the site.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPClient : IUPIdentifiable
	{
		[JsonConstructor]
		private UPClient()
		{
		}

		public UPClient(ClientType clientType)
		{
			m_clientType = clientType.XmlModel.id;
		}

		[JsonProperty("client_type")] private string m_clientType;
		[JsonProperty("count")] public int Count { get; set; }

		public ClientType ClientType { get { return UPCatalogRefs.Get<ClientType>(m_clientType); } }

		public string Identifier { get { return m_clientType; } }
	}
}
