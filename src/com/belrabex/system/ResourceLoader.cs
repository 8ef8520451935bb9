/*
 * Reads a resource embedded in the assembly of whatever method called loadResource, giving null on
 * failure.
 */
using System;
using System.Reflection;

namespace com.belrabex.system
{
    public class ResourceLoader
    {
        public string loadResource(string path)
        {
            try 
	        {	
		        // Load from the calling assembly
                return Storage.newAssemblyResourceStorage(path, Assembly.GetCallingAssembly()).read();
	        }
	        catch (System.Exception)
	        {
		        // Every exception becomes null, so callers must check the result.
		        return null;
	        }
        }
    }
}
