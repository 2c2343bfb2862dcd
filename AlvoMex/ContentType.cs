/*
 * Attaches a string to enum members through the StringValue attribute and reads it back by
 * reflection. GetStringValue finds the field named by the value and returns its first StringValue,
 * so ContentType_e.ApplicationJson gives "application/json".
 */
using System;
using System.Reflection;

namespace AlvoMex
{
    public class StringValue : System.Attribute
    {
        private readonly string _value;

        public StringValue(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }

    }

    public static class StringEnum
    {
        public static string GetStringValue(Enum value)
        {
            string output = null;
            Type type = value.GetType();

            FieldInfo fi = type.GetField(value.ToString());
            StringValue[] attrs =
               fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];
            // A member without the attribute yields null.
            if (attrs.Length > 0)
            {
                output = attrs[0].Value;
            }

            return output;
        }
    }
}
