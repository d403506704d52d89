/*
 * Wraps each quest of the catalog in a Quest, kept both in a list in catalog order and in a map by
 * id. Lookups by id, the whole list and catalog positions are read from these; SetCrossReferences
 * passes on to every quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	public class QuestsCatalogManager
	{
		#region Instance members
			private readonly XMLModel.Catalog m_catalog;
			private readonly List<Quest> m_quests;
			private readonly Dictionary<string, Quest> m_questsMap;
		#endregion

		#region Constructors
			public QuestsCatalogManager(XMLModel.Catalog catalog)
			{
				m_catalog = catalog;
				
				// The list keeps the catalog order, which is the order new quests are offered in.
				var xmlQuests = m_catalog.QuestsCatalog == null || m_catalog.QuestsCatalog.Quest == null
					? new XMLModel.QuestsCatalogQuest[0] : m_catalog.QuestsCatalog.Quest;
				m_quests    = Array.ConvertAll(xmlQuests, item => new Quest(item)).ToList();
				// ToDictionary throws ArgumentException if two catalog quests share an id, so ids
				// must be unique.
				m_questsMap = m_quests.ToDictionary(item => item.XmlModel.id);
			}
		#endregion

		public void SetCrossReferences()
		{
			foreach (var quest in m_quests)
			{
				quest.SetCrossReferences();
			}
		}
		
		#region Selectors
			public Quest GetQuest(string id)
			{
				IxleNor.Debug.Assert(m_questsMap.ContainsKey(id), "Collection of [Quest] must contain " +
				"requested object with ID: '" + id + "'");
				// An id that passes the assert but is missing still throws KeyNotFoundException
				// here.
				return m_questsMap[id];
			}

			public Quest[] GetAllQuests()
			{
				// A new array each call, so callers cannot reorder or shrink the list; the Quest
				// objects themselves are shared.
				return m_quests.ToArray();
			}

			/// <summary>
			/// The quest's place in the catalog, or -1 for an unknown id.
			/// </summary>
			public int GetQuestIndex(string id)
			{
				return m_quests.FindIndex(item => item.XmlModel.id == id);
			}
		#endregion
	}
}
