/*
 * Looks up translated text by code for one language, from a Hash filled by one of three factories.
 * With newTranslatorFromWords the hash starts empty, and Words.loadLanguage calls back
 * languageLoaded, which copies every type's entries into it; a later type overwrites an earlier
 * one on a shared key. t returns the code itself when it is null or has no entry, so untranslated
 * codes show through unchanged.
 */
using System;

using com.belrabex.std; using com.belrabex.util.json;
using com.belrabex.util.lang;

namespace com.belrabex.util.lang
{
	public class Translator : WordsListener
	{
		
		private Hash<string> strings;
		private string lang;
		
		private Translator(string lang, Hash<string> strings){
			this.lang = lang;
			this.strings = strings;
		}
		
		public static Translator newTranslatorFromArray(string lang, string[][][][] source){
			Hash<string> words = new Hash<string>();
			// Finds the first block whose first pair is ["lang", lang], and leaves the translator
			// empty if no block matches. Every pair of that block is then copied, including the
			// header pair, so "lang" maps to the language code itself.
			int l = 0;
			while (l < source.Length && (!source[l][0][0][0].Equals("lang") || !source[l][0][0][1].Equals(lang))) l++;
			if (l < source.Length){
				string[][][] pairs = source[l];
				l = 0;
				while (l < pairs.Length){
					string[][] pair = pairs[l];
					for (int i = 0; i < pair.Length; i++) words.set(pair[i][0], pair[i][1]);
					l = l + 1;
				}
			}
			return new Translator(lang, words);
		}
		
		public static Translator newTranslatorFromWords(string lang, Words words){
			Hash<string> strings = new Hash<string>();
			Translator translator = new Translator(lang, strings);
			words.loadLanguage(lang, translator);
			return translator;
		}
		
		
		public static Translator newTranslatorFromHash(string lang, Hash<string> hash){
			return new Translator(lang, hash);
		}
		
		
		
		public  void languageLoaded(Words words){
		Iterator<string> types = words.getTypes(this.lang);
		while (types.hasNext()) addAll(words.getWords(this.lang,types.next()),strings);
		}
		
		/// <summary> Merges data in a hash into another. </summary>
		private static void addAll(Hash<string> from, Hash<string> to){
			Iterator<string> keys = from.keys();
			while (keys.hasNext()){
				string key = keys.next();
				to.set(key, from.get(key));
			}
		}
		
		
		public string t(string code) {
			if (!ReferenceEquals(code, null) && strings.exists(code)) code = strings.get(code);
			return code;
		}
				
		public string getLang(){
			return this.lang;
		}
		
		public bool isEmpty() {
			return !strings.keys().hasNext();
		}

		public Iterator<string> keys() {
			return strings.keys();
		}
	}
}
