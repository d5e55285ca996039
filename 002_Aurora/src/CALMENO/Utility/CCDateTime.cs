/*
 * Wraps a point in time stored as a UTC DateTime together with its whole seconds since the Unix
 * epoch, and renders it as strings in several shapes. Every constructor converts to UTC and fills
 * both fields, so arithmetic, conversions and comparisons work in UTC, while most string methods
 * convert back to local time first. ShortTimeOfDayString and GetDateFromTimeOfDayString form a
 * pair: the first writes a local "HH:mm" string, and the second reads such a string back as a time
 * on the current day, reporting failures through CCDateTimeParseException.
 */
using System;
using System.Globalization;

namespace CALMENO.Utility
{
	public class CCDateTime : IComparable<CCDateTime>
	{
		/// <summary>
		/// Always held in UTC, because each constructor converts before storing; AddDays and the
		/// other Add methods build new instances from it.
		/// </summary>
		private DateTime dt;
		/// <summary>
		/// Whole seconds since the epoch; the DateTime constructor truncates fractions toward zero,
		/// so 1.9 seconds past the epoch is stored as 1.
		/// </summary>
		private long time_t;

		public DateTime DateTimeObj()
		{
			return this.dt.ToLocalTime();
		}

		public DateTime DateTimeObjUTC()
		{
			return this.dt.ToUniversalTime();
		}

		/// <summary>
		/// Returns the stored UTC value, so callers get UTC kind rather than local time; use
		/// DateTimeObj for local time. A null CCDateTime throws here.
		/// </summary>
		public static implicit operator DateTime (CCDateTime x)
		{
			return x.dt;
		}

		/// <summary>
		/// The constructor's ToUniversalTime treats a DateTime of Unspecified kind as local time.
		/// </summary>
		public static implicit operator CCDateTime (DateTime x)
		{
			CCDateTime result = new CCDateTime(x);
			return (result);
		}

		public CCDateTime Year
		{
			get
			{
				return new CCDateTime(this.dt.Year);
			}
		}

		public CCDateTime Month
		{
			get
			{
				return new CCDateTime(this.dt.Month);
			}
		}

		public CCDateTime Day
		{
			get
			{
				return new CCDateTime(this.dt.Day);
			}
		}

		public static CCDateTime Now
		{
			get
			{
				return new CCDateTime(DateTime.Now);
			}
		}

		/// <summary>
		/// Returns a new instance and leaves this one unchanged; the offset is applied to the UTC
		/// value, and the DateTime constructor recomputes time_t.
		/// </summary>
		public CCDateTime AddDays(double days)
		{
			return new CCDateTime(this.dt.AddDays(days));
		}

		public CCDateTime AddHours(double hours)
		{
			return new CCDateTime(this.dt.AddHours(hours));
		}

		public CCDateTime AddMinutes(double minutes)
		{
			return new CCDateTime(this.dt.AddMinutes(minutes));
		}

		public CCDateTime AddSeconds(double seconds)
		{
			return new CCDateTime(this.dt.AddSeconds(seconds));
		}

		public string DateTimeString()
		{
			DateTime local = this.dt.ToLocalTime();
			return (local.ToShortDateString() + " " + local.ToShortTimeString());
		}

		public string LongDateTimeString()
		{
			DateTime local = this.dt.ToLocalTime();
			return (local.ToShortDateString() + " " + local.ToLongTimeString());
		}

		/// <summary>
		/// Uses zero-padded, 24-hour local fields in the invariant culture, so ordinal string order
		/// matches time order for four-digit years.
		/// </summary>
		public string LexicographicalString()
		{
			string result = this.dt.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			return (result);
		}

		public string DateString()
		{
			return this.dt.ToLocalTime().ToShortDateString();
		}

		public string YearString()
		{
			return this.dt.ToLocalTime().Year.ToString(CultureInfo.InvariantCulture);
		}

		public string UTCYearString()
		{
			return this.dt.ToUniversalTime().Year.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The fields are not zero-padded, so month 3 gives "3/" and not "03/".
		/// </summary>
		public string MonthYearString()
		{
			DateTime loc = this.dt.ToLocalTime();
			return (loc.Month.ToString(CultureInfo.InvariantCulture) + "/" + loc.Year.ToString(CultureInfo.InvariantCulture));
		}

		public string MonthDayYearString()
		{
			return (this.dt.ToLocalTime().Month.ToString(CultureInfo.InvariantCulture) + "/" + this.dt.ToLocalTime().Day.ToString(CultureInfo.InvariantCulture) + "/" + this.dt.ToLocalTime().Year.ToString(CultureInfo.InvariantCulture));
		}

		public string ShortDateTime()
		{
			DateTime local = this.dt.ToLocalTime();
			return (local.ToShortDateString() + " " + local.ToShortTimeString());
		}

		public string UTCMonthYearString()
		{
			DateTime utc = this.dt.ToUniversalTime();
			return (utc.Month.ToString(CultureInfo.InvariantCulture) + "/" + utc.Year.ToString(CultureInfo.InvariantCulture));
		}

		public long TimeT
		{
			get { return time_t; }
		}

		private DateTimeKind dt_kind = DateTimeKind.Local;

		/// <summary>
		/// Starts from the epoch as a UTC DateTime so that the stored value keeps UTC kind; a
		/// negative time_t gives a time before the epoch.
		/// </summary>
		public CCDateTime(long time_t)
		{
			this.time_t = time_t;
			this.dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			this.dt = this.dt.AddSeconds(time_t);
		}

		public CCDateTime(DateTime dtime)
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// The count is computed from the UTC form so that the local offset does not shift it,
			// and the cast truncates toward zero.
			this.time_t = (long)(dtime.ToUniversalTime() - epoch.ToUniversalTime()).TotalSeconds;
			this.dt = dtime.ToUniversalTime();
		}

		/// <summary>
		/// Copies time_t directly and rebuilds dt by converting through local time back to UTC.
		/// </summary>
		public CCDateTime(CCDateTime dtime)
		{
			this.time_t = dtime.time_t;
			this.dt = dtime.DateTimeObj().ToUniversalTime();
		}

		public string YMDHMSString()
		{
			return this.dt.ToLocalTime().ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		public string ShortTimeOfDayString()
		{
			// Local hour and minute, as GetDateFromTimeOfDayString reads them back.
			DateTime local = this.dt.ToLocalTime();
			// For example, local 9:05 gives "09:05".
			string result = local.Hour.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + ":" + local.Minute.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
			return (result);
		}

		/// <summary>
		/// Parses "H:mm"-style text as hours and minutes added to local midnight today. The values
		/// are not range-checked, so "25:30" lands at 01:30 tomorrow. A second colon leaves the
		/// rest in the minute part, so "10:20:30" gives "20:30", which int.Parse rejects.
		/// </summary>
		public static CCDateTime GetDateFromTimeOfDayString(string time_of_day)
		{
			// This default is replaced on success, and every other path throws, so it is never
			// returned unchanged.
			CCDateTime result = new CCDateTime(DateTime.Today);
			if (time_of_day != null && time_of_day.Length > 0)
			{
				try
				{
					// With no colon, IndexOf returns -1 and Substring throws, wrapped below like
					// any other parse failure.
					string hour = time_of_day.Substring(0, time_of_day.IndexOf(':'));
					string minute = time_of_day.Substring(time_of_day.IndexOf(':') + 1);
					int h = int.Parse(hour, CultureInfo.InvariantCulture);
					int m = int.Parse(minute, CultureInfo.InvariantCulture);
					result = new CCDateTime(DateTime.Today.AddHours(h).AddMinutes(m));
				}
				catch (Exception ex)
				{
					throw new CCDateTimeParseException("Error parsing time-of-day string", ex);
				}
			}
			else
			{
				throw new CCDateTimeParseException("Null or empty time-of-day string");
			}
			return (result);
		}

		/// <summary>
		/// dt_kind starts as Local, which selects the local short date-and-time form.
		/// </summary>
		public override string ToString()
		{
			if (this.dt_kind == DateTimeKind.Local)
				return ShortDateTime();
			return this.dt.ToString();
		}

		/// <summary>
		/// Unlike the other formatters, this one formats the stored UTC value without converting it
		/// to local time.
		/// </summary>
		public string YMDHMSFormattedString()
		{
			return this.dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Compares the UTC values, so the kinds always match; a null other throws
		/// NullReferenceException.
		/// </summary>
		public int CompareTo(CCDateTime other)
		{
			return this.dt.CompareTo(other.dt);
		}
	}

	[global::System.Serializable]
	public class CCDateTimeParseException : Exception
	{
		public CCDateTimeParseException () : base() { }
		public CCDateTimeParseException (string message) : base(message) { }
		public CCDateTimeParseException (string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// The serialization constructor that the Serializable exception pattern requires.
		/// </summary>
		protected CCDateTimeParseException (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
