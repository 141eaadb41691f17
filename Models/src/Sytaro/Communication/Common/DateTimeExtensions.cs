/*
 * Computes a date's week within its month from two Gregorian week-of-year numbers, with weeks
 * starting on Sunday.
 */
using System;
using System.Globalization;

namespace Sytaro.Communication.Common {
	public static class DateTimeExtensions {
		static GregorianCalendar _gc = new GregorianCalendar ();

		public static int GetWeekOfMonth (this DateTime time) {
			DateTime first = new DateTime (time.Year, time.Month, 1);
			// Example: if a month begins on Saturday, its following Sunday is counted in the next
			// week, so Sunday the 2nd returns 2.
			return time.GetWeekOfYear () - first.GetWeekOfYear () + 1;
		}

		static int GetWeekOfYear (this DateTime time) {
			return _gc.GetWeekOfYear (time, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
		}
	}
}
