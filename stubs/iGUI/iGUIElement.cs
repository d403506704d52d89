// Stands in for the iGUI GUI library.
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public delegate void iGUIEventCallback(iGUIElement caller);

	public enum iGUILayout { Free, HorizontalLeft, VerticalTop }

	public enum iGUILoading { Custom, Spinner }

	/// <summary>One element of the GUI: keeps the state the game sets and calls its click callback when clicked.</summary>
	public class iGUIElement : MonoBehaviour
	{
		internal static readonly List<iGUIElement> s_all = new List<iGUIElement>();
		internal iGUIContainer m_container;

		public Rect positionAndSize = new Rect(0, 0, 1, 1);
		public GUIContent label = new GUIContent();
		public GUIStyle style = new GUIStyle();
		public bool passive;
		public bool ignoreMouseOver;
		public float opacity = 1f;
		public int order;
		public int layer;
		public RectOffset margin = new RectOffset(0, 0, 0, 0);
		public iGUIEventCallback clickCallback;

		public iGUIElement() { s_all.Add(this); }

		public string variableName { get { return name; } }
		public iGUIContainer container { get { return GetParentContainer(); } }
		public iGUIRoot root
		{
			get
			{
				for (iGUIElement e = this; e != null; e = e.GetParentContainer())
					if (e is iGUIRoot r) return r;
				return iGUIRoot.instance;
			}
		}

		public iGUIContainer GetParentContainer()
		{
			if (m_container != null) return m_container;
			Transform p = transform == null ? null : transform.parent;
			if (p == null) return null;
			iGUIContainer c = p.GetComponent<iGUIContainer>();
			if (c != null || this is iGUIRoot) return c;
			// A GUI code's elements and its root are all fields of one script: as in the saved scene, the root holds them.
			foreach (Transform sibling in p)
			{
				iGUIRoot r = sibling.GetComponent<iGUIRoot>();
				if (r != null)
				{
					r.Attach(this);
					return r;
				}
			}
			return null;
		}

		/// <summary>
		/// Size in pixels; a size from 0 to 1 is a fraction of the parent's size, a position from 0 to 1 a fraction of the
		/// room left beside the element (0 left or top, 0.5 centred, 1 right or bottom).
		/// </summary>
		public Rect rect
		{
			get
			{
				iGUIContainer c = GetParentContainer();
				Rect pr = c != null ? c.rect : new Rect(0, 0, Screen.width, Screen.height);
				Rect r = positionAndSize;
				float w = Rel(r.width, pr.width), h = Rel(r.height, pr.height);
				return new Rect(Rel(r.x, pr.width - w), Rel(r.y, pr.height - h), w, h);
			}
		}

		static float Rel(float v, float parent) { return v >= 0f && v <= 1f ? v * parent : v; }

		public Rect getAbsoluteRect()
		{
			Rect r = rect;
			iGUIContainer c = GetParentContainer();
			if (c != null)
			{
				Rect pr = c.getAbsoluteRect();
				r.x += pr.x;
				r.y += pr.y;
			}
			return r;
		}

		public void setEnabled(bool value) { enabled = value; }
		public void setOrder(int value) { order = value; }
		public void setLayer(int value) { layer = value; }
		public void setMargin(RectOffset value) { margin = value; }
		public void setPosition(Vector2 pos) { positionAndSize = new Rect(pos.x, pos.y, positionAndSize.width, positionAndSize.height); }
		public void SetPositionFixed(Vector2 pos) { setPosition(pos); }
		public void setPositionAndSize(Rect value) { positionAndSize = value; }
		public void setWidth(float value) { positionAndSize = new Rect(positionAndSize.x, positionAndSize.y, value, positionAndSize.height); }
		public void setHeight(float value) { positionAndSize = new Rect(positionAndSize.x, positionAndSize.y, positionAndSize.width, value); }
		public void setOpacity(float value) { opacity = value; }
		public void refreshRect() { }
		public void refresh() { }

		/// <summary>The stand-in draws nothing, so an animation (moveTo, positionTo, fadeTo) lands on its end state at once.</summary>
		public void positionTo(Vector2 pos, float time) { setPosition(pos); }
		public void fadeTo(float value, float delay, float time) { opacity = value; }

		public void setX(float value) { positionAndSize = new Rect(value, positionAndSize.y, positionAndSize.width, positionAndSize.height); }
		public void setY(float value) { positionAndSize = new Rect(positionAndSize.x, value, positionAndSize.width, positionAndSize.height); }
		public void moveTo(Rect target, float time) { positionAndSize = target; }
		public void moveTo(Rect from, Rect target, float time) { positionAndSize = target; }

		/// <summary>Width fitted to the label text.</summary>
		public void CollapseWidth() { setWidth(style.CalcSize(label).x); }

		/// <summary>Size fitted to the content: the label text here, the children in a container.</summary>
		public virtual void CollapseWidthAndHeight()
		{
			Vector2 size = style.CalcSize(label);
			positionAndSize = new Rect(positionAndSize.x, positionAndSize.y, size.x, size.y);
		}

		public void RemoveFromParent()
		{
			iGUIContainer c = GetParentContainer();
			if (c != null) c.removeElement(this);
		}

		/// <summary>Shown: alive, active, enabled, and so is every container above it.</summary>
		public bool IsShown()
		{
			for (iGUIElement e = this; e != null; e = e.GetParentContainer())
				if (!e || !e.enabled || !e.gameObject.activeInHierarchy) return false;
			return true;
		}

		/// <summary>Takes clicks: shown and neither it nor a container above it is passive.</summary>
		public bool IsClickable()
		{
			if (!IsShown()) return false;
			for (iGUIElement e = this; e != null; e = e.GetParentContainer())
				if (e.passive) return false;
			return true;
		}

		/// <summary>What a click does: calls the click callback.</summary>
		public virtual void Click()
		{
			if (clickCallback != null) clickCallback(this);
		}

		void OnDestroy() { s_all.Remove(this); }
	}
}
