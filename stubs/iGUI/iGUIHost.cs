// Stands in for the iGUI GUI library: the host's way to click and read the GUI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace iGUI
{
	public static class iGUIHost
	{
		/// <summary>
		/// Clicks the last made clickable element of that name that has a click callback (inside the front modal window,
		/// when one is shown); else presses a tk2d button on an object of that name or under one.
		/// </summary>
		public static bool Click(string name)
		{
			List<iGUIElement> live = Live();
			iGUIWindow modal = live.OfType<iGUIWindow>().Where(w => w.isModal && w.IsShown()).OrderBy(w => w.order).LastOrDefault();
			iGUIElement target = live.LastOrDefault(e => e.name == name && e.IsClickable() && e.clickCallback != null && (modal == null || Inside(e, modal)));
			if (target != null)
			{
				target.Click();
				return true;
			}
			if (modal != null) return false;
			tk2dButton button = Object.FindObjectsOfType<tk2dButton>().FirstOrDefault(b => b.enabled && (b.name == name
				|| (b.transform.parent != null && b.transform.parent.gameObject.name == name)));
			if (button == null) return false;
			button.Press();
			return true;
		}

		/// <summary>
		/// Where a finger goes down on the last made shown, clickable element of that name: the middle of its top edge,
		/// in the pointer's screen pixels (y up from the bottom, as Input.mousePosition).
		/// </summary>
		public static bool Grip(string name, out Vector3 point)
		{
			iGUIElement target = Live().LastOrDefault(e => e.name == name && e.IsClickable());
			Rect r = target != null ? target.getAbsoluteRect() : new Rect();
			point = new Vector3(r.center.x, Screen.height - r.y, 0f);
			return target != null;
		}

		static bool Inside(iGUIElement e, iGUIElement container)
		{
			for (; e != null; e = e.GetParentContainer())
				if (e == container) return true;
			return false;
		}

		/// <summary>One line per shown element, in tree order: indented by depth, name, type, label text, and [click] or [passive].</summary>
		public static IEnumerable<string> Describe()
		{
			List<iGUIElement> live = Live().Where(e => e.IsShown()).ToList();
			ILookup<iGUIElement, iGUIElement> children = live.Where(e => e.GetParentContainer() != null).ToLookup(e => (iGUIElement)e.GetParentContainer());
			List<string> lines = new List<string>();
			foreach (iGUIElement e in live.Where(e => e.GetParentContainer() == null)) Describe(e, 0, children, lines);
			return lines;
		}

		static void Describe(iGUIElement e, int depth, ILookup<iGUIElement, iGUIElement> children, List<string> lines)
		{
			string text = e.label != null && !string.IsNullOrEmpty(e.label.text) ? " \"" + e.label.text + "\"" : "";
			string flags = e.IsClickable() ? (e.clickCallback != null ? " [click]" : "") : " [passive]";
			lines.Add(new string(' ', depth * 2) + e.name + " : " + e.GetType().Name + text + flags);
			foreach (iGUIElement child in children[e].OrderBy(c => c.order)) Describe(child, depth + 1, children, lines);
		}

		static List<iGUIElement> Live()
		{
			iGUIElement.s_all.RemoveAll(e => !e);
			return iGUIElement.s_all.Where(e => e.gameObject != null).ToList();
		}
	}
}
