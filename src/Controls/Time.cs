/*
 * Holds a time of day as hour, minute and second, with each setter clamping its value into range
 * so every instance is a valid clock time. The comparison operators build on two primitives:
 * equality checks the three parts, and greater-than orders by hour, then minute, then second. The
 * other operators combine these two, and a null Time orders below any non-null one. Text output
 * comes either unpadded or as zero-padded 24-hour text via a DateTime.
 */
using System;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// 时间
    /// </summary>
    public class Time
    {
        /// <summary>
        /// The parameterless constructor leaves all three fields at zero, so such an instance reads
        /// 00:00:00.
        /// </summary>
        private int _hour;
        private int _minute;
        private int _second;

        /// <summary>
        /// 构造
        /// </summary>
        public Time()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        public Time(int hour, int minute, int second)
        {
            // These assign through the properties, not the fields, so out-of-range input is
            // clamped; for example, Time(25, -3, 70) becomes 23:00:59.
            this.Hour = hour;
            this.Minute = minute;
            this.Second = second;
        }

        /// <summary>
        /// 时
        /// </summary>
        public int Hour
        {
            get => this._hour;
            set
            {
                // Values are clamped rather than rejected, so no setter throws.
                if (value < 0)
                    value = 0;
                if (value > 23)
                    value = 23;
                this._hour=value;
            }
        }

        /// <summary>
        /// 分
        /// </summary>
        public int Minute
        {
            get => this._minute;
            set
            {
                if (value < 0)
                    value = 0;
                if (value > 59)
                    value = 59;
                this._minute=value;
            }
        }

        /// <summary>
        /// 秒
        /// </summary>
        public int Second
        {
            get => this._second;
            set
            {
                if (value < 0)
                    value = 0;
                if (value > 59)
                    value = 59;
                this._second=value;
            }
        }

        /// <summary>
        /// 获取格式化字符串
        /// </summary>
        /// <param name="isIncludeSecond"></param>
        /// <returns></returns>
        public string GetFormatString(bool isIncludeSecond = false)
        {
            // Today's date only serves as a carrier. The clamped parts always form a valid
            // DateTime, and the date never appears in the output.
            var time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,Hour,Minute,Second);
            // For example, 9:5:7 formats as "09:05", or as "09:05:07" with seconds.
            return isIncludeSecond ? time.ToString("HH:mm:ss") : time.ToString("HH:mm");
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A non-Time or null argument gives false.
            var org = obj as Time;
            return org != null && this._hour == org._hour && this.Hour == org.Hour && this._minute == org._minute &&
                   this.Minute == org.Minute && this._second == org._second && this.Second == org.Second;
        }
        /// <summary>
        /// 是否相同
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        protected bool Equals(Time other)
        {
            // This compares only the three fields and matches the public Equals for any two Time
            // instances.
            return this._hour == other._hour && this._minute == other._minute && this._second == other._second;
        }
        /// <summary>
        /// 获取hashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Each step multiplies by 397 before the XOR. For example, 1:2:3 gives 397^2 = 399,
            // then 399*397 = 158403, and 158403^3 = 158400.
            int num = this._hour;
            num = num * 397 ^ this._minute;
            num = num * 397 ^ this._second;
            return num;
        }

        /// <summary>
        /// 是否相等
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public static bool operator ==(Time time1, Time time2)
        {
            // The casts to object avoid calling this operator again, which would recurse.
            if ((object)time1==null)
            {
                return (object)time2 == null;
            }
            if ((object)time2==null)
                return false;
            return time1.Hour == time2.Hour && time1.Minute==time2.Minute&&time1.Second==time2.Second;
        }
        /// <summary>
        /// 是否不相等
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public static bool operator !=(Time time1, Time time2)
        {
            return !(time1 == time2);
        }
        /// <summary>
        /// 是否>
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public static bool operator >(Time time1, Time time2)
        {
            // This == is the overloaded operator, which handles nulls. A null left side is never
            // greater, and any non-null value is greater than null.
            if (time1 == null)
                return false;
            if (time2==null)
                return true;
            // Each part is compared only when all higher parts are equal.
            if (time1.Hour>time2.Hour)
                return true;
            if (time1.Hour < time2.Hour)
                return false;
            if (time1.Minute>time2.Minute)
                return true;
            if (time1.Minute<time2.Minute)
                return false;
            return time1.Second > time2.Second;
        }

        /// <summary>
        /// copy
        /// </summary>
        /// <returns></returns>
        public Time Copy()
        {
            // This returns an independent instance, so changing the copy leaves the original as it
            // was.
            return new Time(this.Hour,this.Minute,this.Second);
        }
        /// <summary>
        /// 是否&lt;
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public static bool operator <(Time time1, Time time2)
        {
            // Defined as the negation of >=. So null < x is true for non-null x, and null < null
            // is false.
            return !(time1>=time2);
        }
        /// <summary>
        /// 是否>=
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public static bool operator >=(Time time1, Time time2)
        {
            // Both sides are evaluated through the operators above, so nulls follow the same
            // ordering.
            return time1 > time2 || time1 == time2;
        }
        /// <summary>
        /// 是否&lt;=
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public static bool operator <=(Time time1, Time time2)
        {
            return time1 < time2 || time1 == time2;
        }

        /// <summary>
        /// 转string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Parts are not zero-padded, so 9:5:7 gives "9:5:7". Use GetFormatString for padded
            // text.
            return $"{this.Hour}:{this.Minute}:{this.Second}";
        }

        /// <summary>
        /// 最小时间
        /// </summary>
        public static Time MinValue=>new Time();
        /// <summary>
        /// 最大时间
        /// </summary>
        public static Time MaxValue=>new Time(23,59,59);
    }
}
