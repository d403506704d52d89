// Stands in for the iGUI GUI library.
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	/// <summary>An element holding other elements as children of its game object.</summary>
	public class iGUIContainer : iGUIElement
	{
		public iGUILayout layout = iGUILayout.Free;
		public RectOffset padding = new RectOffset(0, 0, 0, 0);
		public bool autoPadding = true;

		public iGUIElement[] items
		{
			get
			{
				List<iGUIElement> list = new List<iGUIElement>();
				foreach (Transform t in transform)
				{
					iGUIElement e = t.GetComponent<iGUIElement>();
					if (e) list.Add(e);
				}
				list.Sort((a, b) => a.order.CompareTo(b.order));
				return list.ToArray();
			}
		}

		public T addElement<T>() where T : iGUIElement { return addElement<T>(new Rect(0, 0, 1, 1)); }

		public T addElement<T>(Rect positionAndSize) where T : iGUIElement
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.parent = transform;
			T element = go.AddComponent<T>();
			element.m_container = this;
			element.positionAndSize = positionAndSize;
			element.order = items.Length;
			return element;
		}

		/// <summary>Puts an existing element in this container.</summary>
		public void Attach(iGUIElement element)
		{
			if (element == this) return;
			element.m_container = this;
			if (element.gameObject != gameObject) element.transform.parent = transform;
		}

		public void removeElement(iGUIElement element)
		{
			if (!element) return;
			element.m_container = null;
			if (element.gameObject != gameObject)
			{
				// Out of the GUI at once; the object itself goes at the end of the frame.
				element.gameObject.SetActive(false);
				element.transform.parent = null;
				Object.Destroy(element.gameObject);
			}
			else Object.Destroy(element);
		}

		public void removeAll()
		{
			foreach (iGUIElement e in items) removeElement(e);
		}

		public Vector2 PointToClient(Vector2 screenPoint)
		{
			Rect r = getAbsoluteRect();
			return new Vector2(screenPoint.x - r.x, screenPoint.y - r.y);
		}

		public Vector2 PointToScreen(Vector2 clientPoint)
		{
			Rect r = getAbsoluteRect();
			return new Vector2(clientPoint.x + r.x, clientPoint.y + r.y);
		}

		/// <summary>Shrinks to the bounds of the children.</summary>
		public override void CollapseWidthAndHeight()
		{
			float w = 0f, h = 0f;
			foreach (iGUIElement e in items)
			{
				Rect r = e.rect;
				w = Mathf.Max(w, r.x + r.width);
				h = Mathf.Max(h, r.y + r.height);
			}
			positionAndSize = new Rect(positionAndSize.x, positionAndSize.y, w, h);
		}
	}

	public class iGUIPanel : iGUIContainer { }

	/// <summary>The root of a smart prefab's instance; a type of its own, so no field of the prefab's script takes it for one of its parts.</summary>
	public class iGUIPrefabInstance : iGUIContainer { }

	public class iGUIScrollView : iGUIContainer { }

	public class iGUIWindow : iGUIContainer
	{
		public bool isModal;

		public void bringToFrontLate() { order = int.MaxValue; }
	}

	public class iGUIButton : iGUIElement { }

	public class iGUILabel : iGUIElement { }

	public class iGUIImage : iGUIElement
	{
		public Texture image;
	}

	/// <summary>The top of a GUI tree: the screen.</summary>
	public class iGUIRoot : iGUIContainer
	{
		static iGUIRoot s_instance;
		static float s_dpiScale = 1f;

		public float dpiScale = s_dpiScale;

		public static iGUIElement mouseOverElement { get { return null; } }

		public static iGUIRoot instance
		{
			get
			{
				if (!s_instance) s_instance = FindObjectOfType<iGUIRoot>();
				if (!s_instance) s_instance = new GameObject("iGUI Root").AddComponent<iGUIRoot>();
				return s_instance;
			}
		}

		public static void setAllRootDpiScale(float scale)
		{
			s_dpiScale = scale;
			foreach (iGUIRoot r in FindObjectsOfType<iGUIRoot>()) r.dpiScale = scale;
		}

		void Awake() { s_instance = this; }
	}

	/// <summary>Holds an instance of a smart prefab made in the editor; here an empty container that the game fills.</summary>
	public class iGUISmartObjectHolder : iGUIContainer
	{
		iGUIPrefabInstance m_instance;

		public iGUIElement GetInstance()
		{
			if (!m_instance)
			{
				m_instance = addElement<iGUIPrefabInstance>();
				m_instance.name = name.EndsWith("Holder") ? name.Substring(0, name.Length - 6) : name + "Instance";
			}
			return m_instance;
		}
	}

	/// <summary>Makes its element passive or not, at once or after a delay.</summary>
	public class iGUIElementEnabler : MonoBehaviour
	{
		float m_at = -1f;
		bool m_value;

		public void SetPassive(bool value) { m_at = -1f; Apply(value); }

		public void SetPassive(bool value, float delay)
		{
			m_value = value;
			m_at = Time.time + delay;
		}

		void Update()
		{
			if (m_at >= 0f && Time.time >= m_at)
			{
				m_at = -1f;
				Apply(m_value);
			}
		}

		void Apply(bool value)
		{
			iGUIElement e = GetComponent<iGUIElement>();
			if (e) e.passive = value;
		}
	}
}
