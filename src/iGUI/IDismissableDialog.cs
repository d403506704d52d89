using System;

namespace iGUI
{
	/// <summary>A dialog that tells when the player dismisses it.</summary>
	public interface IDismissableDialog : IDialog
	{
		event Action<IDismissableDialog> Dismissed;
	}
}
