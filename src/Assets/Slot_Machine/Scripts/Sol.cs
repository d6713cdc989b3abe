using System.Globalization;

public static class Sol
{
	//	Groups the thousands: 1234567 -> 1,234,567.
	public static string FormatNumber(long number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}
}
