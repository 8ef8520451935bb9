/*
 * Declares lookups of a Translator by language and a callback for loaded Words.
 */
namespace com.belrabex.util.lang
{
	public interface TranslatorProvider
	{
		Translator getTranslator(string lang);
	}

	public interface WordsListener
	{
		void languageLoaded(Words words);
	}
}
