/*
 * Localization enums. TranslationFlag and eLanguageDataFlags use distinct bit values, so members
 * can be combined as masks.
 */
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		Normal				= 0x01,
		AutoTranslated		= 0x02,
	}

	public enum eLanguageDataFlags
	{
		DISABLED	 		= 0x01,
		KEEP_LOADED   	= 0x02,
		NOT_LOADED	   	= 0x04,
	}

	public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,
		Merge,
		AddNewTerms,
	}

	public enum ePluralType
	{
		Zero,
		One,
		Two,
		Few,
		Many,
		Plural
	}
}
