/*
 * Converts a DateTime to another time zone by fetching the IDateTimeHelper from the SimpleIoc
 * default container on each call, so a helper must be registered first.
 */
using System;
using GalaSoft.MvvmLight.Ioc;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Date time extensions.
	/// </summary>
	public static class DateTimeExtensions
	{
		public static DateTime ConvertToTimeZone(this DateTime original, string timeZoneId) {
			var dateTimeHelper = SimpleIoc.Default.GetInstance<IDateTimeHelper>();
			return dateTimeHelper.ConvertToTimeZone(original, timeZoneId);
		}
	}
}
