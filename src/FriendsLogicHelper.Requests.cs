public partial class FriendsLogicHelper
{
	/// <summary>Each recipient of a Facebook request becomes a pending neighbour request.</summary>
	private void AddRequestedFriends(string requestId, string[] fbUserIDs, string[] userNames)
	{
		for (int i = 0; i < fbUserIDs.Length; i++)
		{
			AddRequestedFriend(requestId, fbUserIDs[i], userNames[i], true);
		}
	}
}
