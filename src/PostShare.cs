/*
 * Static helpers that share text on LINE or Twitter. The text is the shared share text, an
 * optional extra line, then the store link.
 */
using UnityEngine;


public class PostShare {

	public static void
	ToLINE(string _addText = "") {
		string	postText	= string.Empty;

		// A newline follows the extra text only when there is some, so empty input adds no blank
		// line.
		if(_addText != string.Empty){
			_addText	+= System.Environment.NewLine;
		}
		postText	= Define.SHARE_TEXT + _addText + Define.URL_ANDROID_STORE;

		// The text is escaped as UTF-8 before being put into the LINE message link.
		Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(postText, System.Text.Encoding.UTF8));
	}

	public static void
	ToTwitter(string _addText = "", string _img_path = "") {
					
		string	postText	= string.Empty;

		if(_addText != string.Empty){
			_addText	+= System.Environment.NewLine;
		}
		postText	= Define.SHARE_TEXT + _addText + Define.URL_ANDROID_STORE;

		Twitter.Post(postText, string.Empty, _img_path);
	}
}
