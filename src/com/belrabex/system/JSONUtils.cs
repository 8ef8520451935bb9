/*
 * Both methods ignore their argument and always return null.
 */
using System;

namespace com.belrabex.system
{
    public class JSONUtils
    {
        public static Object jsonToObject(string json)
        {
            return null;
        }
        public static Object serialize(Object objectInstance)
        {
            return null;
        }
    }
}
