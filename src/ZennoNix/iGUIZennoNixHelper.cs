using iGUI;

namespace ZennoNix
{
	public static class iGUIZennoNixHelper
	{
		/// <summary>Sizes the image element to its texture, scaled by the root's dpi scale.</summary>
		public static void AdjustImageSizeByTextureSize(iGUIImage image)
		{
			if (image.image == null)
			{
				return;
			}
			float scale = image.root.dpiScale;
			image.setWidth(image.image.width * scale);
			image.setHeight(image.image.height * scale);
		}
	}
}
