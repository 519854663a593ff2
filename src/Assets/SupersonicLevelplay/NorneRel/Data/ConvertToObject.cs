/*
 * Rebuilds an object of type T from string values that a callback looks up by key, the reverse of
 * ConvertToKV. Convert walks T's public fields and builds the same "-"-joined keys.
 * RecursiveUnFlatten either asks the callback for one value and parses it by field kind, or
 * descends into a nested object. A null from the callback means the key is missing, and Convert
 * returns default(T) when no key at all was found, so an absent record can be told apart from one
 * that has default fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;
using JsonFx.Json;
using NorneRel.Utilities;

namespace NorneRel.Data
{
    public class ConvertToObject<T> : DataConverter<T> where T : new()
    {
        public ConvertToObject (string rootName) : base (rootName) { }
        public T Convert(Func<string, string> kvCallback)
        {
            bool success = false;
            T localData = new T();
            foreach (var field in fieldArr)
            {
                string fieldName = field.Name;
                string key = ConverterUtility.CreateKey(rootName, fieldName);

                // Once any top-level field is found, success stays true; later misses cannot reset
                // it.
                success = RecursiveUnFlatten(key, field, localData, kvCallback) ? true : success;
            }

            if (success)
            {
                return localData;
            }
            else
            {
                // return a null value
                return default(T);
            }
        }

        // primitive
        private void ParseField(string key, FieldInfo field, object localData, string value)
        {
            // value is validated inside RecursiveUnFlatten
            TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(field.FieldType);
            // Uses the field type's TypeConverter, so text such as "42" becomes an int for an int
            // field.
            object parsed = converter.ConvertFromString (value);

            object member = field.GetValue(localData);
            field.SetValue(localData, parsed);
        }

        // array
        private void ParseArrayField(string key, FieldInfo field, object localData, string value)
        {
            string[] rawData;
            // An empty value gives a zero-length array, which matches how ConvertToKV writes an
            // empty array.
            if (string.IsNullOrEmpty (value)) {
                rawData = new string[0];
            }
            else {
                rawData = ConverterUtility.Split(value);
            }
            
            Type fieldType = field.FieldType;
            Type elementType = fieldType.GetElementType ();
   
            bool isObjectFlag = !ConverterUtility.IsPrimitive(elementType);
            TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(elementType);

            // Creates a single-dimension array of the element type, sized to the number of
            // "|"-separated parts.
            Array arr = Array.CreateInstance(elementType, rawData.Length);
            for (int i = 0; i < rawData.Length; i++)
            {
                object newObj = ParseObject (isObjectFlag, rawData [i], elementType, converter);
                arr.SetValue(newObj, i);
            }

            field.SetValue(localData, arr);
        }

        private static object ParseObject (bool isObjectFlag, string rawString, Type elementType, TypeConverter converter) {
            object result;
            // Non-primitive text is first read as untyped JSON. Only when that result cannot be
            // assigned to the target type is the text read again as the target type.
            if (isObjectFlag) {
                JsonReaderSettings config = JsonSettings.readerSettings;
                var reader = new JsonReader (rawString, config);
                result = reader.Deserialize ();
                if (result != null && !elementType.IsAssignableFrom(result.GetType ())) {
                    result = JsonReader.Deserialize (rawString, elementType);
                }
            }
            else {
                result = converter.ConvertFromString (rawString);
            }
            return result;
        }

        // list
        private void ParseListField(string key, FieldInfo field, object localData, string value)
        {
            string[] rawData;
            // An empty value leaves rawData null, which ends in an empty list.
            rawData = string.IsNullOrEmpty (value) ? null : ConverterUtility.Split (value);

            object refData = field.GetValue (localData);
            Type elementType = field.FieldType.GetGenericArguments()[0];
            bool isObjectFlag = !ConverterUtility.IsPrimitive(elementType);
            TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(elementType);

            IList refList = refData as IList;
            // An existing list instance is cleared and refilled, so other references to it see the
            // new contents. A new list is created only when the field is null.
            if (refList != null) {
                refList.Clear ();
            }
            else {
                refList = (IList)Activator.CreateInstance (field.FieldType);
            }
            if (rawData != null) {
                for (int i = 0; i < rawData.Length; i++) {
                    object newObj = ParseObject (isObjectFlag, rawData [i], elementType, converter);
                    refList.Add (newObj);
                }
            }

            field.SetValue (localData, refList);
        }

        // object
        private void ParseObjectField(string key, FieldInfo field, object localData, string value)
        {
            Type fieldType = field.FieldType;
            bool isObjectFlag = !ConverterUtility.IsPrimitive(fieldType);
            TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(fieldType);
            object parsed = ParseObject (isObjectFlag, value, fieldType, converter);
            field.SetValue(localData, parsed);
        }

        /// <summary>
        /// Returns whether anything was found under this key. Leaf kinds and ForceParse objects
        /// read a single value; other objects recurse into their fields.
        /// </summary>
        private bool RecursiveUnFlatten(string key, FieldInfo field, object localData, Func<string, string> kvCallback)
        {
            Type fieldType = field.FieldType;

            var convertType = ConverterUtility.GetConvertType(fieldType);
            bool ignoreResursive = false;
            if (convertType == ConverterUtility.ConvertType.OBJECT) 
            {
                ignoreResursive = field.GetCustomAttributes(typeof(ForceParse), false).Length > 0;
            }

            if (convertType != ConverterUtility.ConvertType.OBJECT || ignoreResursive)
            {

                string value = kvCallback.Invoke(key);
                // A missing key leaves the field at whatever T's constructor set.
                if (value == null) {
                    return false;
                }
                switch (convertType)
                {
                    case ConverterUtility.ConvertType.PRIMITIVE:
                        // An empty primitive value counts as found but leaves the field unchanged.
                        if (!string.IsNullOrEmpty (value)) {
                            ParseField (key, field, localData, value);
                        }
                        break;
                    case ConverterUtility.ConvertType.ARRAY:
                        ParseArrayField (key, field, localData, value);
                        break;
                    case ConverterUtility.ConvertType.LIST:
                        ParseListField (key, field, localData, value);
                        break;
                    case ConverterUtility.ConvertType.DICTIONARY:
                    // Dictionaries and ForceParse objects are stored as one JSON string and parsed
                    // back as a whole.
                    case ConverterUtility.ConvertType.OBJECT:
                    default:
                        // parse as string
                        ParseObjectField (key, field, localData, value);
                        break;

                }
                return true;
            }
            else
            {
                Type subType = (fieldType);
                FieldInfo[] subFields = subType.GetFields();
                object innerData = field.GetValue (localData);
                bool success = false;
                if (innerData == null) {
                    // A null nested object is created so its fields can be filled, which requires
                    // the field type to have a parameterless constructor.
                    innerData = Activator.CreateInstance (field.FieldType);
                }
                foreach (var subField in subFields)
                {
                    string subKey = ConverterUtility.CreateKey(key, subField.Name);
                    // success becomes true once any sub-field is found and stays true after that.
                    bool temp = RecursiveUnFlatten (subKey, subField, innerData, kvCallback) ? true : success;
                    success = temp;
                }

                if (success) {
                    // if none of the child met, skip to the next key
                    field.SetValue (localData, innerData);
                }
                return success;
            }
        }
    }

}
