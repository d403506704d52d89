/*
 * Wraps a "what's new" event, copying the new version and change text from the raw parameters as
 * they are; ToString appends both to the base text.
 */
using log4net;

namespace ZennoNix.UserProfile
{
	public class UPWhatsNewEvent : UPEvent
	{
		public UPWhatsNewEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			NewVersion = eventRaw.@params.new_version;
			NewChanges = eventRaw.@params.new_changes;
		}

		public string NewVersion { get; private set; }
		public string NewChanges { get; private set; }
		
		public override string ToString ()
		{
			return base.ToString () + "/" + NewVersion + "/" + NewChanges;
		}
	}
}
