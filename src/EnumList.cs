/// <summary>
/// 共通で使う列挙のまとめ
/// </summary>
public class EnumList {

	/// <summary>
	/// 机の側(コライダーリストの並び)
	/// </summary>
	public enum DESKSIDE {
		FRONT,	// 手前
		BACK	// 奥
	}
}
