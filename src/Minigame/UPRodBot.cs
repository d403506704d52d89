/*
 * Rod for bot competitors, built on one fixed catalog rod, with Length replaced by the value given
 * to the constructor.
 */
using ZennoNix.UserProfile;
using ZennoNix.Catalog;

namespace Minigame
{
	public class UPRodBot: UPRod
	{
		private float m_length;

		public UPRodBot(float length): base(CatalogManager.Shared.InventoryManager.GetRod("inv.rod.uLightBasic"), false){
			m_length = length;
		}
		#region implemented abstract members of UPRod

		public override float Length {
			get {
				return m_length;
			}
		}

		#endregion

	}
}
