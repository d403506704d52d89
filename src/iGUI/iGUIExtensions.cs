namespace iGUI
{
	public static class iGUIExtensions
	{
		/// <summary>Takes the element out of its container and destroys it; an element with no container is only destroyed.</summary>
		public static void RemoveFromParent(iGUIElement element)
		{
			if (!element)
			{
				return;
			}
			iGUIContainer parent = element.GetParentContainer();
			if (parent != null)
			{
				parent.removeElement(element);
			}
			else
			{
				UnityEngine.Object.Destroy(element.gameObject);
			}
		}
	}
}
