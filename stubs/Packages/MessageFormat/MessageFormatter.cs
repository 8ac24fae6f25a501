// Stand-in for the Jeffijoe.MessageFormat library: MessageFormatter.Format with named
// {Variable} placeholders filled from the public properties of an object.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Jeffijoe.MessageFormat
{
    public class MessageFormatter
    {
        /// <summary>
        /// Replaces each {Name} in the pattern with the value of the property Name of args.
        /// </summary>
        public static string Format(string pattern, object args)
        {
            var result = new StringBuilder();
            int i = 0;
            while (i < pattern.Length)
            {
                int start = pattern.IndexOf('{', i);
                if (start < 0)
                {
                    result.Append(pattern, i, pattern.Length - i);
                    break;
                }
                int end = pattern.IndexOf('}', start + 1);
                if (end < 0)
                {
                    throw new FormatException("Unclosed '{' at position " + start + " of the pattern.");
                }
                result.Append(pattern, i, start - i);
                string name = pattern.Substring(start + 1, end - start - 1).Trim();
                result.Append(Convert.ToString(Lookup(args, name), CultureInfo.CurrentCulture));
                i = end + 1;
            }
            return result.ToString();
        }

        private static object Lookup(object args, string name)
        {
            PropertyInfo property = args == null ? null
                : args.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                throw new ArgumentException("The pattern names '" + name + "', which the arguments do not hold.");
            }
            return property.GetValue(args, null);
        }
    }
}
