using System.Collections.Generic;

namespace RG.Utils
{
    /// <summary>
    /// Splits a JSON object whose values are all objects into key and raw object text. For example,
    /// {"a":{"x":1},"b":{}} gives a → {"x":1} and b → {}.
    /// </summary>
    public class JSONUtilities
    {
        /// Deserialization function that splits the pretty json so that each item can be parsed by JsonUtility
        /// This function is based off of the following implementation:
        /// https://forum.unity.com/threads/using-jsonutility-to-deserialize-a-json-dictionary.909864/
        public static Dictionary<string, string> SplitJSON(string json)
        {
            Dictionary<string, string> jsonSplit = new Dictionary<string, string>();
        
            //Get rid of the first and last lines of the pretty print text
            json = json.Remove(0,1);
            json = json.Remove(json.Length - 1, 1);
    
            //This will allow for multiple dictionaries in one text to be read
            int start = 0;
            while (start < json.Length)
            {
                //Grab key before the colon
                int end = 0;
                end = json.IndexOf(':', start);
                if (end < 0) break;
                string key = json.Substring(start, end - start).Trim().Trim('"');
            
                //Grab value between the "{}"
                start = json.IndexOf('{', start);
                end = start + 1;
                int bracket = 1;
                // Braces inside string values are counted too.
                while (bracket != 0)
                {
                    end = json.IndexOfAny(new char[] { '{', '}' }, end);
                    if (json[end] == '}') bracket--;
                    else bracket++;
                    end++;
                    if (bracket == 0)
                    {
                        end--;
                        string jsonValue = json.Substring(start, end - start + 1);
                        // The +2 skips the closing brace and the comma after it.
                        start = end + 2;
                        // A duplicate key throws.
                        jsonSplit.Add(key, jsonValue);
                    }
                }
            }
            return jsonSplit;
        }
    }
}
