/*
 * Shared helpers for the key/value converters. They hold the key and element delimiters, sort a
 * type into one of five conversion kinds, and provide a base class that caches the fields of T
 * when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NorneRel.Data
{
    public class ConverterUtility
    {
        public enum ConvertType
        {
            PRIMITIVE,
            ARRAY,
            LIST,
            DICTIONARY,
            OBJECT
        }

        /// <summary>
        /// Separates the elements of an array or list stored in one value; Split uses the same
        /// character.
        /// </summary>
        private const char ARRAY_DELIMITER = '|';
        private const char MEMBER_DELIMITER = '-';
        /// <summary>
        /// For example, CreateKey("player", "hp") returns "player-hp".
        /// </summary>
        public static string CreateKey(string root, string name)
        {
            return root + MEMBER_DELIMITER + name;
        }

        public static string ConcatMember (string member, string result) {
            return member + ARRAY_DELIMITER + result;
        }

        public static string[] Split (string value) {
            return value.Split (new char[] { ARRAY_DELIMITER });
        }

        public static bool IsArray(Type type)
        {
            return type.IsArray;
        }

        public static bool IsDictionary(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>);
        }

        public static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// string and DateTime count as primitive, so they are stored as single values rather than
        /// walked.
        /// </summary>
        public static bool IsPrimitive(Type type)
        {
            return type.IsPrimitive || type.Equals(typeof(string)) || type.Equals(typeof(DateTime));
        }

        /// <summary>
        /// The order of tests matters: primitive, then array, list and dictionary, and anything
        /// else is OBJECT. Only exact List&lt;&gt; and Dictionary&lt;,&gt; types match, so other
        /// collection types are treated as OBJECT.
        /// </summary>
        public static ConvertType GetConvertType(Type type)
        {
            if (IsPrimitive(type))
            {
                return ConvertType.PRIMITIVE;
            }
            else if (IsArray(type))
            {
                return ConvertType.ARRAY;
            }
            else if (IsList(type))
            {
                return ConvertType.LIST;
            }
            else if (IsDictionary(type))
            {
                return ConvertType.DICTIONARY;
            }
            else
            {
                return ConvertType.OBJECT;
            }
        }
    }

    public abstract class DataConverter<T> where T : new()
    {
        protected FieldInfo[] fieldArr;
        protected string rootName;
        public DataConverter(string rootName)
        {
            Type dataType = typeof(T);
            this.rootName = rootName;
            // Type.GetFields() with no flags returns public fields only, so private fields are
            // neither written nor read.
            fieldArr = dataType.GetFields();
        }
    }


}
