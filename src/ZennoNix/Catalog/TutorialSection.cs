/*
 * Turns the tutorial sections of the catalog into objects that hold resolved Quest references,
 * addressed by their position in the catalog. The manager creates the sections in its constructor.
 * SetCrossReferences then resolves each section's quest ids through the shared quest manager, so
 * that manager must exist first. Lookups by index assert the bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A step of the tutorial: the quests shown one after another.</summary>
	public class TutorialSection {
		public TutorialSection(XMLModel.TutorialCatalogTutorialSection xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.TutorialCatalogTutorialSection XmlModel { get; private set; }

		public Quest[] Quests { get; private set; }

		public void SetCrossReferences() {
			// Keeps the order of the QuestLink elements; a section without any gets an empty
			// array.
			Quests = Array.ConvertAll(XmlModel.QuestLink ?? new XMLModel.CatalogLink[0],
			                          item => CatalogManager.Shared.QuestsCatalogManager.GetQuest(item.id));
		}
	}

	/// <summary>The tutorial sections by their index in the catalog.</summary>
	public class TutorialManager {
		private readonly List<TutorialSection> m_sections;

		public TutorialManager(XMLModel.Catalog catalog) {
			m_sections = (catalog.TutorialCatalog ?? new XMLModel.TutorialCatalogTutorialSection[0]).Select(item => new TutorialSection(item)).ToList();
		}

		public void SetCrossReferences() {
			m_sections.ForEach(item => item.SetCrossReferences());
		}

		public TutorialSection GetTutorialSection(int index) {
			// The valid range is 0 to Count-1. With three sections, 0, 1 and 2 are valid; index 3
			// fails the assert, and the list indexer throws ArgumentOutOfRangeException.
			IxleNor.Debug.Assert(index >= 0 && index < m_sections.Count, "No tutorial section with index " + index);
			return m_sections[index];
		}
	}
}
