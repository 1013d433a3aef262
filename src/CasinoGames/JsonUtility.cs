using System;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// This class is used to define set of methods that applies regular operations on JSON data
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// This method is used to parse the jsonData into given custom type object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public static T ParseIntoObject<T>(this string jsonData)
        {
            // This uses Newtonsoft, while ParseIntoJsonObject uses LitJson; this class converts
            // between the two by going through JSON text.
            return JsonConvert.DeserializeObject<T>(jsonData);
        }

        /// <summary>
        /// This method is used to parse the json object to string
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <returns></returns>
        public static string ParseIntoString(this object jsonObject)
        {
            return JsonConvert.SerializeObject(jsonObject);
        }


        /// <summary>
        /// This method is used to parse the json type string into jsonData object
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static JsonData ParseIntoJsonObject(this string jsonString)
        {
            // Null or empty input gives null instead of a parse error, so callers must check for
            // null.
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }
            return JsonMapper.ToObject(jsonString);
        }

        /// <summary>
        /// This method is used to convert into valid json string
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public static string ConvertToValidJson(this string jsonData)
        {
            return JToken.Parse(jsonData).ToString();
        }

        /// <summary>
        /// This method is used to remove brackets from string
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static string RemoveJsonBrackets(this string jsonString)
        {
            // Only a leading "[" is checked; the last character is dropped without checking that
            // it is "]". Strings of two characters or fewer, such as "[]", are returned unchanged.
            if (jsonString.Length > 2)
            {
                if (jsonString.StartsWith("["))
                {
                    return jsonString.Substring(1, jsonString.Length - 2);
                }
            }
            return jsonString;
        }

        /// <summary>
        /// This method is used to verify whether the string is valid json string
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public static bool IsValidJson(this string jsonData)
        {
            // This is only a first-character check after removing spaces; it does not parse the
            // text, so "{oops" passes.
            jsonData=jsonData.Replace(" ", "");
            return jsonData.StartsWith("{") || jsonData.StartsWith("[");
        }

        /// <summary>
        /// This method is used to check whether the success key value is greater than or equals to 1
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsSuccessValueGreaterThanOrEqualsToOne(this JsonData data)
        {
            // A reply may be an object or an array wrapping one; for an array, only element 0 is
            // read. A missing "success" key throws.
            if (data.IsArray)
            {
                return int.Parse(data[0]["success"].ToString()) >= 1;
            }
            return int.Parse(data["success"].ToString()) >= 1;
        }

        /// <summary>
        /// This method is used check whether the success value is 1
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsSuccess(this JsonData data)
        {
            if (data.IsArray)
            {
                // This is a string compare, so a success value of 2 or "1.0" counts as a failure
                // here, unlike IsSuccessValueGreaterThanOrEqualsToOne.
                return data[0]["success"].ToString() == "1";
            }
            return data["success"].ToString() == "1";
        }

        /// <summary>
        /// This method is used to exract the data part from response
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static JsonData ExtractData(this JsonData data)
        {
            if (data.IsArray)
            {
                return data[0]["data"];
            }
            return data["data"];
        }
        /// <summary>
        /// This method is used to extract the message part from response
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetMessage(this JsonData data)
        {
            if (data.IsArray)
            {
                return data[0]["message"].ToString();
            }
            return data["message"].ToString();
        }

        /// <summary>
        /// This method is used to convert ICollection into array
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static string[] ParseCollectionIntoArray(this ICollection<string> collection)
        {
            if (collection == null)
            {
                return null;
            }

            string[] array = new string[collection.Count];
            collection.CopyTo(array, 0);

            return array;
        }
    }
}
