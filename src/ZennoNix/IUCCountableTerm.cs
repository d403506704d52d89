namespace ZennoNix
{
    /// <summary>
    /// An unlock condition term with a progress: CurrentValue of RequiredValue.
    /// </summary>
    public interface IUCCountableTerm : IUCTerm
    {
        int RequiredValue { get; }
        int CurrentValue { get; }
    }
}
