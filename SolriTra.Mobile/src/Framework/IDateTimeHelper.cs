using System;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Date time helper.
	/// </summary>
	public interface IDateTimeHelper
	{
		/// <summary>
		/// Converts to time zone.
		/// </summary>
		/// <returns>The to time zone.</returns>
		/// <param name="original">Original.</param>
		/// <param name="timeZoneId">Time zone identifier.</param>
		DateTime ConvertToTimeZone(DateTime original, string timeZoneId);
	}
}
