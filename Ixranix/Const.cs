namespace Ixranix
{
	/// <summary>
	/// Texts the preferences window compares and stores. The type texts are the names of the
	/// matching enums (LicenseTypes, ReportFormats, TestKeyType, ChipIdTypes), which is how the
	/// window shows them; the language codes are culture names, which AppStartup applies.
	/// </summary>
	public static class Const
	{
		public static class LICENSE_TYPE
		{
			public const string STANDALONE = "Standalone";
			public const string FLOATING = "Floating";
		}

		/// <summary>
		/// Shown in the licence server fields until a server is set.
		/// </summary>
		public static class PLACEHOLDER
		{
			public const string LICENSE_HOST = "0.0.0.0";
			public const string LICENSE_PORT = "0";
		}

		public static class TEST_KEY_TYPE
		{
			public const string NAME = "TEST_NAME";
			public const string INDEX = "TEST_INDEX";
		}

		public static class CHIPID_TYPE
		{
			public const string FTR_VECTOR_NAME = "FTR_VECT_NAM";
		}

		public const string REPORT_TYPE_PDF = "PDF";
		public const string REPORT_TYPE_WORD = "Word";

		public const string LANG_CHIN_SIMP = "zh-CN";
		public const string LANG_CHIN_TRAD = "zh-TW";
	}

	/// <summary>
	/// The language names listed in the preferences window.
	/// </summary>
	public static class LangLib
	{
		public static class English
		{
			public const string Name = "English";
		}

		public static class Chinese
		{
			public const string Simplified = "简体中文";
			public const string Traditional = "繁體中文";
		}
	}
}
