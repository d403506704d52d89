namespace ZennoNix.UserSession
{
	/// <summary>A failed request's answer: its kind of error and what the server or client said of it.</summary>
	public abstract class USError<TCode>
	{
		protected USError(TCode code, string description)
		{
			Code = code;
			ErrorDescription = description;
		}

		public TCode Code { get; private set; }
		public string ErrorDescription { get; private set; }

		public override string ToString()
		{
			return Code + "/" + ErrorDescription;
		}
	}
}
