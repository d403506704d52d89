/*
 * Wraps one Age entry from the XML catalog; ToString returns its id.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	public class AgeValue
	{
		public AgeValue(Age xmlModel)
		{
			XmlModel = xmlModel;
		}
		
		public string Name
		{
			get
			{
				return XmlModel.Name;
			}
		}
		
		public Age XmlModel { get; private set; }
		
		public override string ToString()
		{
			return XmlModel.id;
		}
	}
}
