/*
 * Models the single terms of an unlock condition, each of which reports its kind and whether the
 * given player profile already meets it. Numeric terms for level and neighbour count derive from
 * UCNativeTerm, which stores a required value and a capped current value. List terms for items,
 * quests and sponsors pass their condition objects and an ownership test to
 * UCObjectBasedTermHelper. The helper splits the objects into owned and still-missing lists, from
 * which the counts and Result are computed. Each term is evaluated once, in its constructor,
 * against the profile passed in.
 */
using System;
using System.Collections.Generic;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace ZennoNix
{
    /// <summary>
    /// The kind returned by each term's Type property, so callers can tell terms apart without type
    /// checks.
    /// </summary>
    public enum UCTermType
    {
        UCTT_LEVEL,
        UCTT_NEIGHBOURSNUMBER,
        UCTT_ITEMS,
        UCTT_QUEST,
        UCTT_SPONSORS
    }

    
    public interface IUCTerm
    {
        UCTermType Type { get; }
        bool Result { get; }
    }

    public abstract class UCNativeTerm : IUCCountableTerm, IUCTerm
    {
        public UCNativeTerm(int requiredValue, int currentValue)
        {
            RequiredValue = requiredValue;
            // Current is capped at required, so progress never exceeds the goal: a requirement of
            // 10 with a current value of 15 stores 10, and Result is true.
            CurrentValue = (currentValue > requiredValue) ? requiredValue : currentValue;
        }

        #region IUCCountableTerm implementation

        public bool Result
        {
            get { return CurrentValue >= RequiredValue; }
        }

        public int RequiredValue { get; protected set; }
        public int CurrentValue { get; protected set; }

        #endregion

        public abstract UCTermType Type { get; }
    }

    public interface IUCObjectBasedTerm : IUCCountableTerm
    {
        object[] RequiredObjects { get; }
        object[] CurrentObjects { get; }
    }

    /// <summary>
    /// The condition objects are split once by the ownership test. Owned objects go to
    /// m_currentObjects and the rest to m_requiredObjects, which therefore holds only what is still
    /// missing, not the full requirement. Duplicates are kept and each copy is counted.
    /// </summary>
    public class UCObjectBasedTermHelper<TObject>
    {
        public List<TObject> m_requiredObjects;
        public List<TObject> m_currentObjects;

        public UCObjectBasedTermHelper(TObject[] conditionObjects, Func<TObject, bool> objectOwnershipChecker)
        {
            m_requiredObjects = new List<TObject>();
            m_currentObjects = new List<TObject>();
            foreach (TObject requiredObject in conditionObjects)
            {
                if (objectOwnershipChecker(requiredObject))
                {
                    m_currentObjects.Add(requiredObject);
                }
                else
                {
                    m_requiredObjects.Add(requiredObject);
                }
            }
        }
    }

    class UCTermItems : IUCObjectBasedTerm
    {
        readonly UCObjectBasedTermHelper<BaseInventoryItem> m_helper;

        public UCTermItems(BaseInventoryItem[] items, UPProfile profile)
        {
            m_helper = new UCObjectBasedTermHelper<BaseInventoryItem>(items,
                                                                      itemType => Array.Find(profile.Items.Objects, item => item.BaseItemType.ID.Equals(itemType.ID)) != null);
        }

        #region IUCObjectBasedTerm implementation

        public object[] RequiredObjects
        {
            get { return m_helper.m_requiredObjects.ToArray(); }
        }

        public object[] CurrentObjects
        {
            get { return m_helper.m_currentObjects.ToArray(); }
        }

        #endregion

        #region IUCCountableTerm implementation

        public bool Result
        {
            // True when nothing is missing, which includes a condition that lists no items.
            get { return m_helper.m_requiredObjects.Count == 0; }
        }

        public int RequiredValue
        {
            // Missing plus owned gives the full requirement: three required items with one owned
            // gives RequiredValue 3, CurrentValue 1 and Result false.
            get { return m_helper.m_requiredObjects.Count + m_helper.m_currentObjects.Count; }
        }

        public int CurrentValue
        {
            get { return m_helper.m_currentObjects.Count; }
        }

        #endregion

        #region Type-dependent
        public BaseInventoryItem[] RequiredItems { get { return (BaseInventoryItem[]) RequiredObjects; } }
        public BaseInventoryItem[] CurrentItems { get { return (BaseInventoryItem[]) CurrentObjects; } }

        public UCTermType Type
        {
            get { return UCTermType.UCTT_ITEMS; }
        }
        #endregion
    }

    class UCTermLevel : UCNativeTerm
    {
        public UCTermLevel(int requiredValue, UPProfile profile)
            : base(requiredValue, profile.Level)
        {
        }

        public override UCTermType Type
        {
            get { return UCTermType.UCTT_LEVEL; }
        }
    }

    class UCTermNeighboursNumber : UCNativeTerm
    {
        public UCTermNeighboursNumber(int requiredValue, UPProfile profile)
            : base(requiredValue, profile.Friends.Objects.Length)
        {
        }

        public override UCTermType Type
        {
            get { return UCTermType.UCTT_NEIGHBOURSNUMBER; }
        }
    }

    class UCTermQuests : IUCObjectBasedTerm
    {
        readonly UCObjectBasedTermHelper<Quest> m_helper;

        public UCTermQuests(Quest[] quests, UPProfile profile)
        {
            // A quest counts as owned once its id is among the profile's completed quests.
            m_helper = new UCObjectBasedTermHelper<Quest>(quests, quest => profile.QuestsCompleted.IsObjectExists(quest.XmlModel.id));
        }

        #region IUCObjectBasedTerm implementation

        public object[] RequiredObjects
        {
            get { return m_helper.m_requiredObjects.ToArray(); }
        }

        public object[] CurrentObjects
        {
            get { return m_helper.m_currentObjects.ToArray(); }
        }

        #endregion

        #region IUCCountableTerm implementation

        public bool Result
        {
            get { return m_helper.m_requiredObjects.Count == 0; }
        }

        public int RequiredValue
        {
            get { return m_helper.m_requiredObjects.Count + m_helper.m_currentObjects.Count; }
        }

        public int CurrentValue
        {
            get { return m_helper.m_currentObjects.Count; }
        }

        #endregion

        #region Type-dependent
        public Quest[] RequiredQuests { get { return (Quest[])RequiredObjects; } }
        public Quest[] CurrentQuests { get { return (Quest[])CurrentObjects; } }

        public UCTermType Type
        {
            get { return UCTermType.UCTT_QUEST; }
        }
        #endregion
    }

    class UCTermSponsors : IUCObjectBasedTerm
    {
        readonly UCObjectBasedTermHelper<Sponsor> m_helper;

        public UCTermSponsors(Sponsor[] sponsors, UPProfile profile)
        {
            // A sponsor counts as owned once its id is among the profile's sponsors.
            m_helper = new UCObjectBasedTermHelper<Sponsor>(sponsors, sponsor => profile.Sponsors.IsObjectExists(sponsor.XmlModel.id));
        }


        #region IUCObjectBasedTerm implementation

        public object[] RequiredObjects
        {
            // ToArray builds a new array on each call, so a caller can change the result without
            // touching the helper's lists.
            get { return m_helper.m_requiredObjects.ToArray(); }
        }

        public object[] CurrentObjects
        {
            get { return m_helper.m_currentObjects.ToArray(); }
        }

        #endregion

        #region IUCCountableTerm implementation

        public bool Result
        {
            get { return m_helper.m_requiredObjects.Count == 0; }
        }

        public int RequiredValue
        {
            get { return m_helper.m_requiredObjects.Count + m_helper.m_currentObjects.Count; }
        }

        public int CurrentValue
        {
            get { return m_helper.m_currentObjects.Count; }
        }

        #endregion

        #region Type-dependent
        public Sponsor[] RequiredSponsors { get { return (Sponsor[])RequiredObjects; } }
        public Sponsor[] CurrentSponsors { get { return (Sponsor[])CurrentObjects; } }

        public UCTermType Type
        {
            get { return UCTermType.UCTT_SPONSORS; }
        }
        #endregion
    }
}
