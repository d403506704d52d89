using System.Reflection;
using UnityEngine;

namespace iGUI
{
	/// <summary>
	/// An instance of a smart prefab: a GUI element (the prefab's root container) and the script of type T on it.
	/// The script's element fields become children of the root, and a SmartObjectBase script is initialised.
	/// </summary>
	public class SmartPrefab<T> where T : MonoBehaviour
	{
		private SmartPrefab(iGUIElement guiElement, T script)
		{
			GuiElement = guiElement;
			Script = script;
		}

		public iGUIElement GuiElement { get; private set; }

		public T Script { get; private set; }

		public static SmartPrefab<T> Create(iGUIContainer container)
		{
			return Create(container, typeof(T).Name);
		}

		/// <summary>Makes the prefab named prefabName (a variant of T's prefab) in the container.</summary>
		public static SmartPrefab<T> Create(iGUIContainer container, string prefabName)
		{
			iGUIPrefabInstance root = container.addElement<iGUIPrefabInstance>();
			root.name = prefabName;
			SmartPrefab<T> prefab = Bind(root);
			SmartObjectBase smartObject = prefab.Script as SmartObjectBase;
			if (smartObject != null)
			{
				smartObject.InitSmartObject();
			}
			return prefab;
		}

		/// <summary>The prefab instance already in the GUI at element: its script, added if the element has none.</summary>
		public static SmartPrefab<T> CreateReferenceFromElement(iGUIElement element)
		{
			return Bind(element);
		}

		private static SmartPrefab<T> Bind(iGUIElement element)
		{
			T script = element.GetComponent<T>();
			if (script == null)
			{
				script = element.gameObject.AddComponent<T>();
			}
			iGUIContainer root = element as iGUIContainer;
			if (root != null)
			{
				foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					iGUIElement child = typeof(iGUIElement).IsAssignableFrom(field.FieldType) ? field.GetValue(script) as iGUIElement : null;
					if (child && child != root && child.GetParentContainer() == null)
					{
						root.Attach(child);
					}
				}
				// A dialog whose root element is one of its own panels holds its other parts, so hiding the panel hides them.
				IDialog dialog = script as IDialog;
				iGUIContainer panel = dialog != null ? dialog.GetRootElement() as iGUIContainer : null;
				if (panel != null && panel != root)
				{
					foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						iGUIElement child = typeof(iGUIElement).IsAssignableFrom(field.FieldType) ? field.GetValue(script) as iGUIElement : null;
						if (child && child != panel && child.GetParentContainer() == root)
						{
							panel.Attach(child);
						}
					}
				}
			}
			return new SmartPrefab<T>(element, script);
		}
	}
}
