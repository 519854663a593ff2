/*
 * Flattens an object of type T into key/value pairs and passes each pair to a callback instead of
 * returning a collection. Keys join the root name and field names with "-". Primitive fields pass
 * their raw value, arrays and lists become one "|"-joined string, dictionaries and ForceParse
 * fields become JSON, and any other field type is walked field by field. ConvertToObject reads
 * this same layout back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using JsonFx.Json;
using NorneRel.Utilities;
using System.Text;

namespace NorneRel.Data
{
    public class ConvertToKV<T> : DataConverter<T> where T : new()
    {
        public ConvertToKV(string rootName) : base(rootName) { }
        public void Convert(T data, Action<string, object> callback)
        {
            // A null object only logs a warning; the loop over the fields still runs.
            if (data == null) {
                Debug.LogWarning (String.Format ("DataConverter<{0}> | data to flatten is null.", typeof(T).ToString ()));
            }
            foreach (var field in fieldArr)
            {
                string fieldName = field.Name;
                string valueKey = ConverterUtility.CreateKey(this.rootName, fieldName);
                RecursiveFlatten(valueKey, field, data, callback);
            }
        }

        private string ObjectToString (object member) {
            string result = string.Empty;
            StringBuilder jsonBuilder = new StringBuilder ();
            JsonWriterSettings config = JsonSettings.writerSettings;
            JsonWriter jsonWriter = new JsonWriter (jsonBuilder, config);
            jsonWriter.Write (member);
            result = jsonBuilder.ToString ();
            return result;
        }

        private string ArrayToString (object member) {
            string result = string.Empty;
            StringBuilder jsonBuilder = new StringBuilder ();
            JsonWriterSettings config = JsonSettings.writerSettings;
            JsonWriter jsonWriter = new JsonWriter (jsonBuilder, config);
            // Each element becomes a string and the pieces are joined with "|". For example, int[]
            // {1, 2, 3} gives "1|2|3", and an empty array gives an empty string.
            foreach (var x in (System.Collections.IEnumerable)member) {
                string str;
                // Null entries in string arrays or lists become empty text rather than JSON null.
                if (x == null && (member is string[] || member is List<string>)) {
                    str = string.Empty;
                } else if (x == null || !ConverterUtility.IsPrimitive (x.GetType ())) {
                    jsonWriter.Write (x);
                    str = jsonBuilder.ToString ();
                    // Clearing the builder after each write keeps every element's JSON separate;
                    // without it, each piece would repeat all the earlier elements.
                    jsonBuilder.Length = 0;
                } else {
                    str = x.ToString ();
                }
                if (string.IsNullOrEmpty (result)) {
                    result = str;
                } else {
                    result = ConverterUtility.ConcatMember (result, str);
                }
            }
            return result;
        }

        private void RecursiveFlatten(string valueKey, FieldInfo field, object member, Action<string, object> callback)
        {
            Type fieldType = field.FieldType;
            // ForceParse only matters for types that are not primitive, array or list, because
            // those branches are tested first.
            bool ignoreResursive = field.GetCustomAttributes(typeof(ForceParse), false).Length > 0;

            if (ConverterUtility.IsPrimitive(fieldType))
            {
                object value = field.GetValue(member);
                callback.Invoke(valueKey, value);

            }
            else if (ConverterUtility.IsArray(fieldType) || ConverterUtility.IsList(fieldType))
            {
                object fieldValue = field.GetValue(member);

                // A null array or list is reported as a null value, while an empty one gives an
                // empty string.
                string arrayText = (fieldValue == null) ? null : ArrayToString (fieldValue);

                callback.Invoke(valueKey, arrayText);

            }
            else if (ConverterUtility.IsDictionary(fieldType) || ignoreResursive)
            {
                object objField = field.GetValue(member);
                string json = ObjectToString (objField);
                callback.Invoke(valueKey, json);

            }
            else
            {
                Type subType = fieldType;
                FieldInfo[] subFields = ((fieldType)).GetFields();
                foreach (var subField in subFields)
                {
                    // Each public sub-field gets the parent key extended by its own name. For
                    // example, root "player", field "stats" and sub-field "hp" give
                    // "player-stats-hp".
                    string subKey = ConverterUtility.CreateKey(valueKey, subField.Name);
                    
                    object fieldValue = field.GetValue(member);
                    if (fieldValue != null)
                    {
                        RecursiveFlatten(subKey, subField, fieldValue, callback);
                    }
                    else
                    {
                        // When the nested object is null, each of its direct sub-field keys is
                        // reported with null and deeper levels are not visited.
                        callback.Invoke(subKey, null);
                    }
                }
            }

        }
    }
}
