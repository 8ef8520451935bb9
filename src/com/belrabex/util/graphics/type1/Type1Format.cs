/*
 * Reads a Type 1 font's name and version from its bytes: load turns the buffer into text, keeps
 * the part before the eexec marker as the header, and pulls both values from it. Both getters
 * return null until load has run.
 */
using System;
using System.Web;
using com.belrabex.system;
using com.belrabex.util;
using com.belrabex.util.type;
using com.belrabex.util.xml;
using com.belrabex.util.graphics.ttf;
namespace com.belrabex.util.graphics.type1{
    public class Type1Format {
        private String header;
        private String name;
        private String version;

        public void load(com.belrabex.std.Bytes b) {
            byte[] buffer = b.getData();
            String str = TrueTypeTools.bytes2string(buffer, 0, b.Length, 1);
            int i1 = str.IndexOf("currentfile eexec");
            header = str.Substring(0, i1);
            name = getString("FullName");
            version = getString("version");
        }

        public String getName() {
            return name;
        }

        public String getVersion() {
            return version;
        }

        /// <summary>
        /// Returns the text between "key (" and the next closing parenthesis, for example "001.000"
        /// from "version (001.000)", or null when either is absent.
        /// </summary>
        private String getString(String key) {
            int n1 = header.IndexOf(key+" (");
            int n2 = n1 >= 0 ? header.IndexOf(")", n1) : -1;
            if (n1 > 0 && n2 > 0) {
                return header.Substring(n1 + key.Length + 2, n2 - (n1 + key.Length + 2));
            }
            return null;
        }
        
    }
}
