/// <summary>One line of a tournament's standings.</summary>
public interface ICompetitorDataSource
{
	string Name { get; }
	bool IsPlayer { get; }
	float Points { get; }
}
