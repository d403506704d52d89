//**************************************************************************
//               CLASS BugReportSceneParams
//**************************************************************************


public class BugReportSceneParams
{

    /// <summary>
    /// Kinds of problem a ProblemType can hold: a username collision, or any other unexpected
    /// exception.
    /// </summary>
    public enum KindOfProblem
    {
        UNEXPECTED_EXCEPTION,
        USERNAME_COLLISION_EXCEPTION
    }

    //########## PROPERTIES ##########
    public KindOfProblem ProblemType { get; set; }

}
