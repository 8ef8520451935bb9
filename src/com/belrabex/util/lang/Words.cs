/*
 * Loads translation strings from JSON resources embedded in the calling assembly and caches them
 * in a static table shared by all instances, keyed by resource, then language, then type, then
 * key. loadLanguage reads "<resource>.<lang>.json" once per resource and language under thisLock,
 * expecting an object of objects with string values. It then notifies the listener outside the
 * lock on every call, cached or not. getTypes and getWords read the cache without taking the lock
 * and throw until loadLanguage has succeeded for that language.
 */
using System;
using System.Reflection; using System.Runtime.CompilerServices;

using com.belrabex.std; using com.belrabex.util.json;
using com.belrabex.util.lang;
using com.belrabex.system;

namespace com.belrabex.util.lang
{
	public class Words
	{
		
		private static object thisLock = new object();
		private static Hash<Hash<Hash<Hash<string>>>> words = new Hash<Hash<Hash<Hash<string>>>>();
		
		private string resource;
		private Array<string> available;
		private Assembly assembly;
		
		
		/// <summary>
		/// NoInlining keeps this constructor in its own frame, so GetCallingAssembly returns the
		/// assembly of the code that created the Words, which is where resources are later looked
		/// up.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Words(string resource, Array<string> available)
		{
			this.resource = resource;
			this.available = available;
			this.assembly = Assembly.GetCallingAssembly();
			init();
		}

		public void init()
		{
			lock (thisLock)
			{
				if (!words.exists(resource))
				{
					words.set(resource, new Hash<Hash<Hash<string>>>());
				}
			}
		}


		public void loadLanguage(string lang, WordsListener wl)
		{
			lock (thisLock)
			{
				if (!words.get(resource).exists(lang))
				{
					Storage st = Storage.newAssemblyResourceStorage(getWordsResourceName(lang), assembly);
					if (st.exists())
					{
						string data = st.read();
						// A value that is not a string makes JSon.getString fail with a cast
						// error, and nothing is then cached for this language.
						Hash<object> o = JSon.getHash(JSon.decode(data));
						Hash<Hash<string>> langwords = new Hash<Hash<string>>();
						Iterator<string> types = o.keys();
						while (types.hasNext())
						{
							string type = types.next();
							Hash<object> chunk = JSon.getHash(o.get(type));
							Hash<string> strings = new Hash<string>();
							Iterator<string> keys = chunk.keys();
							while (keys.hasNext())
							{
								string key = keys.next();
								strings.set(key, JSon.getString(chunk.get(key)));
							}
							langwords.set(type, strings);
						}
						words.get(resource).set(lang, langwords);
					}
					else
					{
						throw new Error("Language resource \"" + lang + "\" not found.");
					}
				}
			}
			wl.languageLoaded(this);
		}
		
		public Iterator<string> getTypes(string lang)
		{
			Hash<Hash<string>> langwords = words.get(resource).get(lang);
			if (langwords == null)
			{
				throw new Error("Language \"" + lang + "\" not loaded.");
			}
			return langwords.keys();
		}


		public Hash<string> getWords(string lang, string key)
		{
			Hash<Hash<string>> langwords = words.get(resource).get(lang);
			if (langwords == null)
			{
				throw new Error("Language \"" + lang + "\" not loaded.");
			}
			return langwords.get(key);
		}


		private string getWordsResourceName(string lang)
		{
			return resource + "." + lang + ".json";
		}
		
		public Array<string> getAvailableLanguages(){
			return available;
		}
	}
}
