/*
 * Persists the player's settings and progress in PlayerPrefs, one key per value, and each getter
 * supplies the new-player default when its key is missing. Keys for indexed values are built by
 * Key, which appends each index after an underscore, so the base names and the order of indices in
 * every call must stay fixed or existing saves will no longer be found. Most setters only write
 * and flush to disk when _isSave is true, while a few, such as the highest area, suspend data,
 * tutorial flag, tournament users and resets, always call PlayerPrefs.Save. Tournament state
 * models an 8-slot, 3-round bracket: the slot number is shifted right to find the match and side
 * in each round, and results are stored per stage, round and match. A TournamentType.MAX or -1
 * argument resolves to the current stage or the player's own slot, round or match.
 */
using System;
using UnityEngine;

/// <summary>
/// セーブデータ(PlayerPrefs)
/// 値ごとに1つのキーで保存し、同じキーで読み出す。
/// 保存されていない値は新しく始めたプレイヤーの値を返す。
/// </summary>
public class GameSaveData {

	//==============================
	// 列挙
	//==============================

	/// <summary>
	/// ゲームモード
	/// </summary>
	public enum MainGameMode {
		/// <summary>
		/// Saved as its integer, so reordering these values changes the meaning of existing saves.
		/// </summary>
		SINGLE,			// シングル(エリア)
		MULTI,			// みんなで
		CHALLENGE,		// チャレンジ
		NETWORK,		// 全国遠征
		TOURNAMENT,		// 大会
		TUTORIAL,		// チュートリアル
		MINI_GAME		// ミニゲーム
	}

	/// <summary>
	/// ラケットの色(GameDataParams.RacketData のパラメータの添字)
	/// </summary>
	public enum RACKET_COLOR_TYPE {
		/// <summary>
		/// Values 0–2 index the three-entry arrays in GameDataParams.RacketData and form the color
		/// part of unlock keys.
		/// </summary>
		COLOR_0,
		COLOR_1,
		COLOR_2,
		/// <summary>
		/// NORMAL shares value 0 with COLOR_0, so both map to the same keys and array index.
		/// </summary>
		NORMAL = COLOR_0	// 通常色(色違いではない)
	}

	/// <summary>
	/// 応援キャラ(CharacterManager のキャラ番号)
	/// </summary>
	public enum CharacterType {
		GIRL,				// 女の子
		BOY,				// 男の子
		RANDOM,				// ランダム
		/// <summary>
		/// SAMPLE is 0 like GIRL and NUM is 2 like RANDOM, so RANDOM's value doubles as the number
		/// of real characters.
		/// </summary>
		SAMPLE = GIRL,		// 実在するキャラの先頭
		NUM = RANDOM		// 実在するキャラの数
	}

	/// <summary>
	/// CPUの強さ
	/// </summary>
	public enum CpuStrength {
		/// <summary>
		/// Saved as an integer. GameDataParams.GetRandomCpuClub halves such a value to cap rarity:
		/// NOOB and WEAK allow only NORMAL, COMMON and STRONG add RARE, and VERY_STRONG adds
		/// SUPER_RARE.
		/// </summary>
		NOOB,			// 初心者
		WEAK,			// 弱い
		COMMON,			// 普通
		STRONG,			// 強い
		VERY_STRONG		// とても強い
	}

	/// <summary>
	/// 大会の段階(開催日から1日ずつ進む)
	/// MAX を渡すと現在参加中の大会のこと
	/// </summary>
	public enum TournamentType {
		/// <summary>
		/// The open day is day 0, so each stage's value equals its day number after opening, and
		/// CheckNextTournamentOpenDay compares it with the elapsed days.
		/// </summary>
		PREFECTURAL_COMPE,	// 県大会(開催日)
		REGIONAL_COMPE,		// 地方大会(開催日の翌日)
		NATIONAL_COMPE,		// 全国大会(開催日の翌々日)
		/// <summary>
		/// MAX is 3. It sets the cycle length and the reset loop bound, and as an argument it is
		/// turned into the current stage, except in ResetTournamentData, where it means every
		/// stage.
		/// </summary>
		MAX
	}

	//==============================
	// 保存キー
	//==============================

	private const string DEFINE_SELECT_MAIN_GAME_MODE		= "DEFINE_SELECT_MAIN_GAME_MODE";
	private const string DEFINE_MEMBER_NUM					= "DEFINE_MEMBER_NUM";
	private const string DEFINE_PLAYER_NUM					= "DEFINE_PLAYER_NUM";
	private const string DEFINE_CPU_NUM						= "DEFINE_CPU_NUM";
	private const string DEFINE_CPU_STRENGTH				= "DEFINE_CPU_STRENGTH";
	private const string DEFINE_CPU_TACTICS					= "DEFINE_CPU_TACTICS";
	private const string DEFINE_HAVE_POINT					= "DEFINE_HAVE_POINT";
	/// <summary>後ろに「_プレイヤー番号」(自分のラケットは無し)</summary>
	private const string DEFINE_SELECT_RACKET_NO			= "DEFINE_SELECT_RACKET_NO";
	/// <summary>後ろに「_プレイヤー番号」(自分のラケットは無し)</summary>
	private const string DEFINE_SELECT_RACKET_COLOR			= "DEFINE_SELECT_RACKET_COLOR";
	/// <summary>後ろに「_ラケット番号_色」</summary>
	private const string DEFINE_UNLOCK_RACKET				= "DEFINE_UNLOCK_RACKET";
	private const string DEFINE_SELECT_AREA					= "DEFINE_SELECT_AREA";
	private const string DEFINE_HIGHEST_REACHING_AREA		= "DEFINE_HIGHEST_REACHING_AREA";
	private const string DEFINE_SINGLE_AREA_POINT			= "DEFINE_SINGLE_AREA_POINT";
	private const string DEFINE_VIDEO_CONTINUE				= "DEFINE_VIDEO_CONTINUE";
	private const string DEFINE_SUSPEND_DATA				= "DEFINE_SUSPEND_DATA";
	private const string DEFINE_SUSPEND_AREA_OBJ			= "DEFINE_SUSPEND_AREA_OBJ";
	private const string DEFINE_MAIN_GAME_GAME_SETTING		= "DEFINE_MAIN_GAME_GAME_SETTING";
	private const string DEFINE_MAIN_GAME_SET_SETTING		= "DEFINE_MAIN_GAME_SET_SETTING";
	private const string DEFINE_SELECT_DESK_NO				= "DEFINE_SELECT_DESK_NO";
	private const string DEFINE_SELECT_CHARACTER			= "DEFINE_SELECT_CHARACTER";
	private const string DEFINE_TUTORIAL					= "DEFINE_TUTORIAL";
	/// <summary>
	/// This key holds a racket number, or -1 when nothing is recorded.
	/// </summary>
	private const string DEFINE_NETWORK_RESULT				= "DEFINE_NETWORK_RESULT";

	private const string DEFINE_TOURNAMENT_NOW_TYPE			= "DEFINE_TOURNAMENT_NOW_TYPE";
	/// <summary>
	/// The date is kept as the string form of DateTime.ToBinary's 64-bit value, since PlayerPrefs
	/// stores only int, float and string.
	/// </summary>
	private const string DEFINE_TOURNAMENT_OPEN_DAY			= "DEFINE_TOURNAMENT_OPEN_DAY";
	private const string DEFINE_TOURNAMENT_PT				= "DEFINE_TOURNAMENT_PT";
	private const string DEFINE_TOURNAMENT_LOSE				= "DEFINE_TOURNAMENT_LOSE";
	private const string DEFINE_TOURNAMENT_BENCH_NO			= "DEFINE_TOURNAMENT_BENCH_NO";
	private const string DEFINE_TOURNAMENT_NEXT_CPU_NO		= "DEFINE_TOURNAMENT_NEXT_CPU_NO";
	/// <summary>後ろに「_大会」</summary>
	private const string DEFINE_TOURNAMENT_PT_NO			= "DEFINE_TOURNAMENT_PT_NO";
	/// <summary>後ろに「_大会」</summary>
	private const string DEFINE_TOURNAMENT_BATTLE_NUM		= "DEFINE_TOURNAMENT_BATTLE_NUM";
	/// <summary>後ろに「_大会」</summary>
	private const string DEFINE_TOURNAMENT_LOAD_OPPONENT	= "DEFINE_TOURNAMENT_LOAD_OPPONENT";
	/// <summary>後ろに「_大会」</summary>
	private const string DEFINE_TOURNAMENT_VICTORY_NUM		= "DEFINE_TOURNAMENT_VICTORY_NUM";
	/// <summary>後ろに「_大会」</summary>
	private const string DEFINE_TOURNAMENT_CONTINUITY_VICTORY_NUM = "DEFINE_TOURNAMENT_CONTINUITY_VICTORY_NUM";
	/// <summary>後ろに「_大会_回戦_試合」</summary>
	private const string DEFINE_TOURNAMENT_BATTLE_RESULT	= "DEFINE_TOURNAMENT_BATTLE_RESULT";
	/// <summary>後ろに「_大会_回戦_試合」</summary>
	private const string DEFINE_TOURNAMENT_BATTLED			= "DEFINE_TOURNAMENT_BATTLED";
	/// <summary>後ろに「_大会_側_回戦_試合」</summary>
	private const string DEFINE_TOURNAMENT_RESULT_POINT		= "DEFINE_TOURNAMENT_RESULT_POINT";

	// 大会の参加者(後ろに「_枠番号」)
	private const string DEFINE_TOURNAMENT_USER_ID			= "DEFINE_TOURNAMENT_USER_ID";
	private const string DEFINE_TOURNAMENT_USER_NAME		= "DEFINE_TOURNAMENT_USER_NAME";
	private const string DEFINE_TOURNAMENT_USER_RACKET_NUM	= "DEFINE_TOURNAMENT_USER_RACKET_NUM";
	private const string DEFINE_TOURNAMENT_USER_RACKET_COLOR = "DEFINE_TOURNAMENT_USER_RACKET_COLOR";
	private const string DEFINE_TOURNAMENT_USER_GENDER		= "DEFINE_TOURNAMENT_USER_GENDER";
	private const string DEFINE_TOURNAMENT_USER_AGE			= "DEFINE_TOURNAMENT_USER_AGE";
	private const string DEFINE_TOURNAMENT_USER_SUBJECT		= "DEFINE_TOURNAMENT_USER_SUBJECT";
	private const string DEFINE_TOURNAMENT_USER_CLUB		= "DEFINE_TOURNAMENT_USER_CLUB";
	private const string DEFINE_TOURNAMENT_USER_ADDRESS		= "DEFINE_TOURNAMENT_USER_ADDRESS";
	private const string DEFINE_TOURNAMENT_USER_TACTICS		= "DEFINE_TOURNAMENT_USER_TACTICS";
	private const string DEFINE_TOURNAMENT_USER_ACHIEVE1	= "DEFINE_TOURNAMENT_USER_ACHIEVE1";
	private const string DEFINE_TOURNAMENT_USER_ACHIEVE2	= "DEFINE_TOURNAMENT_USER_ACHIEVE2";
	private const string DEFINE_TOURNAMENT_USER_ACHIEVE_LINK = "DEFINE_TOURNAMENT_USER_ACHIEVE_LINK";
	/// <summary>
	/// The win and loss counts are the inputs to GetTournamentUserWinPercentage.
	/// </summary>
	private const string DEFINE_TOURNAMENT_USER_WIN			= "DEFINE_TOURNAMENT_USER_WIN";
	private const string DEFINE_TOURNAMENT_USER_LOSE		= "DEFINE_TOURNAMENT_USER_LOSE";

	//==============================
	// 初期値
	//==============================

	/// <summary>最初のエリア(最初から解放されている)</summary>
	private const int FIRST_AREA = 1;

	/// <summary>大会の参加人数(8人のトーナメント)</summary>
	private const int TOURNAMENT_MEMBER_NUM = 8;

	/// <summary>大会の回戦数(1回戦・準決勝・決勝)</summary>
	private const int TOURNAMENT_BATTLE_NUM = 3;

	/// <summary>大会の周期(県・地方・全国を1日ずつ、開催日から3日後に次の大会)</summary>
	private const int TOURNAMENT_CYCLE_DAYS = (int)TournamentType.MAX;

	/// <summary>試合結果 未決着</summary>
	private const int BATTLE_RESULT_NONE = -1;

	/// <summary>試合結果 同点(再試合)</summary>
	private const int BATTLE_RESULT_DRAW = 2;

	//==============================
	// モード
	//==============================

	public static MainGameMode GetSelectMainGameMode() {
		// Defaults to SINGLE, and the stored integer is cast back to the enum as is.
		return (MainGameMode)PlayerPrefs.GetInt(DEFINE_SELECT_MAIN_GAME_MODE, (int)MainGameMode.SINGLE);
	}

	public static void SetSelectMainGameMode(MainGameMode _mode) {
		// The value is not flushed here; it stays in PlayerPrefs memory until a later Save.
		PlayerPrefs.SetInt(DEFINE_SELECT_MAIN_GAME_MODE, (int)_mode);
	}

	/// <summary>
	/// 選択中のモードか
	/// </summary>
	public static bool CheckSelectMainGameMode(MainGameMode _mode) {
		return GetSelectMainGameMode() == _mode;
	}

	/// <summary>
	/// 選択中のモードか(CheckSelectMainGameMode と同じ)
	/// </summary>
	public static bool CheckSelectGameMode(MainGameMode _mode) {
		return CheckSelectMainGameMode(_mode);
	}

	//==============================
	// 人数
	//==============================

	/// <summary>
	/// 試合の人数(プレイヤー + CPU)
	/// </summary>
	public static int GetMemberNum() {
		// Defaults to 2, which matches the defaults of one player and one CPU.
		return PlayerPrefs.GetInt(DEFINE_MEMBER_NUM, 2);
	}

	public static void SetMemberNum(int _num) {
		PlayerPrefs.SetInt(DEFINE_MEMBER_NUM, _num);
	}

	/// <summary>
	/// 操作するプレイヤーの人数
	/// </summary>
	/// <param name="_isCheckMode">true:みんなで以外のモードは1人 false:保存されている人数そのまま</param>
	public static int GetPlayerNum(bool _isCheckMode = true) {
		// Outside MULTI mode the stored count is ignored, so a stored 2 still yields 1 in SINGLE.
		// Passing false reads the stored count regardless of mode.
		if (_isCheckMode && !CheckSelectMainGameMode(MainGameMode.MULTI)) {
			return 1;
		}
		return PlayerPrefs.GetInt(DEFINE_PLAYER_NUM, 1);
	}

	public static void SetPlayerNum(int _num) {
		PlayerPrefs.SetInt(DEFINE_PLAYER_NUM, _num);
	}

	public static int GetCpuNum() {
		return PlayerPrefs.GetInt(DEFINE_CPU_NUM, 1);
	}

	public static void SetCpuNum(int _num) {
		PlayerPrefs.SetInt(DEFINE_CPU_NUM, _num);
	}

	/// <summary>
	/// CPUが操作するメンバーか(プレイヤーの後ろの番号がCPU)
	/// </summary>
	/// <param name="_memberNo">メンバー(ラケット)番号</param>
	public static bool IsPlayerCpu(int _memberNo) {
		// Members are numbered players first, then CPUs, so with one player member 0 is human and
		// members 1 and up are CPUs. The count is mode-checked, so only member 0 is a player
		// outside MULTI.
		return _memberNo >= GetPlayerNum();
	}

	/// <summary>
	/// CPUの強さ(CpuStrength)
	/// </summary>
	public static int GetCpuStrength() {
		// Defaults to COMMON, which is 2.
		return PlayerPrefs.GetInt(DEFINE_CPU_STRENGTH, (int)CpuStrength.COMMON);
	}

	public static void SetCpuStrength(CpuStrength _strength, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_CPU_STRENGTH, (int)_strength);
		Save(_isSave);
	}

	/// <summary>
	/// CPUの戦い方(CpuArtificialIntelligence.AiTacticsType)
	/// </summary>
	public static int GetCpuTactics() {
		return PlayerPrefs.GetInt(DEFINE_CPU_TACTICS, (int)CpuArtificialIntelligence.AiTacticsType.BALANCE);
	}

	public static void SetCpuTactics(CpuArtificialIntelligence.AiTacticsType _tactics, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_CPU_TACTICS, (int)_tactics);
		Save(_isSave);
	}

	//==============================
	// ポイント
	//==============================

	public static int GetHavePoint() {
		return PlayerPrefs.GetInt(DEFINE_HAVE_POINT, 0);
	}

	public static void AddHavePoint(int _point, bool _isSave = false) {
		// Reads the balance and writes back the sum; with _isSave false the new value stays in
		// memory until a later Save.
		PlayerPrefs.SetInt(DEFINE_HAVE_POINT, GetHavePoint() + _point);
		Save(_isSave);
	}

	/// <summary>
	/// ポイントを減らす(0より下にはならない)
	/// </summary>
	public static void ReduceHavePoint(int _point, bool _isSave = false) {
		// Clamped at zero, so reducing a balance of 30 by 50 stores 0 rather than -20. GachaTitle
		// checks the balance before calling, so it never reaches the clamp.
		PlayerPrefs.SetInt(DEFINE_HAVE_POINT, Mathf.Max(0, GetHavePoint() - _point));
		Save(_isSave);
	}

	//==============================
	// ラケット
	//==============================

	/// <summary>
	/// 選択中のラケット番号
	/// </summary>
	/// <param name="_playerNo">プレイヤー番号(-1:自分のラケット)</param>
	public static int GetSelectRacketNo(int _playerNo = -1) {
		// Player -1 reads the bare key DEFINE_SELECT_RACKET_NO, while player 1 reads
		// DEFINE_SELECT_RACKET_NO_1. The default is racket 0, which is in RACKET_DEFAULT_NUM.
		return PlayerPrefs.GetInt(SelectRacketKey(DEFINE_SELECT_RACKET_NO, _playerNo), 0);
	}

	/// <summary>
	/// 選択中のラケットの色
	/// </summary>
	/// <param name="_playerNo">プレイヤー番号(-1:自分のラケット)</param>
	public static RACKET_COLOR_TYPE GetSelectRacketColor(int _playerNo = -1) {
		return (RACKET_COLOR_TYPE)PlayerPrefs.GetInt(SelectRacketKey(DEFINE_SELECT_RACKET_COLOR, _playerNo), (int)RACKET_COLOR_TYPE.COLOR_0);
	}

	/// <summary>
	/// ラケットの選択
	/// </summary>
	/// <param name="_no">ラケット番号</param>
	/// <param name="_color">色</param>
	/// <param name="_playerNo">プレイヤー番号(-1:自分のラケット)</param>
	public static void SetSelectRacketNo(int _no, RACKET_COLOR_TYPE _color, int _playerNo = -1, bool _isSave = false) {
		// The number and color are written under the same suffix, so a player's racket and color
		// change together.
		PlayerPrefs.SetInt(SelectRacketKey(DEFINE_SELECT_RACKET_NO, _playerNo), _no);
		PlayerPrefs.SetInt(SelectRacketKey(DEFINE_SELECT_RACKET_COLOR, _playerNo), (int)_color);
		Save(_isSave);
	}

	/// <summary>
	/// ラケットが解放されているか(最初から持っているラケットは色0が解放済み)
	/// </summary>
	public static bool IsUnlockRacket(int _no, RACKET_COLOR_TYPE _color) {
		// Only color 0 of a racket listed in RACKET_DEFAULT_NUM defaults to unlocked: racket 0
		// color 0 is unlocked with no key, but racket 0 color 1 is not. A stored 0 overrides this
		// default.
		int def = (_color == RACKET_COLOR_TYPE.COLOR_0 && GameDataParams.RACKET_DEFAULT_NUM.Contains(_no)) ? 1 : 0;
		// The key has the form DEFINE_UNLOCK_RACKET_<racket>_<color>, so racket 3 color 1 gives
		// DEFINE_UNLOCK_RACKET_3_1, and only a stored 1 counts as unlocked.
		return PlayerPrefs.GetInt(Key(DEFINE_UNLOCK_RACKET, _no, (int)_color), def) == 1;
	}

	/// <summary>
	/// Color comes last and defaults to COLOR_0, so calls that omit it change only the base color.
	/// </summary>
	public static void SetUnlockRacket(int _no, bool _isUnlock, bool _isSave = false, RACKET_COLOR_TYPE _color = RACKET_COLOR_TYPE.COLOR_0) {
		PlayerPrefs.SetInt(Key(DEFINE_UNLOCK_RACKET, _no, (int)_color), _isUnlock ? 1 : 0);
		Save(_isSave);
	}

	/// <summary>
	/// 解放されている色違い(色1・色2)の数
	/// </summary>
	public static int GetUnlockRacketOtherColorNum(int _no) {
		// Only colors 1 and 2 are counted, so the result is 0–2 whatever color 0's state.
		int num = 0;
		if (IsUnlockRacket(_no, RACKET_COLOR_TYPE.COLOR_1)) num++;
		if (IsUnlockRacket(_no, RACKET_COLOR_TYPE.COLOR_2)) num++;
		return num;
	}

	//==============================
	// エリア(シングル)
	//==============================

	public static int GetSelectArea() {
		// Defaults to FIRST_AREA, which is 1.
		return PlayerPrefs.GetInt(DEFINE_SELECT_AREA, FIRST_AREA);
	}

	public static void SetSelectArea(int _area) {
		PlayerPrefs.SetInt(DEFINE_SELECT_AREA, _area);
	}

	/// <summary>
	/// 到達した一番先のエリア(ここまでのエリアが選べる)
	/// </summary>
	public static int GetHighestReachingArea() {
		return PlayerPrefs.GetInt(DEFINE_HIGHEST_REACHING_AREA, FIRST_AREA);
	}

	public static void SetHighestReachingArea(int _area) {
		PlayerPrefs.SetInt(DEFINE_HIGHEST_REACHING_AREA, _area);
		// Unlike most setters, this always flushes to disk.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 今回のシングルプレイで貯まったポイント(結果でポイントに加える)
	/// </summary>
	public static int GetSingleAreaPoint() {
		return PlayerPrefs.GetInt(DEFINE_SINGLE_AREA_POINT, 0);
	}

	public static void SetSingleAreaPoint(int _point) {
		PlayerPrefs.SetInt(DEFINE_SINGLE_AREA_POINT, _point);
	}

	/// <summary>
	/// 動画を見て続きから遊ぶエリア(0:無し)
	/// </summary>
	public static int GetVideoContinue() {
		// 0 means no continue, since areas start at FIRST_AREA = 1.
		return PlayerPrefs.GetInt(DEFINE_VIDEO_CONTINUE, 0);
	}

	public static void SetVideoContinue(int _area) {
		PlayerPrefs.SetInt(DEFINE_VIDEO_CONTINUE, _area);
	}

	//==============================
	// 中断データ
	//==============================

	/// <summary>
	/// 中断したシングルプレイのデータ(空:無し)
	/// </summary>
	public static string GetSuspendData() {
		// The empty-string default means no suspended play.
		return PlayerPrefs.GetString(DEFINE_SUSPEND_DATA, string.Empty);
	}

	public static void SetSuspendData(string _data) {
		PlayerPrefs.SetString(DEFINE_SUSPEND_DATA, _data);
		// The value is flushed immediately, as SetSuspendAreaObj also does.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 中断した時に机から落ちていた物(空:無し)
	/// </summary>
	public static string GetSuspendAreaObj() {
		return PlayerPrefs.GetString(DEFINE_SUSPEND_AREA_OBJ, string.Empty);
	}

	public static void SetSuspendAreaObj(string _data) {
		PlayerPrefs.SetString(DEFINE_SUSPEND_AREA_OBJ, _data);
		PlayerPrefs.Save();
	}

	//==============================
	// 試合の設定
	//==============================

	/// <summary>
	/// 1セットを取るのに必要なゲーム数
	/// </summary>
	public static int GetMainGameGameSetting() {
		// Defaults to 1, which together with the default set count of 1 makes a one-game match.
		return PlayerPrefs.GetInt(DEFINE_MAIN_GAME_GAME_SETTING, 1);
	}

	public static void SetMainGameGameSetting(int _num) {
		PlayerPrefs.SetInt(DEFINE_MAIN_GAME_GAME_SETTING, _num);
	}

	/// <summary>
	/// 何セットマッチか
	/// </summary>
	public static int GetMainGameSetSetting() {
		// This is the total number of sets in the match; GameDataParams.GetSetWinGetNum turns it
		// into the sets needed to win.
		return PlayerPrefs.GetInt(DEFINE_MAIN_GAME_SET_SETTING, 1);
	}

	public static void SetMainGameSetSetting(int _num) {
		PlayerPrefs.SetInt(DEFINE_MAIN_GAME_SET_SETTING, _num);
	}

	/// <summary>
	/// 選択中の卓番号
	/// </summary>
	public static int GetSelectDeskNo() {
		return PlayerPrefs.GetInt(DEFINE_SELECT_DESK_NO, 0);
	}

	public static void SetSelectDeskNo(int _no, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_SELECT_DESK_NO, _no);
		Save(_isSave);
	}

	/// <summary>
	/// 応援キャラ
	/// </summary>
	public static CharacterType GetSelectCharacter() {
		return (CharacterType)PlayerPrefs.GetInt(DEFINE_SELECT_CHARACTER, (int)CharacterType.GIRL);
	}

	public static void SetSelectCharacter(CharacterType _type, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_SELECT_CHARACTER, (int)_type);
		Save(_isSave);
	}

	/// <summary>
	/// チュートリアルのフラグ(TutorialManager が最後まで進むと true を書く)
	/// </summary>
	public static bool GetTutorial() {
		// Only a stored 1 counts as true, so a missing key reads as not finished.
		return PlayerPrefs.GetInt(DEFINE_TUTORIAL, 0) == 1;
	}

	public static void SetTutorial(bool _flg) {
		PlayerPrefs.SetInt(DEFINE_TUTORIAL, _flg ? 1 : 0);
		// Always flushed to disk.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 全国遠征の試合で勝ったラケット番号(-1:無し)
	/// </summary>
	public static int GetNetworkResult() {
		// -1 means no recorded win, since racket numbers start at 0.
		return PlayerPrefs.GetInt(DEFINE_NETWORK_RESULT, -1);
	}

	public static void SetNetworkResult(int _winRacketNo) {
		PlayerPrefs.SetInt(DEFINE_NETWORK_RESULT, _winRacketNo);
	}

	//==============================
	// 大会 状態
	//==============================

	/// <summary>
	/// 現在参加中の大会
	/// </summary>
	public static TournamentType GetNowTournamentType() {
		// Defaults to the first stage; ResetTournamentData(MAX) deletes the key, which brings this
		// default back.
		return (TournamentType)PlayerPrefs.GetInt(DEFINE_TOURNAMENT_NOW_TYPE, (int)TournamentType.PREFECTURAL_COMPE);
	}

	public static void SetNowTournamentType(TournamentType _type, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_TOURNAMENT_NOW_TYPE, (int)_type);
		Save(_isSave);
	}

	/// <summary>
	/// 現在参加中の大会か
	/// </summary>
	public static bool CheckNowTournamentType(TournamentType _type) {
		return GetNowTournamentType() == _type;
	}

	/// <summary>
	/// 大会に参加している(参加権がある)か
	/// </summary>
	public static bool IsTournamentPt() {
		return PlayerPrefs.GetInt(DEFINE_TOURNAMENT_PT, 0) == 1;
	}

	public static void SetTournamentPt(bool _flg, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_TOURNAMENT_PT, _flg ? 1 : 0);
		Save(_isSave);
	}

	/// <summary>
	/// 大会で敗退しているか
	/// </summary>
	public static bool IsTournamentLose() {
		return PlayerPrefs.GetInt(DEFINE_TOURNAMENT_LOSE, 0) == 1;
	}

	public static void SetTournamentLose(bool _flg, bool _isSave = false) {
		PlayerPrefs.SetInt(DEFINE_TOURNAMENT_LOSE, _flg ? 1 : 0);
		Save(_isSave);
	}

	/// <summary>
	/// 次の試合でプレイヤーが座る側(0:組の1人目 1:組の2人目)
	/// </summary>
	public static void SetTournamentBenchNo(int _benchNo) {
		// The value is not flushed here, and ResetTournamentData(MAX) deletes it.
		PlayerPrefs.SetInt(DEFINE_TOURNAMENT_BENCH_NO, _benchNo);
	}

	/// <summary>
	/// 次の試合の相手の枠番号
	/// </summary>
	public static void SetTournamentNextCpuNo(int _userNo) {
		// GetTournamentBattleMemberData reads this value for member 1, and
		// ResetTournamentData(MAX) deletes it.
		PlayerPrefs.SetInt(DEFINE_TOURNAMENT_NEXT_CPU_NO, _userNo);
	}

	/// <summary>
	/// プレイヤーの枠番号(0～7)
	/// </summary>
	public static int GetTournamentPtNo(TournamentType _type) {
		// Saved per stage with the stage number appended, and MAX first becomes the current stage;
		// during the prefectural stage the key is DEFINE_TOURNAMENT_PT_NO_0. Defaults to slot 0.
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_PT_NO, (int)ConvertTournamentType(_type)), 0);
	}

	public static void SetTournamentPtNo(int _ptNo, TournamentType _type, bool _isSave = false) {
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_PT_NO, (int)ConvertTournamentType(_type)), _ptNo);
		Save(_isSave);
	}

	/// <summary>
	/// プレイヤーが勝ち進んだ回数(=今の回戦 0～2)
	/// </summary>
	public static int GetTournamentBattleNum(TournamentType _type) {
		// This count is also the round index 0–2 that ConvertBattleNum uses in place of -1.
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_BATTLE_NUM, (int)ConvertTournamentType(_type)), 0);
	}

	public static void AddTournamentBattleNum(TournamentType _type, int _num, bool _isSave = false) {
		// Adds to the stored count, so adding 1 after winning round 0 moves the player to round 1.
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_BATTLE_NUM, (int)ConvertTournamentType(_type)), GetTournamentBattleNum(_type) + _num);
		Save(_isSave);
	}

	/// <summary>
	/// 組み合わせ(枠への参加者の並び)が決まっているか
	/// </summary>
	public static bool IsLoadTournamentOpponent(TournamentType _type) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_LOAD_OPPONENT, (int)ConvertTournamentType(_type)), 0) == 1;
	}

	public static void SetLoadTournamentOpponent(bool _flg, TournamentType _type, bool _isSave = false) {
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_LOAD_OPPONENT, (int)ConvertTournamentType(_type)), _flg ? 1 : 0);
		Save(_isSave);
	}

	/// <summary>
	/// 優勝回数
	/// </summary>
	public static int GetTournamentVictoryNum(TournamentType _type) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_VICTORY_NUM, (int)ConvertTournamentType(_type)), 0);
	}

	public static void AddTournamentVictoryNum(int _num, TournamentType _type, bool _isSave = false) {
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_VICTORY_NUM, (int)ConvertTournamentType(_type)), GetTournamentVictoryNum(_type) + _num);
		Save(_isSave);
	}

	/// <summary>
	/// 連続優勝回数
	/// </summary>
	public static int GetTournamentContinuityVictoryNum(TournamentType _type) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_CONTINUITY_VICTORY_NUM, (int)ConvertTournamentType(_type)), 0);
	}

	/// <summary>
	/// 連続優勝回数を増やす
	/// </summary>
	public static void AddTournamentContinuityVictoryNum(int _num, TournamentType _type, bool _isSave = false) {
		// Builds the key once and reads PlayerPrefs directly, which gives the same value as the
		// getter.
		string key = Key(DEFINE_TOURNAMENT_CONTINUITY_VICTORY_NUM, (int)ConvertTournamentType(_type));
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + _num);
		Save(_isSave);
	}

	/// <summary>
	/// 連続優勝回数を0に戻す
	/// </summary>
	public static void ResetTournamentContinuityVictoryNum(TournamentType _type) {
		// Always flushes, unlike the Add method above.
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_CONTINUITY_VICTORY_NUM, (int)ConvertTournamentType(_type)), 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 大会データの初期化
	/// MAX:全大会の組み合わせ・結果と参加状態(参加中の大会・参加権・敗退)を初期化
	/// それ以外:その大会の組み合わせ・結果だけ初期化
	/// (優勝回数・連続優勝回数・開催日・参加者はそのまま)
	/// </summary>
	public static void ResetTournamentData(TournamentType _type) {
		// MAX is not resolved to the current stage here; it means every stage from 0 to 2.
		if (_type == TournamentType.MAX) {
			for (int i = 0; i < (int)TournamentType.MAX; i++) {
				ResetTournamentStageData((TournamentType)i);
			}
			// Deleting these keys brings back their defaults: the prefectural stage, not entered
			// and not eliminated.
			PlayerPrefs.DeleteKey(DEFINE_TOURNAMENT_NOW_TYPE);
			PlayerPrefs.DeleteKey(DEFINE_TOURNAMENT_PT);
			PlayerPrefs.DeleteKey(DEFINE_TOURNAMENT_LOSE);
			PlayerPrefs.DeleteKey(DEFINE_TOURNAMENT_BENCH_NO);
			PlayerPrefs.DeleteKey(DEFINE_TOURNAMENT_NEXT_CPU_NO);
		} else {
			ResetTournamentStageData(_type);
		}
		// Every reset is flushed to disk.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 1つの大会の組み合わせ・結果を消す
	/// </summary>
	private static void ResetTournamentStageData(TournamentType _type) {
		// The stage is used as given; ResetTournamentData handles MAX itself and passes only real
		// stages.
		int type = (int)_type;
		PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_PT_NO, type));
		PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_BATTLE_NUM, type));
		PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_LOAD_OPPONENT, type));
		// 不戦敗は決勝の次の回戦に書かれることがあるので、回戦数+1まで消す
		for (int battle = 0; battle <= TOURNAMENT_BATTLE_NUM; battle++) {
			// Clears match slots 0–7 in each round. That covers more than the 4, 2 and 1 matches
			// the rounds hold, since ptNo >> 1 in round 0 reaches at most 3.
			for (int match = 0; match < TOURNAMENT_MEMBER_NUM; match++) {
				PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_BATTLE_RESULT, type, battle, match));
				PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_BATTLED, type, battle, match));
				// Points are stored per side, so both sides' keys are removed, giving 4 rounds × 8
				// matches × 4 keys = 128 deletions per stage.
				PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_RESULT_POINT, type, 0, battle, match));
				PlayerPrefs.DeleteKey(Key(DEFINE_TOURNAMENT_RESULT_POINT, type, 1, battle, match));
			}
		}
	}

	//==============================
	// 大会 試合
	//==============================

	/// <summary>
	/// 枠番号からその回戦の試合番号(0から)
	/// </summary>
	/// <param name="_ptNo">枠番号(-1:プレイヤーの枠)</param>
	/// <param name="_battleNum">回戦(-1:プレイヤーの今の回戦)</param>
	/// <param name="_type">大会(MAX:参加中の大会)</param>
	public static int ConvertPtNoToBattleNo(int _ptNo, int _battleNum, TournamentType _type) {
		// The stage is resolved first because both the slot and the round count are stored per
		// stage.
		_type = ConvertTournamentType(_type);
		if (_ptNo < 0) {
			_ptNo = GetTournamentPtNo(_type);
		}
		_battleNum = ConvertBattleNum(_battleNum, _type);
		// Slots that agree above their lowest battleNum + 1 bits share a match. Slot 5 (binary
		// 101) is in match 5 >> 1 = 2 in round 0, 5 >> 2 = 1 in round 1 and 5 >> 3 = 0 in the
		// final.
		return _ptNo >> (_battleNum + 1);
	}

	/// <summary>
	/// 枠番号からその回戦で座る側(0:組の1人目 1:組の2人目)
	/// </summary>
	/// <param name="_ptNo">枠番号(-1:プレイヤーの枠)</param>
	/// <param name="_battleNum">回戦(-1:プレイヤーの今の回戦)</param>
	/// <param name="_type">大会(MAX:参加中の大会)</param>
	public static int ConvertPtNoToBenchNo(int _ptNo, int _battleNum, TournamentType _type) {
		_type = ConvertTournamentType(_type);
		if (_ptNo < 0) {
			_ptNo = GetTournamentPtNo(_type);
		}
		_battleNum = ConvertBattleNum(_battleNum, _type);
		// Bit battleNum of the slot selects the side: slot 5 gives (5 >> 0) % 2 = 1 in round 0, (5
		// >> 1) % 2 = 0 in round 1 and (5 >> 2) % 2 = 1 in the final.
		return (_ptNo >> _battleNum) % 2;
	}

	/// <summary>
	/// 試合結果
	/// </summary>
	/// <param name="_battleNum">回戦(-1:プレイヤーの今の回戦)</param>
	/// <param name="_matchNo">試合番号(-1:プレイヤーの試合)</param>
	/// <param name="_type">大会(MAX:参加中の大会)</param>
	/// <returns>0:組の1人目の勝ち 1:組の2人目の勝ち 2:同点(再試合) -1:未決着</returns>
	public static int GetTournamentBattleResult(int _battleNum, int _matchNo, TournamentType _type) {
		// BattleKey fills in -1 arguments, and a missing key returns BATTLE_RESULT_NONE, which is
		// -1.
		return PlayerPrefs.GetInt(BattleKey(DEFINE_TOURNAMENT_BATTLE_RESULT, _battleNum, _matchNo, _type), BATTLE_RESULT_NONE);
	}

	/// <summary>
	/// 試合結果の記録(得点の多い側の勝ち)
	/// </summary>
	/// <param name="_point0">得点(_isPlayer なら プレイヤー、違えば組の1人目)</param>
	/// <param name="_point1">得点(_isPlayer なら 相手、違えば組の2人目)</param>
	/// <param name="_battleNum">回戦(-1:プレイヤーの今の回戦)</param>
	/// <param name="_matchNo">試合番号(-1:プレイヤーの試合)</param>
	/// <param name="_type">大会(MAX:参加中の大会)</param>
	/// <param name="_isPlayer">得点がプレイヤー・相手の順か(プレイヤーの座る側で並べ替える)</param>
	/// <param name="_isSave">保存するか</param>
	public static void SetTournamentBattleResult(int _point0, int _point1, int _battleNum, int _matchNo, TournamentType _type, bool _isPlayer, bool _isSave = false) {
		_type = ConvertTournamentType(_type);
		_battleNum = ConvertBattleNum(_battleNum, _type);
		// Match -1 is the player's own match in the already resolved round.
		if (_matchNo < 0) {
			_matchNo = ConvertPtNoToBattleNo(-1, _battleNum, _type);
		}

		int first = _point0;
		int second = _point1;
		// Scores are put in bracket order, so a player on side 1 who scores 3 against 1 is stored
		// as first 1 and second 3.
		if (_isPlayer && ConvertPtNoToBenchNo(-1, _battleNum, _type) == 1) {
			first = _point1;
			second = _point0;
		}

		// Equal scores give 2; otherwise the result is 0 when side 0 scored more and 1 when side 1
		// did, so first 1 and second 3 gives 1.
		int result = BATTLE_RESULT_DRAW;
		if (first > second) {
			result = 0;
		} else if (first < second) {
			result = 1;
		}

		// The point keys put the side between the stage and the round, in the same order
		// GetTournamentResultPoint reads them.
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_RESULT_POINT, (int)_type, 0, _battleNum, _matchNo), first);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_RESULT_POINT, (int)_type, 1, _battleNum, _matchNo), second);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_BATTLE_RESULT, (int)_type, _battleNum, _matchNo), result);
		Save(_isSave);
	}

	/// <summary>
	/// 試合を棄権した(プレイヤーの負けとして記録)
	/// </summary>
	/// <param name="_battleNum">回戦(-1:プレイヤーの今の回戦)</param>
	/// <param name="_matchNo">試合番号(-1:プレイヤーの試合)</param>
	/// <param name="_type">大会(MAX:参加中の大会)</param>
	/// <param name="_isPlayer">プレイヤー側の棄権か(false なら組の1人目の棄権)</param>
	/// <param name="_isSave">保存するか</param>
	public static void TournamentRetire(int _battleNum, int _matchNo, TournamentType _type, bool _isPlayer, bool _isSave = false) {
		// The retiring side gets 0 and the other side gets the sets needed to win, so a 3-set
		// match records 0 to 2. With _isPlayer the 0 goes to the player's side; otherwise it goes
		// to side 0, so side 1 wins.
		SetTournamentBattleResult(0, GameDataParams.GetSetWinGetNum(GetMainGameSetSetting()), _battleNum, _matchNo, _type, _isPlayer, _isSave);
	}

	/// <summary>
	/// 試合の得点
	/// </summary>
	/// <param name="_side">0:組の1人目 1:組の2人目</param>
	/// <param name="_battleNum">回戦(-1:プレイヤーの今の回戦)</param>
	/// <param name="_matchNo">試合番号(-1:プレイヤーの試合)</param>
	/// <param name="_type">大会(MAX:参加中の大会)</param>
	public static int GetTournamentResultPoint(int _side, int _battleNum, int _matchNo, TournamentType _type) {
		_type = ConvertTournamentType(_type);
		_battleNum = ConvertBattleNum(_battleNum, _type);
		if (_matchNo < 0) {
			_matchNo = ConvertPtNoToBattleNo(-1, _battleNum, _type);
		}
		// A missing key reads as 0 points.
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_RESULT_POINT, (int)_type, _side, _battleNum, _matchNo), 0);
	}

	/// <summary>
	/// 試合結果を組み合わせ表に反映済みか
	/// </summary>
	public static bool IsTournamentBattled(int _battleNum, int _matchNo, TournamentType _type) {
		// Only a stored 1 counts as true.
		return PlayerPrefs.GetInt(BattleKey(DEFINE_TOURNAMENT_BATTLED, _battleNum, _matchNo, _type), 0) == 1;
	}

	public static void SetTournamentBattled(bool _flg, int _battleNum, int _matchNo, TournamentType _type, bool _isSave = false) {
		PlayerPrefs.SetInt(BattleKey(DEFINE_TOURNAMENT_BATTLED, _battleNum, _matchNo, _type), _flg ? 1 : 0);
		Save(_isSave);
	}

	//==============================
	// 大会 日程
	//==============================

	/// <summary>
	/// 大会の開催日(県大会の日。記録が無ければ DateTime.MinValue)
	/// </summary>
	public static DateTime GetTournamentOpenDay() {
		// Without a stored date, MinValue makes the elapsed-day count very large, so a new
		// tournament counts as started.
		string data = PlayerPrefs.GetString(DEFINE_TOURNAMENT_OPEN_DAY, string.Empty);
		if (string.IsNullOrEmpty(data)) {
			return DateTime.MinValue;
		}
		// This reverses SetTournamentOpenDay. ToBinary and FromBinary keep the DateTimeKind, and a
		// non-numeric string makes Convert.ToInt64 throw FormatException.
		return DateTime.FromBinary(Convert.ToInt64(data));
	}

	public static void SetTournamentOpenDay(DateTime _day, bool _isSave = false) {
		PlayerPrefs.SetString(DEFINE_TOURNAMENT_OPEN_DAY, _day.ToBinary().ToString());
		Save(_isSave);
	}

	/// <summary>
	/// 開催日から何日たったか(開催日が0)
	/// </summary>
	public static int CheckTournamentOpenElapsedDay(DateTime _now) {
		// Only calendar dates are compared, so 23:59 on the open day checked at 00:01 the next day
		// gives 1. A date before the open day gives a negative count.
		return (int)(_now.Date - GetTournamentOpenDay().Date).TotalDays;
	}

	/// <summary>
	/// 新しい大会が始まっているか(開催日から周期の日数がたった。開催日の記録が無い時も)
	/// </summary>
	public static bool CheckStartTournamentOpenDay(DateTime _now) {
		// The cycle is 3 days, so 3 or more elapsed days means a new tournament has begun; a
		// missing date satisfies this for any current date.
		return CheckTournamentOpenElapsedDay(_now) >= TOURNAMENT_CYCLE_DAYS;
	}

	/// <summary>
	/// 次の大会が始まる日になっているか
	/// (新しい大会が始まった、または参加中の人の今の大会の日が過ぎて次の大会の日になった)
	/// </summary>
	public static bool CheckNextTournamentOpenDay(DateTime _now) {
		if (CheckStartTournamentOpenDay(_now)) {
			return true;
		}
		// An entered player at stage s is due for the next stage once elapsed days exceed s, so a
		// player in the regional stage (1) gets true from day 2.
		return IsTournamentPt() && CheckTournamentOpenElapsedDay(_now) > (int)GetNowTournamentType();
	}

	/// <summary>
	/// 新しい大会が始まるまでの日数(0:もう始まっている)
	/// </summary>
	public static int CheckNextTournamentOpenDays(DateTime _now) {
		// One elapsed day leaves 3 - 1 = 2 days, while 5 elapsed days give 0 instead of -2.
		return Mathf.Max(0, TOURNAMENT_CYCLE_DAYS - CheckTournamentOpenElapsedDay(_now));
	}

	/// <summary>
	/// 対戦相手(参加者)を取ってくる必要がある大会
	/// </summary>
	/// <returns>組み合わせをこれから決める大会(必要無ければ MAX)</returns>
	public static TournamentType CheckNeedTournamentOpponent(DateTime _now) {
		TournamentType nowType = GetNowTournamentType();
		// True only for a player who has entered and is not eliminated.
		bool isEntry = IsTournamentPt() && !IsTournamentLose();
		// The final is round 2, match 0. Its result must pass CalcManager.CheckRange with bounds 0
		// and 1, and the battled flag must be set.
		bool isFinalApplied = CalcManager.CheckRange(GetTournamentBattleResult(TOURNAMENT_BATTLE_NUM - 1, 0, nowType), 0, 1)
		                      && IsTournamentBattled(TOURNAMENT_BATTLE_NUM - 1, 0, nowType);

		// 勝ち抜けて次の大会の日になった
		if (isEntry && isFinalApplied && nowType < TournamentType.NATIONAL_COMPE &&
		    CheckTournamentOpenElapsedDay(_now) > (int)nowType && !IsLoadTournamentOpponent(nowType + 1)) {
			// This case is checked before the new-cycle test, so a player moving up is served
			// first. nowType + 1 is a real stage because nowType is below NATIONAL_COMPE.
			return nowType + 1;
		}

		// 新しい大会(参加中の大会が残っている人はその大会を先に片付ける)
		if (CheckStartTournamentOpenDay(_now)) {
			// Once a new cycle starts, a player still entered gets MAX so the current stage is
			// finished first, while anyone else restarts at the prefectural stage.
			return isEntry ? TournamentType.MAX : TournamentType.PREFECTURAL_COMPE;
		}

		// 今の大会の組み合わせがまだ決まっていない
		if (!IsTournamentLose() && !IsLoadTournamentOpponent(nowType)) {
			// Otherwise the current stage's opponents are fetched only when the player is not
			// eliminated and that stage's opponents are not yet loaded.
			return nowType;
		}

		return TournamentType.MAX;
	}

	//==============================
	// 大会 参加者
	//==============================

	/// <summary>
	/// 参加者のデータを枠に保存
	/// </summary>
	/// <param name="_userNo">枠番号(0～7)</param>
	public static void SetTournamentUserData(int _userNo, NiftyNetwork.UserData _data) {
		// A null id or name is stored as an empty string, and the whole record is flushed at the
		// end.
		PlayerPrefs.SetString(Key(DEFINE_TOURNAMENT_USER_ID, _userNo), _data.userId ?? string.Empty);
		PlayerPrefs.SetString(Key(DEFINE_TOURNAMENT_USER_NAME, _userNo), _data.userName ?? string.Empty);
		// kindPen is stored as the racket number and read back by GetTournamentUserRacketNum.
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_RACKET_NUM, _userNo), _data.kindPen);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_RACKET_COLOR, _userNo), _data.color);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_GENDER, _userNo), _data.gender);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_AGE, _userNo), _data.age);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_SUBJECT, _userNo), _data.subject);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_CLUB, _userNo), _data.club);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_ADDRESS, _userNo), _data.address);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_TACTICS, _userNo), _data.tactics);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_ACHIEVE1, _userNo), _data.achieve1);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_ACHIEVE2, _userNo), _data.achieve2);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_ACHIEVE_LINK, _userNo), _data.achieveLink);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_WIN, _userNo), _data.battleWin);
		PlayerPrefs.SetInt(Key(DEFINE_TOURNAMENT_USER_LOSE, _userNo), _data.battleLose);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 枠に保存された参加者のデータ
	/// </summary>
	/// <param name="_userNo">枠番号(0～7)</param>
	public static NiftyNetwork.UserData GetTournamentUserData(int _userNo) {
		// Missing keys give empty strings and zeros, so an empty slot returns a blank user rather
		// than null.
		NiftyNetwork.UserData data = new NiftyNetwork.UserData();
		data.userId = PlayerPrefs.GetString(Key(DEFINE_TOURNAMENT_USER_ID, _userNo), string.Empty);
		data.userName = GetTournamentUserName(_userNo);
		data.kindPen = GetTournamentUserRacketNum(_userNo);
		data.color = GetTournamentUserRacketColor(_userNo);
		data.gender = GetTournamentUserGender(_userNo);
		data.age = GetTournamentUserAge(_userNo);
		data.subject = GetTournamentUserSubject(_userNo);
		data.club = GetTournamentUserClub(_userNo);
		data.address = GetTournamentUserAddress(_userNo);
		data.tactics = GetTournamentUserTactics(_userNo);
		data.achieve1 = GetTournamentUserAchieve1(_userNo);
		data.achieve2 = GetTournamentUserAchieve2(_userNo);
		data.achieveLink = GetTournamentUserAchieveLink(_userNo);
		data.battleWin = GetTournamentUserWin(_userNo);
		data.battleLose = GetTournamentUserLose(_userNo);
		return data;
	}

	/// <summary>
	/// 次の試合のメンバーのデータ
	/// </summary>
	/// <param name="_memberNo">0:プレイヤー 1:相手(ラケット番号)</param>
	public static NiftyNetwork.UserData GetTournamentBattleMemberData(int _memberNo) {
		if (_memberNo == 0) {
			// Member 0 is the player's slot in the current stage; any other number gives the slot
			// saved by SetTournamentNextCpuNo, default 0.
			return GetTournamentUserData(GetTournamentPtNo(TournamentType.MAX));
		}
		return GetTournamentUserData(PlayerPrefs.GetInt(DEFINE_TOURNAMENT_NEXT_CPU_NO, 0));
	}

	public static string GetTournamentUserName(int _userNo) {
		return PlayerPrefs.GetString(Key(DEFINE_TOURNAMENT_USER_NAME, _userNo), string.Empty);
	}

	public static int GetTournamentUserRacketNum(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_RACKET_NUM, _userNo), 0);
	}

	public static int GetTournamentUserRacketColor(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_RACKET_COLOR, _userNo), 0);
	}

	public static int GetTournamentUserGender(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_GENDER, _userNo), 0);
	}

	public static int GetTournamentUserAge(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_AGE, _userNo), 0);
	}

	public static int GetTournamentUserSubject(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_SUBJECT, _userNo), 0);
	}

	public static int GetTournamentUserClub(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_CLUB, _userNo), 0);
	}

	public static int GetTournamentUserAddress(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_ADDRESS, _userNo), 0);
	}

	public static int GetTournamentUserTactics(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_TACTICS, _userNo), 0);
	}

	public static int GetTournamentUserAchieve1(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_ACHIEVE1, _userNo), 0);
	}

	public static int GetTournamentUserAchieve2(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_ACHIEVE2, _userNo), 0);
	}

	public static int GetTournamentUserAchieveLink(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_ACHIEVE_LINK, _userNo), 0);
	}

	public static int GetTournamentUserWin(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_WIN, _userNo), 0);
	}

	public static int GetTournamentUserLose(int _userNo) {
		return PlayerPrefs.GetInt(Key(DEFINE_TOURNAMENT_USER_LOSE, _userNo), 0);
	}

	/// <summary>
	/// 引き分け数(サーバーのユーザーデータに引き分けは無いので常に0)
	/// </summary>
	public static int GetTournamentUserDraw(int _userNo) {
		return 0;
	}

	/// <summary>
	/// 勝率(0～1。対戦が無ければ0)
	/// </summary>
	public static float GetTournamentUserWinPercentage(int _userNo) {
		// The rate is wins divided by total games, so 3 wins and 1 loss give 0.75.
		int win = GetTournamentUserWin(_userNo);
		int total = win + GetTournamentUserLose(_userNo);
		// With no recorded games this returns 0 rather than dividing 0 by 0.
		if (total <= 0) {
			return 0f;
		}
		// Casting to float before dividing avoids integer division, which would give 0 for any
		// record short of all wins.
		return (float)win / total;
	}

	//==============================
	// 内部
	//==============================

	/// <summary>
	/// 保存
	/// </summary>
	private static void Save(bool _isSave) {
		// Without a flush, writes stay in PlayerPrefs memory and are still visible to later reads.
		if (_isSave) {
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 番号付きのキー(例:DEFINE_UNLOCK_RACKET_3_1)
	/// </summary>
	private static string Key(string _base, params int[] _index) {
		string key = _base;
		for (int i = 0; i < _index.Length; i++) {
			// Each index is appended after an underscore in order, so Key("A", 0, 2, 3) gives
			// "A_0_2_3", and with no indices the base comes back unchanged.
			key += "_" + _index[i];
		}
		return key;
	}

	/// <summary>
	/// ラケット選択のキー(-1:自分のラケットは番号無し)
	/// </summary>
	private static string SelectRacketKey(string _base, int _playerNo) {
		// Any negative player number, not only -1, maps to the bare key.
		return _playerNo < 0 ? _base : Key(_base, _playerNo);
	}

	/// <summary>
	/// 試合ごとのキー(-1 の回戦・試合はプレイヤーの今の試合)
	/// </summary>
	private static string BattleKey(string _base, int _battleNum, int _matchNo, TournamentType _type) {
		// The stage, round and match are resolved in that order, because each lookup depends on
		// the values already resolved.
		_type = ConvertTournamentType(_type);
		_battleNum = ConvertBattleNum(_battleNum, _type);
		if (_matchNo < 0) {
			_matchNo = ConvertPtNoToBattleNo(-1, _battleNum, _type);
		}
		return Key(_base, (int)_type, _battleNum, _matchNo);
	}

	/// <summary>
	/// MAX を参加中の大会に
	/// </summary>
	private static TournamentType ConvertTournamentType(TournamentType _type) {
		// MAX becomes the saved current stage, which itself defaults to PREFECTURAL_COMPE.
		return _type == TournamentType.MAX ? GetNowTournamentType() : _type;
	}

	/// <summary>
	/// -1 をプレイヤーの今の回戦に
	/// </summary>
	private static int ConvertBattleNum(int _battleNum, TournamentType _type) {
		// Any negative round, not only -1, becomes the player's saved round count for that stage.
		return _battleNum < 0 ? GetTournamentBattleNum(_type) : _battleNum;
	}
}
