using UnityEngine;
using System;
using log4net;
using Newtonsoft.Json;
using ZennoNix.UserProfile.JSONModel;
using IxleNor.Common;

namespace ZennoNix.UserProfile
{
	/**
	 * Promotion event class. will be parsed from JSON
	 **/
	public class UPPromoEvent : UPEvent
	{
		/// <summary>
		/// The action id used when the server sends none; IsDefaultAction compares against it.
		/// </summary>
		static string _defaultActionId = "default";

		/// <summary>
		/// A local promotion with no raw event: always enabled, no time window, default-less action
		/// id null and no filters.
		/// </summary>
		public UPPromoEvent (string title, string text, string imageUrl, string url) : base(null)
		{
			Enabled = true;
			Title = title;
			Text = text;
			ImageUrl = imageUrl;
			Url = url;
		}

		public UPPromoEvent (JMEvent eventRaw) : base (eventRaw)
		{
			// The cast throws if action_enabled is missing from the JSON.
			Enabled = (bool)eventRaw.@params.action_enabled;
			Text = eventRaw.@params.action_description;
			Title = eventRaw.@params.action_title;
			ImageUrl = eventRaw.@params.action_image_url;
			Url = eventRaw.@params.action_url;
			
			// An empty or missing time means no bound on that side of the window.
			if (eventRaw.@params.action_end_time != null && !eventRaw.@params.action_end_time.Equals (string.Empty)) {
				EndTime = StringConverter.GetInstance().String2DateTime (eventRaw.@params.action_end_time);
			} else {
				EndTime = null;
			}
			
			if (eventRaw.@params.action_start_time != null && !eventRaw.@params.action_start_time.Equals (string.Empty)) {
				StartTime = StringConverter.GetInstance().String2DateTime (eventRaw.@params.action_start_time);
			} else {
				StartTime = null;
			}
			
			if (eventRaw.@params.action_id == null) {
				ActionId = _defaultActionId;
			} else {
				ActionId = eventRaw.@params.action_id;
			}
			
			// Missing filters become empty strings, and an empty filter counts as not set.
			if (eventRaw.@params.action_country == null) {
				Country = string.Empty;
			} else {
				Country = eventRaw.@params.action_country;
			}
			
			if (eventRaw.@params.action_not_country == null) {
				NotCountry = string.Empty;
			} else {
				NotCountry = eventRaw.@params.action_not_country;
			}
			
			if (eventRaw.@params.action_platform == null) {
				Platform = string.Empty;
			} else {
				Platform = eventRaw.@params.action_platform;
			}
			
			if (eventRaw.@params.action_not_platform == null) {
				NotPlatform = string.Empty;
			} else {
				NotPlatform = eventRaw.@params.action_not_platform;
			}
		}

		/**
		 * Enabled flag of Promotion event. Taken from JSON
		 **/
		public bool Enabled {
			get;
			private set;
		}

		/**
		 * Text of Promotion event. Taken from JSON
		 **/
		public string Text {
			get;
			private set;
		}

		/**
		 * Title of Promotion event. Taken from JSON
		 **/
		public string Title {
			get;
			private set;
		}

		/**
		 *  Promomited image URL 
		 **/
		public string ImageUrl {
			get;
			private set;
		}

		/**
		 *  Promomited URL 
		 **/
		public string Url {
			get;
			private set;
		}

		/**
		 *  Promomited Action start time
		 **/
		public DateTime? StartTime {
			get;
			private set;
		}

		/**
		 *  Promomited Action end time
		 **/
		public DateTime? EndTime {
			get;
			private set;
		}

		/**
		 *  Promomited Action ID - used in tracking statistics
		 **/
		public string ActionId {
			get;
			private set;
		}

		/**
		 * Country - set of countries for filtering. 
		 **/
		private string Country {
			get;
			set;
		}

		/**
		 * NotCountry - set of countries for excluding from filtering. 
		 **/
		private string NotCountry {
			get;
			set;
		}

		/**
		 * Platform - set of platforms for filtering. 
		 **/
		private string Platform {
			get;
			set;
		}

		/**
		 * NotPlatform - set of platforms for excluding from filtering. 
		 **/
		private string NotPlatform {
			get;
			set;
		}

		/**
		 * Checks whether country filters are set
		 **/
		private bool IsCountryFilterSet {
			get {
				return Country != null && !Country.Equals (string.Empty);
			}
		}

		/// <summary>
		/// True when the country passes both filters. When an include list is set, an unknown
		/// country fails; when only an exclude list is set, an unknown country passes.
		/// </summary>
		public bool IsCountryFiltersFittedBy(string checkingCountry)
		{
			bool isCountryChecking = checkingCountry != null && !checkingCountry.Equals(string.Empty);
			if (IsCountryFilterSet)
			{
				if(!isCountryChecking || !IsCountriesStringContainsCountry(Country, checkingCountry))
				{
					return false;
				}
			}
			if (IsCountryExclusionFilterSet)
			{
				if(isCountryChecking && IsCountriesStringContainsCountry(NotCountry, checkingCountry))
				{
					return false;
				}
			}
			return true;
		}

		/**
		 * Checks countriesSet string contains checkingCountry
		 **/
		private static bool IsCountriesStringContainsCountry (string countriesSet, string checkingCountry)
		{
			if (checkingCountry == null || checkingCountry.Equals (string.Empty)) {
				return false;
			}
			if (countriesSet == null || countriesSet.Equals (string.Empty)) {
				return false;
			}
			bool result = false;
			// The list is comma separated and case insensitive, e.g. "US, de" gives "us" and "de".
			string[] countries = countriesSet.ToLower ().Split (new char[]{','});
			string checkingCountryLower = checkingCountry.ToLower ();
			foreach(string country in countries) {
				// Matches whole entries only; an empty entry such as from "us,," matches nothing.
				if(country.Trim ().Length > 0 && checkingCountryLower.Trim ().Equals (country.Trim ())) {
					result = true;
					break;
				}
			}
			return result;
		}

		/**
		 * @returns true if given strings are compared
		 **/
		private bool IsNormalizedStringsEqual (string s1, string s2)
		{
			// Throws on a null argument; callers pass only set filters and a converted name.
			return s1.Trim ().ToLower ().Equals (s2.Trim ().ToLower ());
		}

		/**
		 * Checks whether country exclusion filter is set
		 **/
		private bool IsCountryExclusionFilterSet {
			get {
				return NotCountry != null && !NotCountry.Equals (string.Empty);
			}
		}

		/**
		 * Checks whether platform filter is set
		 **/
		public bool IsPlatformFilterSet {
			get {
				return Platform != null && !Platform.Equals (string.Empty);
			}
		}

		/**
		 * Checks whether platform exclusion filter is set
		 **/
		public bool IsPlatformExclusionFilterSet {
			get {
				return NotPlatform != null && !NotPlatform.Equals (string.Empty);
			}
		}

		/**
		 *  Checks are filters the same with given device
		 **/
		public bool IsPlatformFiltersFittedBy (RuntimePlatform checkingPlatform)
		{
			string checkingPlatformString = convertPlatformToString (checkingPlatform);
			// Platforms outside the mapped ones fail an include filter but pass an exclude filter.
			bool isPlatformChecking = checkingPlatformString != "unknown";
			
			if (IsPlatformFilterSet) {
				if (!isPlatformChecking || !IsNormalizedStringsEqual (Platform, checkingPlatformString)) {
					return false;
				}
			}
			
			if (IsPlatformExclusionFilterSet) {
				if (isPlatformChecking && IsNormalizedStringsEqual (NotPlatform, checkingPlatformString)) {
					return false;
				}
			}
			
			return true;
		}
		
		private string convertPlatformToString (RuntimePlatform checkingPlatform)
		{
			if (checkingPlatform == RuntimePlatform.Android) {
				return "android";
			} else if (checkingPlatform == RuntimePlatform.IPhonePlayer) {
				return "ios";
			} else if (checkingPlatform == RuntimePlatform.WindowsWebPlayer || checkingPlatform == RuntimePlatform.OSXWebPlayer) {
				return "web";
			}
			return "unknown";
		}

		/**
		 * Checks promotion activity time framework
		 **/
		public bool IsActive {
			get {
				// Both ends are inclusive: a promotion starting or ending exactly at MainTimer.Now
				// is active.
				return Enabled && 
					(StartTime == null || StartTime.Value.CompareTo (global::MainTimer.Now) <= 0) && 
					(EndTime == null || EndTime.Value.CompareTo (global::MainTimer.Now) >= 0);
			}
		}

		public bool IsDefaultAction {
			get {
				// Throws when ActionId is null, which happens for promotions built from the
				// four-string constructor.
				return ActionId.Equals (_defaultActionId);
			}
		}

		public override string ToString ()
		{
			return base.ToString () + "/" + ActionId + "/" + Enabled + "/" + Text + "/" + Country + "/" + NotCountry;
		}
	}
}
