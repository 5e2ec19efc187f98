// BxTime: a time of day to the minute, stored as SAP Business One does (HHMM integer, e.g. 1330 = 13:30).
using System;

namespace BxLibCore
{
    public struct BxTime : IComparable<BxTime>
    {
        private readonly int myHHMM;

        /// <summary>00:00 stands for both the first and the last minute of a day (a shift ending there ends on the next date).</summary>
        public static readonly BxTime LastOrFirstMinuteInDay = new BxTime(0);

        /// <summary>From the SAP internal format HHMM, e.g. 400 = 04:00.</summary>
        public BxTime(int hhmm)
        {
            if (hhmm < 0 || hhmm > 2400 || hhmm % 100 > 59)
                throw new ArgumentOutOfRangeException(nameof(hhmm), hhmm, "Not a time in the HHMM format");
            myHHMM = hhmm % 2400;
        }

        public BxTime(int hour, int minute) : this(hour * 100 + minute)
        {
            if (minute < 0 || minute > 59)
                throw new ArgumentOutOfRangeException(nameof(minute), minute, "Not a minute");
        }

        /// <summary>From a time of day; seconds are dropped.</summary>
        public BxTime(TimeSpan timeOfDay) : this(timeOfDay.Hours, timeOfDay.Minutes)
        {
        }

        public int Hour { get { return myHHMM / 100; } }

        public int Minute { get { return myHHMM % 100; } }

        public int SBOInternalFormatInteger { get { return myHHMM; } }

        public string SBOInternalFormat { get { return myHHMM.ToString(System.Globalization.CultureInfo.InvariantCulture); } }

        public int CompareTo(BxTime other)
        {
            return myHHMM.CompareTo(other.myHHMM);
        }

        public static bool operator ==(BxTime a, BxTime b) { return a.myHHMM == b.myHHMM; }

        public static bool operator !=(BxTime a, BxTime b) { return a.myHHMM != b.myHHMM; }

        public override bool Equals(object obj) { return obj is BxTime && ((BxTime)obj).myHHMM == myHHMM; }

        public override int GetHashCode() { return myHHMM; }

        public override string ToString() { return Hour.ToString("00") + ":" + Minute.ToString("00"); }
    }
}
