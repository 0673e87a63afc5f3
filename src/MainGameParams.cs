/// <summary>
/// 試合の設定値
/// (値がそのままゲーム数・セット数になる)
/// </summary>
public class MainGameParams {

	/// <summary>
	/// 1セットを取るのに必要なゲーム数
	/// </summary>
	public enum GAME_SETTING {
		ONE = 1,
		TWO,
		THREE,
		FOUR,
		FIVE
	}

	/// <summary>
	/// セット数(何セットマッチか)
	/// </summary>
	public enum SET_SETTING {
		ONE = 1,
		THREE = 3,
		FIVE = 5
	}
}
