/*
 * Holds shared settings: zero-padding formats, store links, version numbers, share text, camera
 * size, and a language choice read from saved player preferences.
 */
using UnityEngine;

public class Define {

	public static readonly string FORMAT_ZERO_1 = "{0:0}";

	/// <summary>
	/// With string.Format, {0:00} turns 5 into 05.
	/// </summary>
	public static readonly string FORMAT_ZERO_2 = "{0:00}";

	public static readonly string FORMAT_ZERO_3 = "{0:000}";

	public static readonly string FORMAT_ZERO_4 = "{0:0000}";

	public static readonly string URL_ANDROID_STORE = "https://play.google.com/store/apps/details?id=jp.co.dravito.lormerio.tennisondesk";

	public static readonly string URL_IOS_STORE = "https://itunes.apple.com/jp/app/id1442419969";



	//レビュー版のバージョン
	public const int REVIEW_VERSION_NO = 7;

	//Android本体のバージョン
	public const int APP_VERSION_NO_ANDROID = 4;

	//iOS本体のバージョン
	public const int APP_VERSION_NO_IOS = 4;

	public static readonly string SHARE_TEXT = "[新作アプリ] 机でテニス\n誰でも気軽に楽しめるテニスゲーム！\n懐かしの学校を舞台に対戦しよう！\n";


	public static readonly float CAMERA_DEF_SIZE = 95f;

	public static string TEXTURE_ENGLISH_NAME = "_English";

	public enum Language {
		Japanese,
		English,
		Korean
	}

	/// <summary>
	/// Any saved value other than 0, Korean included, counts as English here.
	/// </summary>
	public static bool IsEnglishLanguage() {

		var languageNo = PlayerPrefs.GetInt( "LanguageNo", 0/*0:Japanese*/  );

		return languageNo != 0;
	}

	public static Language GetLanguage() {
		
		// Reads the same key; by enum order 0 is Japanese, 1 English, 2 Korean, and other stored
		// numbers cast to unnamed values.
		var languageNo = PlayerPrefs.GetInt( "LanguageNo", 0/*0:Japanese*/  );

		return (Language)languageNo;
	}
}
