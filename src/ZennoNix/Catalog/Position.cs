/*
 * Exposes an XML position's X and Y as read-only floats and prints them as "X/Y".
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	public class Position {
		public Position(XMLModel.Position xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.Position XmlModel { get; private set; }

		public float X {
			get { return XmlModel.X; }
		}

		public float Y {
			get { return XmlModel.Y; }
		}

		public override string ToString() {
			// Formats the point as X/Y, for example 1.5/2 for X=1.5 and Y=2.
			return string.Format("{0}/{1}", X, Y);
		}
	}
}
