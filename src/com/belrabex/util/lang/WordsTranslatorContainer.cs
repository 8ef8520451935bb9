/*
 * Resolves a requested language to one that the Words source offers and hands out one cached
 * Translator per resolved language. The default language is fixed at creation: the requested
 * default if available, else "en", else the first available language, and otherwise creation
 * throws. getAvailableLang normalizes the request, then tries the exact code, then the part before
 * the first underscore, then the default; for " PT-br " it tries "pt_br" and then "pt".
 */
using System;

using com.belrabex.std; using com.belrabex.util.json;
using com.belrabex.util.type;
using com.belrabex.util.lang;

namespace com.belrabex.util.lang
{
	public class WordsTranslatorContainer : TranslatorProvider
	{
		private Array<string> languageList = null;
		private Hash<Translator> languages;
		private Words words;
		private string defLang = null;
		
		
		private WordsTranslatorContainer(){}
		
		public static WordsTranslatorContainer newTranslatorContainerFromWords(Words words, string defLang){
			WordsTranslatorContainer wtc = new WordsTranslatorContainer();
			wtc.words = words;
			wtc.setDefLang(defLang);
			return wtc;
		}
		
		
		private void setDefLang(string defLang){
			Array<string> langs = getAvailableLanguages();
			if (Arrays.contains(langs, defLang)){
				this.defLang = defLang;
			}else if (Arrays.contains(langs, "en")){
				this.defLang = "en";
			}else if (langs.Length > 0){
				this.defLang = langs[0];
			}else{
				throw new Error("There are no available languages.");
			}
		}

		/// <summary>
		/// The list from Words is fetched once and kept; getAvailableLang calls this first so that
		/// languageList is set before it is searched.
		/// </summary>
		public Array<string> getAvailableLanguages() {
			if (languageList == null){
				languageList = words.getAvailableLanguages();
			}
			return languageList;
		}
		
		
		public static string normalizeLangString(string lang){
			// First sanitize the string a bit.
			lang = StringTools.replace(StringTools.Trim(lang).ToLower(), "-", "_");
			return lang;
		}
		
		public static  bool hasRootLanguage(string lang){
			return !lang.IndexOf("_").Equals(-1);
		}
		
		public static string getRootLanguage(string lang)
		{
			// Requires an underscore, so call it only after hasRootLanguage returns true; without
			// one the negative length makes Substring throw.
			return lang.Substring(0, lang.IndexOf("_"));
		}
		
		public string getAvailableLang(string lang){
			getAvailableLanguages();
			lang = normalizeLangString(lang);
			if (Arrays.contains(languageList, lang)){
				return lang;
			}else if (hasRootLanguage(lang) && Arrays.contains(languageList, getRootLanguage(lang))){
					return getRootLanguage(lang);
			}else{
				lang = defLang;
				if (Arrays.contains(languageList, lang)){
					return lang;
				}else throw new Error("Default language " + defLang + " is not available.");
			}
		}
		
		public Translator getTranslator(string lang) {
			if (languages == null){
				languages = new Hash<Translator>();
			}
			// The cache key is the resolved code, so "pt-BR" and "pt" share one Translator when
			// only "pt" is available.
			lang = getAvailableLang(lang);
			if (!languages.exists(lang)){
				Translator translator = Translator.newTranslatorFromWords(lang, words);
				languages.set(lang, translator);
			}
			return languages.get(lang);
		}
	}
}
