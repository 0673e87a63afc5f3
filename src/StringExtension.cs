/*
 * Turns ASCII digits into full-width digits, and unless digits only are asked for, also the space
 * and the other printable ASCII characters; anything else is copied unchanged.
 */
using System.Text;

/// <summary>
/// string の拡張メソッド
/// </summary>
public static class StringExtension {

	/// <summary>
	/// 半角の英数字・記号を全角にする(例:"12" → "１２")
	/// </summary>
	/// <param name="_isNumberOnly">数字だけを全角にするか</param>
	public static string ConvStrEm(this string _str, bool _isNumberOnly = false) {
		StringBuilder sb = new StringBuilder(_str.Length);
		foreach (char c in _str) {
			if (c >= '0' && c <= '9') {
				sb.Append((char)(c - '0' + '０'));
			} else if (!_isNumberOnly && c == ' ') {
				sb.Append('　');
			} else if (!_isNumberOnly && c >= '!' && c <= '~') {
				// Full-width forms keep the ASCII order from U+FF01, so 'A' (0x41) becomes U+FF21.
				// Digits never reach this branch because they are handled first.
				sb.Append((char)(c - '!' + '！'));
			} else {
				sb.Append(c);
			}
		}
		return sb.ToString();
	}
}
