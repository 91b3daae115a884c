// Stands in for the Java binding types of Mono.Android (Java.Lang, Java.Util) and Android.Runtime.
using System;
using System.Globalization;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        readonly object value;
        public Object() { }
        Object(object value) { this.value = value; }
        public static implicit operator Object(string value) => value == null ? null : new Object(value);
        public static implicit operator Object(int value) => new Object(value);
        /// <summary>
        /// Without a wrapped value, this gives the .NET type name, not the Java class name and hash
        /// that Mono.Android's object returns.
        /// </summary>
        public override string ToString() => value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : base.ToString();
        public override bool Equals(object obj) => value == null ? base.Equals(obj) : obj is Object o && Equals(value, o.value);
        public override int GetHashCode() => value?.GetHashCode() ?? base.GetHashCode();
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>A Java enum bound as a class with static instances (Paint.Style.Stroke, ...).</summary>
    public abstract class Enum : Object
    {
        readonly string name;
        protected Enum(string name) { this.name = name; }
        public string Name() => name;
        public override string ToString() => name;
    }
}

namespace Java.Util
{
    public enum CalendarField { Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    public class TimeZone : Java.Lang.Object
    {
        internal readonly TimeZoneInfo Info;
        TimeZone(TimeZoneInfo info) { Info = info; }
        static TimeZone @default;
        public static TimeZone Default { get => @default ?? new TimeZone(TimeZoneInfo.Local); set => @default = value; }
    }

    /// <summary>Lenient Gregorian calendar: fields are kept as set and combined when TimeInMillis is read.</summary>
    public class Calendar : Java.Lang.Object
    {
        readonly TimeZone zone;
        readonly int[] fields = new int[15];
        Calendar(TimeZone zone) { this.zone = zone; TimeInMillis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public static Calendar GetInstance(TimeZone zone) => new Calendar(zone);
        public void Set(CalendarField field, int value) { fields[(int)field] = value; }
        public long TimeInMillis
        {
            get
            {
                var local = new DateTime(fields[1], 1, 1).AddMonths(fields[2]).AddDays(fields[5] - 1).AddHours(fields[11])
                    .AddMinutes(fields[12]).AddSeconds(fields[13]).AddMilliseconds(fields[14]);
                return new DateTimeOffset(local, zone.Info.GetUtcOffset(local)).ToUnixTimeMilliseconds();
            }
            set
            {
                var t = TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(value), zone.Info);
                fields[1] = t.Year; fields[2] = t.Month - 1; fields[5] = t.Day; fields[11] = t.Hour;
                fields[12] = t.Minute; fields[13] = t.Second; fields[14] = t.Millisecond;
            }
        }
    }
}
