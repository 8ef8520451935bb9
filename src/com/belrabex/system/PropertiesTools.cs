/*
 * Treats a string Dictionary as a property set: reads a key with or without a default, writes by
 * overwriting, reads environment variables, and copies entries to and from the Hash type.
 */
using System;
using System.Collections.Generic;

namespace com.belrabex.system
{
    public class PropertiesTools
    {
        public static string getProperty(Dictionary<string, string> dict, string key, string deflt)
        {
            // A missing key gives the default instead of the exception the indexer would throw; a
            // key stored with a null value still returns null, not the default.
            if (!dict.ContainsKey(key))
                return deflt;
            return dict[key];
        }
        public static string getProperty(Dictionary<string, string> dict, string key)
        {
            if (!dict.ContainsKey(key))
                return null;
            return dict[key];
        }
        public static string getSystemProperty(string str)
        {
            // Returns null when the environment variable is not set.
            return Environment.GetEnvironmentVariable(str);
        }
        public static Dictionary<string, string> newProperties()
        {
            return new Dictionary<string, string>();
        }
        public static void setProperty(Dictionary<string, string> dict, string key, string value)
        {
            // The indexer adds a new key or replaces an existing one, so setting a key twice keeps
            // the last value.
            dict[key] = value;
        }
        public static com.belrabex.std.Hash<string> fromProperties(Dictionary<string, string> dict)
        {
            return new com.belrabex.std.Hash<string>(dict);
        }
        public static Dictionary<string, string> toProperties(com.belrabex.std.Hash<string> dict)
        {
            Dictionary<string, string> props = PropertiesTools.newProperties();
            // Copies every key the Hash yields, with its value, into a fresh dictionary.
            com.belrabex.std.Iterator<string> iter = dict.keys();
            while (iter.hasNext())
            {
                string key = iter.next();
                PropertiesTools.setProperty(props, key, dict.get(key));
            }
            return props;
        }
    }
}
