using System;
using System.Globalization;
using System.Numerics;

namespace TaldeNor.DataTypes
{
    /// <summary>
    /// Whole number of any size for the economy (resources, prices, rewards, powers). It never
    /// changes once made: every operator returns a new value. Sums and products with a float
    /// are computed exactly on the float's decimal form and cut toward zero.
    /// </summary>
    public class CocInt
    {
        /// <summary>
        /// The order suffix of each power of a thousand, as ToPrettyString shows it. Past the
        /// last one the order is written as "E" and its power of ten.
        /// </summary>
        private static readonly string[] Orders = { "", "K", "M", "B", "T", "QA", "QI", "SX", "SP", "OC", "NO", "DC",
            "UD", "DD", "TD", "QAD", "QID", "SXD", "SPD", "OCD", "NOD", "VG" };

        private readonly BigInteger _value;

        public CocInt() : this(BigInteger.Zero)
        {
        }

        public CocInt(long value) : this(new BigInteger(value))
        {
        }

        /// <summary>
        /// Reads plain digits, and also a decimal or exponent form ("1.5e30"), cut toward zero.
        /// </summary>
        public CocInt(string value)
        {
            if (!BigInteger.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _value))
            {
                _value = new BigInteger(Math.Truncate(double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture)));
            }
        }

        private CocInt(BigInteger value)
        {
            _value = value;
        }

        public bool IsNegative
        {
            get { return _value.Sign < 0; }
        }

        public static implicit operator CocInt(long value)
        {
            return new CocInt(value);
        }

        public static explicit operator CocInt(string value)
        {
            return new CocInt(value);
        }

        public static CocInt operator +(CocInt a, CocInt b)
        {
            return new CocInt(a._value + b._value);
        }

        public static CocInt operator +(CocInt a, long b)
        {
            return new CocInt(a._value + b);
        }

        public static CocInt operator +(CocInt a, float b)
        {
            int scale;
            BigInteger mantissa = Mantissa(b, out scale);
            BigInteger unit = BigInteger.Pow(10, scale);
            return new CocInt((a._value * unit + mantissa) / unit);
        }

        public static CocInt operator ++(CocInt a)
        {
            return new CocInt(a._value + 1);
        }

        public static CocInt operator -(CocInt a, CocInt b)
        {
            return new CocInt(a._value - b._value);
        }

        public static CocInt operator -(CocInt a)
        {
            return new CocInt(-a._value);
        }

        public static CocInt operator *(CocInt a, CocInt b)
        {
            return new CocInt(a._value * b._value);
        }

        public static CocInt operator *(int a, CocInt b)
        {
            return new CocInt(a * b._value);
        }

        public static CocInt operator *(CocInt a, long b)
        {
            return new CocInt(a._value * b);
        }

        public static CocInt operator *(CocInt a, float b)
        {
            return Multiply(a, b);
        }

        public static CocInt operator *(float a, CocInt b)
        {
            return Multiply(b, a);
        }

        public static CocInt operator /(CocInt a, CocInt b)
        {
            return new CocInt(a._value / b._value);
        }

        public static CocInt operator /(CocInt a, int b)
        {
            return new CocInt(a._value / b);
        }

        public static bool operator ==(CocInt a, CocInt b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a._value == b._value;
        }

        public static bool operator !=(CocInt a, CocInt b)
        {
            return !(a == b);
        }

        public static bool operator <(CocInt a, CocInt b)
        {
            return a._value < b._value;
        }

        public static bool operator >(CocInt a, CocInt b)
        {
            return a._value > b._value;
        }

        public static bool operator <=(CocInt a, CocInt b)
        {
            return a._value <= b._value;
        }

        public static bool operator >=(CocInt a, CocInt b)
        {
            return a._value >= b._value;
        }

        public int CompareTo(CocInt other)
        {
            return Math.Sign(_value.CompareTo(other._value));
        }

        public override bool Equals(object obj)
        {
            CocInt other = obj as CocInt;
            return !ReferenceEquals(other, null) && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        /// <summary>
        /// Plain digits, with a leading minus when negative; the constructor reads it back.
        /// </summary>
        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Short form for the screen: below a thousand the plain number, else the value in its
        /// power of a thousand with the given decimals, rounded half away from zero, and the
        /// order suffix. 1234 is "1.23K", 999999 is "1.00M", -15000 with 1 decimal is "-15.0K".
        /// </summary>
        public string ToPrettyString(int decimals = 2)
        {
            string number;
            string order;
            Split(decimals, out number, out order);
            return number + order;
        }

        /// <summary>
        /// The order suffix that ToPrettyString shows with the same decimals ("" below a thousand).
        /// </summary>
        public string GetNumberOrder(int decimals)
        {
            string number;
            string order;
            Split(decimals, out number, out order);
            return order;
        }

        /// <summary>
        /// The whole n-th root (the largest r with r^n not above the value), found by halving
        /// the range that holds it. A negative value has no root here and gives -1.
        /// </summary>
        public static CocInt NThRootBisection(CocInt value, int n)
        {
            if (value._value.Sign < 0)
            {
                return new CocInt(-1);
            }
            BigInteger low = BigInteger.Zero;
            BigInteger high = BigInteger.One << (int)(value._value.GetBitLength() / n + 1);
            while (low < high)
            {
                BigInteger middle = (low + high + 1) / 2;
                if (BigInteger.Pow(middle, n) <= value._value)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return new CocInt(low);
        }

        private void Split(int decimals, out string number, out string order)
        {
            BigInteger abs = BigInteger.Abs(_value);
            int group = (abs.ToString(CultureInfo.InvariantCulture).Length - 1) / 3;
            if (group == 0)
            {
                number = _value.ToString(CultureInfo.InvariantCulture);
                order = Orders[0];
                return;
            }
            BigInteger unit = BigInteger.Pow(1000, group);
            BigInteger scale = BigInteger.Pow(10, decimals);
            BigInteger scaled = (abs * scale * 2 + unit) / (unit * 2);
            if (scaled >= scale * 1000)
            {
                group++;
                scaled = (scaled + 500) / 1000;
            }
            string digits = (scaled / scale).ToString(CultureInfo.InvariantCulture);
            if (decimals > 0)
            {
                digits += "." + (scaled % scale).ToString(CultureInfo.InvariantCulture).PadLeft(decimals, '0');
            }
            number = (_value.Sign < 0 ? "-" : "") + digits;
            order = group < Orders.Length ? Orders[group] : "E" + (group * 3);
        }

        /// <summary>
        /// The float as a whole mantissa over a power of ten, from its decimal form with seven
        /// significant digits (0.01f counts as 0.01). A float too big for that is whole already.
        /// </summary>
        private static BigInteger Mantissa(float value, out int scale)
        {
            scale = 0;
            if (Math.Abs(value) >= 7.9e28f)
            {
                return new BigInteger(value);
            }
            int[] bits = decimal.GetBits((decimal)value);
            BigInteger mantissa = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
            scale = (bits[3] >> 16) & 0xFF;
            return bits[3] < 0 ? -mantissa : mantissa;
        }

        private static CocInt Multiply(CocInt a, float b)
        {
            int scale;
            BigInteger mantissa = Mantissa(b, out scale);
            return new CocInt(a._value * mantissa / BigInteger.Pow(10, scale));
        }
    }
}
