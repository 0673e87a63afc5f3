/// <summary>
/// オンラインモードで選べるラケットの設定
/// </summary>
public class OnlineEraserSetting {

	private static string[] eraserTable = null;

	/// <summary>
	/// ラケット番号ごとの名前（ラケットの数だけある）
	/// </summary>
	public static string[] EraserTable {
		get {
			// Built on first read and then cached, so every later call returns the same array, one
			// racket name per index from 0.
			if( eraserTable == null ) {
				eraserTable = new string[GameDataParams.GetRacketNum()];
				for( int i = 0; i < eraserTable.Length; i++ ) {
					eraserTable[i] = GameDataParams.GetRacketData(i).name;
				}
			}
			return eraserTable;
		}
	}
}
