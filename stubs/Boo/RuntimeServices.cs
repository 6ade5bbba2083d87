// Stands in for the Boo runtime's dynamic operations (Boo.Lang.Runtime.RuntimeServices).
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (value is Delegate d && typeof(Delegate).IsAssignableFrom(toType))
                return Delegate.CreateDelegate(toType, d.Target, d.Method);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
                return Convert.ChangeType(value, toType);
            return value;
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null) return rhs.Equals(null);
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        static bool IsNumber(object o) => o is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal;

        public static string op_Addition(string lhs, object rhs) => lhs + rhs;

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;

        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            if (IsNumber(value)) return Convert.ToDouble(value) != 0;
            if (value is string s) return s.Length > 0;
            return true;
        }

        public static bool UnboxBoolean(object value) => value is bool b ? b : ((IConvertible)value).ToBoolean(null);

        public static int UnboxInt32(object value) => value is int i ? i : ((IConvertible)value).ToInt32(null);
    }
}
