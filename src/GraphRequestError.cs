/// <summary>Why a Facebook Graph request failed: a known code and the description received.</summary>
public class GraphRequestError
{
	public enum ErrorCode
	{
		Unknown,
		NetworkError,
		TokenExpired,
		PasswordWasChanged,
		Denieded
	}

	/// <summary>
	/// With no description given, the code's enum name serves as one, so ToString gives
	/// "NetworkError: NetworkError" for NetworkError.
	/// </summary>
	public GraphRequestError(ErrorCode code) : this(code, code.ToString())
	{
	}

	/// <summary>
	/// A description alone is kept with the code Unknown.
	/// </summary>
	public GraphRequestError(string errorDescription) : this(ErrorCode.Unknown, errorDescription)
	{
	}

	public GraphRequestError(ErrorCode code, string errorDescription)
	{
		Code = code;
		ErrorDescription = errorDescription;
	}

	/// <summary>
	/// Both are set only by the constructors.
	/// </summary>
	public ErrorCode Code { get; private set; }
	public string ErrorDescription { get; private set; }

	public override string ToString()
	{
		return Code + ": " + ErrorDescription;
	}
}
