using System;

public static class DateTimeHelper
{
	/// <summary>
	/// Full years from the birthday to the game's current date.
	/// </summary>
	public static int GetAge(DateTime birthday)
	{
		DateTime today = MainTimer.Now.Date;
		int age = today.Year - birthday.Year;
		if (birthday.Date > today.AddYears(-age))
		{
			age--;
		}
		return age;
	}
}
