using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What each scene holds, as a designer placed it: named objects with the game's own components, by type name
	/// (resolved in the Game assembly, skipped with a warning when missing). The site's field, lakes and their slots
	/// are made from the catalog. A scene name not in the table is a fishing location's scene.
	/// </summary>
	public static class SceneTable
	{
		public class SceneObject
		{
			public string Name, Tag;
			public string[] Components;
			/// <summary>A tester build's setting: the components' enabledInRelease is on.</summary>
			public bool Tester;
			public SceneObject(string name, params string[] components) { Name = name; Components = components; }
		}

		public const string LakeScene = "*lake";

		public static readonly Dictionary<string, SceneObject[]> Scenes = new Dictionary<string, SceneObject[]>
		{
			{ "Startup", new[] { new SceneObject("MilerixLogManager", "MilerixLog"), new SceneObject("StartupLogicDirector", "StartupLogicDirector") } },
			{ "Login", new[] {
				new SceneObject("AuthorizationLogicDirector", "AuthorizationLogicDirector"),
				new SceneObject("iGUI Root", "AuthorizationGUIContainer"),
				new SceneObject("QuestsManager", "QuestsManager"), new SceneObject("SponsorManager", "SponsorManager"),
				new SceneObject("WhatsNewManager", "WhatsNewManager"), new SceneObject("CrossPromotionManager", "CrossPromotionManager"),
				new SceneObject("PromoManager", "PromoManager"), new SceneObject("GlobalTournamentsManager", "GlobalTournamentsManager"),
				new SceneObject("Buy4MoneyManager", "Buy4MoneyManager"), new SceneObject("ClientsManager", "ClientsManager"),
				new SceneObject("LotteryManager", "LotteryManager"),
				new SceneObject("DebugSendLogs", "DebugSendLogs") { Tester = true } } },
			{ "ManagementBootstrap", new[] {
				new SceneObject("ManagementBootstraper", "ManagementBootstraper"),
				new SceneObject("iGUI Root", "iGUIRoot", "iGUICode_managementBootstrap") } },
			{ "management", new[] {
				new SceneObject("MainCamera", "Camera", "CameraPan", "CameraZoom", "CameraMouseZoom", "CameraPinchZoom",
					"CameraMouseTouchPan", "CameraSetup") { Tag = "MainCamera" },
				new SceneObject("ManagementLogicDirector", "ManagementLogicDirector"),
				new SceneObject("iGUI Root", "iGUIRoot", "iGUISmartPrefab_ManagementScreen"),
				new SceneObject("Debug", "DebugCheats", "DebugSendLogs") { Tester = true } } },
			{ "MiniGameBootstrap", new[] {
				new SceneObject("MiniGameBootstraper", "MiniGameBootstraper"),
				new SceneObject("iGUI Root", "iGUIRoot", "iGUICode_minigameBootstrap") } },
			{ LakeScene, new[] {
				new SceneObject("Main Camera", "Camera") { Tag = "MainCamera" },
				new SceneObject("waterPlane", "Renderer"),
				new SceneObject("iGUI Root", "iGUIRoot", "iGUICode_01_LohNess"),
				new SceneObject("MiniGameLogicDirector", "MiniGameLogicDirector"),
				new SceneObject("Debug", "DebugCheats", "DebugSendLogs") { Tester = true } } },
			// The game's own test scene of the lottery popup.
			{ "LotteryTest", new[] { new SceneObject("iGUI Root", "iGUIRoot", "iGUICode_LotteryTest") } },
			{ "BugReport", new[] { new SceneObject("iGUI Root", "iGUIRoot", "iGUICode_BugReport") } },
		};

		public static Assembly GameAssembly
		{
			get { return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game") ?? Assembly.Load("Game"); }
		}

		/// <summary>The host's part of a scene load: creates the scene's objects, all deserialized before any Awake.</summary>
		public static void Load(string sceneName)
		{
			SceneObject[] objects;
			if (!Scenes.TryGetValue(sceneName, out objects)) objects = Scenes[LakeScene];
			Program.Print("[Host] Scene " + sceneName + " loaded");
			// The site objects are made first, so the lakes read their catalog entries (Start) before the screen starts the site.
			List<GameObject> roots = sceneName == "management" ? BuildSite() : new List<GameObject>();
			foreach (SceneObject so in objects)
			{
				GameObject go = NewObject(so.Name, null);
				if (so.Tag != null) go.tag = so.Tag;
				foreach (string typeName in so.Components)
					foreach (Type t in Resolve(typeName))
					{
						Component c = go.AddComponent(t);
						if (so.Tester) t.GetField("enabledInRelease").SetValue(c, true);
					}
				roots.Add(go);
			}
			// The site camera's pan bounds as the designer set them: the map's area in world units (negative height).
			foreach (GameObject go in roots.Where(g => sceneName == "management" && g.name == "MainCamera"))
				foreach (Type t in Resolve("CameraPan")) t.GetField("panBoundaries").SetValue(go.GetComponent(t), new Rect(-2048, 1024, 4096, -2048));
			// The site screen's panel holders as the designer placed them: inside its main container.
			foreach (Type t in Resolve("iGUISmartPrefab_ManagementScreen"))
				foreach (dynamic screen in roots.Select(g => g.GetComponent(t)).Where(c => c != null))
					foreach (FieldInfo f in t.GetFields().Where(f => f.FieldType == typeof(iGUI.iGUISmartObjectHolder)))
						screen.managementScreen.Attach((iGUI.iGUIElement)f.GetValue(screen));
			foreach (GameObject go in roots) go.SetActive(true);
		}

		private static GameObject NewObject(string name, GameObject parent)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform; else go.SetActive(false);
			return go;
		}

		/// <summary>A component type by name; a missing type is skipped.</summary>
		public static IEnumerable<Type> Resolve(string typeName)
		{
			Type type = GameAssembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + typeName)
				?? typeof(GameObject).Assembly.GetType("iGUI." + typeName)
				?? GameAssembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Program.Print("[Host] WARN scene component " + typeName + " is not in the build; skipped");
				return new Type[0];
			}
			return new[] { type };
		}

		/// <summary>The player's site as the catalog describes it: one field with its building slots, each lake with its slots.</summary>
		private static List<GameObject> BuildSite()
		{
			List<GameObject> roots = new List<GameObject>();
			try
			{
				Type manager = GameAssembly.GetType("ZennoNix.Catalog.CatalogManager");
				dynamic site = ((dynamic)manager.GetProperty("Shared").GetValue(null)).PlayerSiteManager;
				GameObject field = NewObject("Field", null);
				field.AddComponent(Resolve("MOField").First());
				AddSlots(field, "FieldSlot", "MOFieldBuildingSlot", ((Array)site.FieldMap.GetAllBuildingSlots()).Length);
				roots.Add(field);
				Type lakeReference = GameAssembly.GetType("ZennoNix.CatalogReferences.LakeReference");
				foreach (dynamic lake in (Array)site.GetAllLakes())
				{
					GameObject go = NewObject("Lake_" + (string)lake.XmlModel.id, null);
					Component moLake = go.AddComponent(Resolve("MOLake").First());
					moLake.GetType().GetField("lakeReference").SetValue(moLake, Activator.CreateInstance(lakeReference, (object)lake));
					NewObject("LakeCenter", go);
					GameObject button = NewObject("LakeButton", go);
					button.AddComponent<BoxCollider>();
					foreach (Type t in Resolve("ColliderButton")) button.AddComponent(t);
					AddSlots(go, "LakeSlot", "MOLakeBuildingSlot", ((Array)lake.GetAllBuildingSlots()).Length);
					roots.Add(go);
				}
			}
			catch (Exception e)
			{
				Program.Print("[Host] WARN the site could not be built from the catalog: " + e.Message);
			}
			return roots;
		}

		private static void AddSlots(GameObject parent, string prefix, string slotType, int count)
		{
			Type type = Resolve(slotType).First();
			for (int i = 1; i <= count; i++)
			{
				Component slot = NewObject(prefix + i.ToString("00"), parent).AddComponent(type);
				type.GetField("index").SetValue(slot, i);
			}
		}
	}
}
