/// <summary>
/// ガチャの設定
/// </summary>
public class GachaSetting {

	/// <summary>
	/// ガチャで出るラケット1本分の表示データ
	/// </summary>
	public struct EraserData {
		public string name;		//名前
		public string comment;	//コメント

		public EraserData(string _name, string _comment) {
			name = _name;
			comment = _comment;
		}
	}

	/// <summary>
	/// Lazily built cache that stays null until EraserTable is first read.
	/// </summary>
	private static EraserData[] eraserTable = null;

	/// <summary>
	/// ラケット番号ごとの表示データ（ラケットの数だけある）
	/// </summary>
	public static EraserData[] EraserTable {
		get {
			// The table is built once, and later reads return the same array instance.
			if( eraserTable == null ) {
				// Index i of the array corresponds to racket number i.
				eraserTable = new EraserData[GameDataParams.GetRacketNum()];
				for( int i = 0; i < eraserTable.Length; i++ ) {
					// Only the racket name is copied, and comment stays empty.
					eraserTable[i] = new EraserData(GameDataParams.GetRacketData(i).name, string.Empty);
				}
			}
			return eraserTable;
		}
	}
}
