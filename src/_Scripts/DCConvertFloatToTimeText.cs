using UnityEngine;

public class DCConvertFloatToTimeText
{
	public DCConvertFloatToTimeText ()
	{

	}

	/// <summary>
	/// Rounds to whole seconds and drops parts that are zero; seconds are left out once hours show.
	/// E.g. 3725.4 gives "1h2m", 59.6 gives "1m", and 0 or a negative value gives an empty string.
	/// </summary>
	public static string Convert(float timeInSeconds)
	{
		string convertedTime = string.Empty;		// will store the converted text
		int timeInt = Mathf.RoundToInt (timeInSeconds);		// convert the float passed into an interger.
		int sec = timeInt % 60;
		int min = timeInt / 60;
		int hr = min / 60;
		min = min % 60;

		if (hr > 0) {
			convertedTime += hr + "h";
		}

		if (min > 0) {
			convertedTime += min + "m";
		}

		if (sec > 0 && hr <= 0) {
			convertedTime += sec + "s";
		}

		return convertedTime;

	}

}
