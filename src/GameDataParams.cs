/*
 * Static master data for the game. It holds a fixed table of 55 rackets (numbers 0–54), the unlock
 * thresholds for some of them, per-area CPU strength, racket and color tables, match constants,
 * and prefecture and region names. Every lookup is plain array or dictionary indexing, so a number
 * outside a table's range throws instead of falling back. GameSaveData reads RACKET_DEFAULT_NUM to
 * decide which racket starts unlocked and uses GetSetWinGetNum for retirements. GachaSetting
 * builds its display table from GetRacketNum and GetRacketData. Each per-area table has 51
 * entries: index 0 plus areas 1–50.
 */
using System.Collections.Generic;
using UnityEngine;
using AiStrength = CpuArtificialIntelligence.AiStrength;

/// <summary>
/// ゲームのマスターデータと定数
/// </summary>
public class GameDataParams {

	//==============================
	// 定数
	//==============================

	/// <summary>基本の重力(エンジン既定と同じ。ショットの種類でこれを倍率で変える)</summary>
	public static readonly Vector3 BASE_GRAVITY = new Vector3(0f, -9.81f, 0f);

	/// <summary>BGMの音量</summary>
	public const float BGM_VOLUME = 0.5f;

	/// <summary>動画広告を見てもらえるポイント</summary>
	public const int VIDEO_AD_POINT = 100;

	/// <summary>ラケットのパラメータ(パワー・コントロール)の最大値(チャージはこの半分が最大)</summary>
	public const float MAX_PARAM_VALUE = 2.0f;

	/// <summary>一緒に遊べる最大人数(ラケット選択の人数)</summary>
	public const int MAX_PLAYER_NUM = 2;

	/// <summary>選べる卓の数(卓番号 0～11)</summary>
	public const int DESK_NUM = 12;

	/// <summary>1ゲームの得点表示(最後の要素の次の得点でゲーム、両者が最後の要素以上ならデュース)</summary>
	public static readonly string[] SCORE_TABLE = { "0", "15", "30", "40" };

	//==============================
	// 列挙
	//==============================

	/// <summary>
	/// スーパーショットの種類
	/// </summary>
	public enum SuperShotType {
		/// <summary>
		/// RACKET_DATA rows cycle SMASH, ROB, DROP, SLICE by racket number, so racket n has value n
		/// mod 4; for example, racket 41 gives 41 mod 4 = 1, which is ROB.
		/// </summary>
		SMASH,		// スマッシュ
		ROB,		// ロブ
		DROP,		// ドロップ
		SLICE,		// スライス
		COUNTER		// カウンター(ボールの初期状態。ラケットには付かない)
	}

	/// <summary>
	/// 卓の種類
	/// </summary>
	public enum DeskType {
		NORMAL,		// 普通の教室
		SCIENCE,	// 理科室
		CRAFT,		// 工作室
		/// <summary>
		/// MAX has value 3, the count of the entries before it.
		/// </summary>
		MAX
	}

	/// <summary>
	/// ボールの軌跡の色(Resources の Trail/Trail_番号)
	/// </summary>
	public enum BallTrailColorType {
		/// <summary>
		/// Each racket row lists three of these, one per color index. The trio repeats every eight
		/// racket numbers, so rackets 0, 8, 16 and 24 all use WHITE, YELLOW, BLUE.
		/// </summary>
		WHITE,
		RED,
		ORANGE,
		YELLOW,
		GREEN,
		BLUE,
		PURPLE,
		PINK
	}

	/// <summary>
	/// レア度(星の数 1～3)
	/// </summary>
	public enum Rarity {
		/// <summary>
		/// As integers these are 0, 1 and 2, which GetRandomCpuClub compares against its rarity
		/// cap. In RACKET_DATA, rackets 0–17 are NORMAL, 18–40 are RARE and 41–54 are SUPER_RARE.
		/// </summary>
		NORMAL,
		RARE,
		SUPER_RARE
	}

	/// <summary>
	/// 打った時の音の種類
	/// </summary>
	public enum ReceiveSeType {
		/// <summary>
		/// RACKET_DATA rows cycle LIGHT, METAL, WOOD by racket number mod 3; for example, racket 41
		/// gives 41 mod 3 = 2, which is WOOD.
		/// </summary>
		LIGHT,		// 軽い
		METAL,		// 金属
		WOOD		// 木
	}

	//==============================
	// ラケット
	//==============================

	/// <summary>
	/// ラケットのデータ
	/// (パラメータと軌跡の色はラケットの色(GameSaveData.RACKET_COLOR_TYPE)ごと)
	/// </summary>
	public class RacketData {
		/// <summary>
		/// GachaSetting copies this field into its display table.
		/// </summary>
		public string name;							// 名前
		public Rarity rarity;						// レア度
		public SuperShotType superShotType;			// スーパーショット
		public ReceiveSeType seType;				// 打った時の音
		/// <summary>
		/// In every table row this matches the rarity: "Normal", "Rare" or "SuperRare".
		/// </summary>
		public string hitEffect;					// 打った時のエフェクト(EffectReceive_○○)
		/// <summary>
		/// Power, control, charge and ballTrailColor each hold one entry per racket color, indexed
		/// by GameSaveData.RACKET_COLOR_TYPE values 0–2, and every row of RACKET_DATA supplies
		/// exactly three. In the table, power's middle value is 0.1 above the other two.
		/// </summary>
		public float[] power;						// パワー(0～MAX_PARAM_VALUE)
		/// <summary>
		/// In the table, control's third value is 0.1 above the first two, and power and control
		/// peak at 1.9, under the 2.0 cap.
		/// </summary>
		public float[] control;						// コントロール(0～MAX_PARAM_VALUE)
		/// <summary>
		/// The same value is used for all three colors in each row, and the highest is 0.9, under
		/// the cap of MAX_PARAM_VALUE / 2 = 1.0.
		/// </summary>
		public float[] charge;						// チャージ(0～MAX_PARAM_VALUE/2)
		public BallTrailColorType[] ballTrailColor;	// ボールの軌跡の色
		/// <summary>
		/// The constructor leaves this field and the display fields below untouched, so every
		/// RACKET_DATA entry keeps these initial values.
		/// </summary>
		public Vector3 mainScale = Vector3.one;		// 試合での大きさ
		public Vector3 selectScale = Vector3.one;	// 選択画面での大きさ
		public Vector3 selectOffset = Vector3.zero;	// 選択画面での位置のずれ
		public Vector3 buttonSize = Vector3.one;	// ボタンでの大きさ
		public Vector3 buttonOffset = Vector3.zero;	// ボタンでの位置のずれ
		public Vector3 eulerAngles = Vector3.zero;	// 表示する時の向き
		public float offsetY = 0f;					// モデルの高さのずれ

		/// <summary>
		/// The arrays are stored by reference, so the instance shares them with whoever built them.
		/// </summary>
		public RacketData(string _name, Rarity _rarity, SuperShotType _superShotType, ReceiveSeType _seType, string _hitEffect,
		                  float[] _power, float[] _control, float[] _charge, BallTrailColorType[] _ballTrailColor) {
			name = _name;
			rarity = _rarity;
			superShotType = _superShotType;
			seType = _seType;
			hitEffect = _hitEffect;
			power = _power;
			control = _control;
			charge = _charge;
			ballTrailColor = _ballTrailColor;
		}
	}

	/// <summary>
	/// ラケットのデータ(ラケット番号順 0～54。Scene_RacketSelect.racketOrder の全番号)
	/// </summary>
	private static readonly RacketData[] RACKET_DATA = {
		new RacketData("ラケット01", Rarity.NORMAL, SuperShotType.SMASH, ReceiveSeType.LIGHT, "Normal", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 0
		new RacketData("ラケット02", Rarity.NORMAL, SuperShotType.ROB, ReceiveSeType.METAL, "Normal", new float[] { 0.9f, 1.0f, 0.9f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.4f, 0.4f, 0.4f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 1
		new RacketData("ラケット03", Rarity.NORMAL, SuperShotType.DROP, ReceiveSeType.WOOD, "Normal", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 2
		new RacketData("ラケット04", Rarity.NORMAL, SuperShotType.SLICE, ReceiveSeType.LIGHT, "Normal", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 0.9f, 0.9f, 1.0f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 3
		new RacketData("ラケット05", Rarity.NORMAL, SuperShotType.SMASH, ReceiveSeType.METAL, "Normal", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 0.8f, 0.8f, 0.9f }, new float[] { 0.3f, 0.3f, 0.3f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 4
		new RacketData("ラケット06", Rarity.NORMAL, SuperShotType.ROB, ReceiveSeType.WOOD, "Normal", new float[] { 0.8f, 0.9f, 0.8f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.4f, 0.4f, 0.4f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 5
		new RacketData("ラケット07", Rarity.NORMAL, SuperShotType.DROP, ReceiveSeType.LIGHT, "Normal", new float[] { 0.9f, 1.0f, 0.9f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 6
		new RacketData("ラケット08", Rarity.NORMAL, SuperShotType.SLICE, ReceiveSeType.METAL, "Normal", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.PINK, BallTrailColorType.ORANGE, BallTrailColorType.GREEN }),	// 7
		new RacketData("ラケット09", Rarity.NORMAL, SuperShotType.SMASH, ReceiveSeType.WOOD, "Normal", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 0.9f, 0.9f, 1.0f }, new float[] { 0.3f, 0.3f, 0.3f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 8
		new RacketData("ラケット10", Rarity.NORMAL, SuperShotType.ROB, ReceiveSeType.LIGHT, "Normal", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 0.8f, 0.8f, 0.9f }, new float[] { 0.4f, 0.4f, 0.4f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 9
		new RacketData("ラケット11", Rarity.NORMAL, SuperShotType.DROP, ReceiveSeType.METAL, "Normal", new float[] { 0.8f, 0.9f, 0.8f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 10
		new RacketData("ラケット12", Rarity.NORMAL, SuperShotType.SLICE, ReceiveSeType.WOOD, "Normal", new float[] { 0.9f, 1.0f, 0.9f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 11
		new RacketData("ラケット13", Rarity.NORMAL, SuperShotType.SMASH, ReceiveSeType.LIGHT, "Normal", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.3f, 0.3f, 0.3f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 12
		new RacketData("ラケット14", Rarity.NORMAL, SuperShotType.ROB, ReceiveSeType.METAL, "Normal", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 0.9f, 0.9f, 1.0f }, new float[] { 0.4f, 0.4f, 0.4f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 13
		new RacketData("ラケット15", Rarity.NORMAL, SuperShotType.DROP, ReceiveSeType.WOOD, "Normal", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 0.8f, 0.8f, 0.9f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 14
		new RacketData("ラケット16", Rarity.NORMAL, SuperShotType.SLICE, ReceiveSeType.LIGHT, "Normal", new float[] { 0.8f, 0.9f, 0.8f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.PINK, BallTrailColorType.ORANGE, BallTrailColorType.GREEN }),	// 15
		new RacketData("ラケット17", Rarity.NORMAL, SuperShotType.SMASH, ReceiveSeType.METAL, "Normal", new float[] { 0.9f, 1.0f, 0.9f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.3f, 0.3f, 0.3f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 16
		new RacketData("ラケット18", Rarity.NORMAL, SuperShotType.ROB, ReceiveSeType.WOOD, "Normal", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.4f, 0.4f, 0.4f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 17
		new RacketData("ラケット19", Rarity.RARE, SuperShotType.DROP, ReceiveSeType.LIGHT, "Rare", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.5f, 1.5f, 1.6f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 18
		new RacketData("ラケット20", Rarity.RARE, SuperShotType.SLICE, ReceiveSeType.METAL, "Rare", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 1.4f, 1.4f, 1.5f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 19
		new RacketData("ラケット21", Rarity.RARE, SuperShotType.SMASH, ReceiveSeType.WOOD, "Rare", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 20
		new RacketData("ラケット22", Rarity.RARE, SuperShotType.ROB, ReceiveSeType.LIGHT, "Rare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 21
		new RacketData("ラケット23", Rarity.RARE, SuperShotType.DROP, ReceiveSeType.METAL, "Rare", new float[] { 1.4f, 1.5f, 1.4f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 22
		new RacketData("ラケット24", Rarity.RARE, SuperShotType.SLICE, ReceiveSeType.WOOD, "Rare", new float[] { 1.5f, 1.6f, 1.5f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.PINK, BallTrailColorType.ORANGE, BallTrailColorType.GREEN }),	// 23
		new RacketData("ラケット25", Rarity.RARE, SuperShotType.SMASH, ReceiveSeType.LIGHT, "Rare", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.5f, 1.5f, 1.6f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 24
		new RacketData("ラケット26", Rarity.RARE, SuperShotType.ROB, ReceiveSeType.METAL, "Rare", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 1.4f, 1.4f, 1.5f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 25
		new RacketData("ラケット27", Rarity.RARE, SuperShotType.DROP, ReceiveSeType.WOOD, "Rare", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 26
		new RacketData("ラケット28", Rarity.RARE, SuperShotType.SLICE, ReceiveSeType.LIGHT, "Rare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 27
		new RacketData("ラケット29", Rarity.RARE, SuperShotType.SMASH, ReceiveSeType.METAL, "Rare", new float[] { 1.4f, 1.5f, 1.4f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 28
		new RacketData("ラケット30", Rarity.RARE, SuperShotType.ROB, ReceiveSeType.WOOD, "Rare", new float[] { 1.5f, 1.6f, 1.5f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 29
		new RacketData("ラケット31", Rarity.RARE, SuperShotType.DROP, ReceiveSeType.LIGHT, "Rare", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.5f, 1.5f, 1.6f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 30
		new RacketData("ラケット32", Rarity.RARE, SuperShotType.SLICE, ReceiveSeType.METAL, "Rare", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 1.4f, 1.4f, 1.5f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.PINK, BallTrailColorType.ORANGE, BallTrailColorType.GREEN }),	// 31
		new RacketData("ラケット33", Rarity.RARE, SuperShotType.SMASH, ReceiveSeType.WOOD, "Rare", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 32
		new RacketData("ラケット34", Rarity.RARE, SuperShotType.ROB, ReceiveSeType.LIGHT, "Rare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 33
		new RacketData("ラケット35", Rarity.RARE, SuperShotType.DROP, ReceiveSeType.METAL, "Rare", new float[] { 1.4f, 1.5f, 1.4f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 34
		new RacketData("ラケット36", Rarity.RARE, SuperShotType.SLICE, ReceiveSeType.WOOD, "Rare", new float[] { 1.5f, 1.6f, 1.5f }, new float[] { 1.0f, 1.0f, 1.1f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 35
		new RacketData("ラケット37", Rarity.RARE, SuperShotType.SMASH, ReceiveSeType.LIGHT, "Rare", new float[] { 1.0f, 1.1f, 1.0f }, new float[] { 1.5f, 1.5f, 1.6f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 36
		new RacketData("ラケット38", Rarity.RARE, SuperShotType.ROB, ReceiveSeType.METAL, "Rare", new float[] { 1.1f, 1.2f, 1.1f }, new float[] { 1.4f, 1.4f, 1.5f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 37
		new RacketData("ラケット39", Rarity.RARE, SuperShotType.DROP, ReceiveSeType.WOOD, "Rare", new float[] { 1.2f, 1.3f, 1.2f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 38
		new RacketData("ラケット40", Rarity.RARE, SuperShotType.SLICE, ReceiveSeType.LIGHT, "Rare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.2f, 1.2f, 1.3f }, new float[] { 0.5f, 0.5f, 0.5f }, new BallTrailColorType[] { BallTrailColorType.PINK, BallTrailColorType.ORANGE, BallTrailColorType.GREEN }),	// 39
		new RacketData("ラケット41", Rarity.RARE, SuperShotType.SMASH, ReceiveSeType.METAL, "Rare", new float[] { 1.4f, 1.5f, 1.4f }, new float[] { 1.1f, 1.1f, 1.2f }, new float[] { 0.6f, 0.6f, 0.6f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 40
		new RacketData("ラケット42", Rarity.SUPER_RARE, SuperShotType.ROB, ReceiveSeType.WOOD, "SuperRare", new float[] { 1.8f, 1.9f, 1.8f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.9f, 0.9f, 0.9f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 41
		new RacketData("ラケット43", Rarity.SUPER_RARE, SuperShotType.DROP, ReceiveSeType.LIGHT, "SuperRare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.8f, 1.8f, 1.9f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 42
		new RacketData("ラケット44", Rarity.SUPER_RARE, SuperShotType.SLICE, ReceiveSeType.METAL, "SuperRare", new float[] { 1.4f, 1.5f, 1.4f }, new float[] { 1.7f, 1.7f, 1.8f }, new float[] { 0.8f, 0.8f, 0.8f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 43
		new RacketData("ラケット45", Rarity.SUPER_RARE, SuperShotType.SMASH, ReceiveSeType.WOOD, "SuperRare", new float[] { 1.5f, 1.6f, 1.5f }, new float[] { 1.6f, 1.6f, 1.7f }, new float[] { 0.9f, 0.9f, 0.9f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 44
		new RacketData("ラケット46", Rarity.SUPER_RARE, SuperShotType.ROB, ReceiveSeType.LIGHT, "SuperRare", new float[] { 1.6f, 1.7f, 1.6f }, new float[] { 1.5f, 1.5f, 1.6f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 45
		new RacketData("ラケット47", Rarity.SUPER_RARE, SuperShotType.DROP, ReceiveSeType.METAL, "SuperRare", new float[] { 1.7f, 1.8f, 1.7f }, new float[] { 1.4f, 1.4f, 1.5f }, new float[] { 0.8f, 0.8f, 0.8f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 46
		new RacketData("ラケット48", Rarity.SUPER_RARE, SuperShotType.SLICE, ReceiveSeType.WOOD, "SuperRare", new float[] { 1.8f, 1.9f, 1.8f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.9f, 0.9f, 0.9f }, new BallTrailColorType[] { BallTrailColorType.PINK, BallTrailColorType.ORANGE, BallTrailColorType.GREEN }),	// 47
		new RacketData("ラケット49", Rarity.SUPER_RARE, SuperShotType.SMASH, ReceiveSeType.LIGHT, "SuperRare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.8f, 1.8f, 1.9f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.WHITE, BallTrailColorType.YELLOW, BallTrailColorType.BLUE }),	// 48
		new RacketData("ラケット50", Rarity.SUPER_RARE, SuperShotType.ROB, ReceiveSeType.METAL, "SuperRare", new float[] { 1.4f, 1.5f, 1.4f }, new float[] { 1.7f, 1.7f, 1.8f }, new float[] { 0.8f, 0.8f, 0.8f }, new BallTrailColorType[] { BallTrailColorType.RED, BallTrailColorType.GREEN, BallTrailColorType.PURPLE }),	// 49
		new RacketData("ラケット51", Rarity.SUPER_RARE, SuperShotType.DROP, ReceiveSeType.WOOD, "SuperRare", new float[] { 1.5f, 1.6f, 1.5f }, new float[] { 1.6f, 1.6f, 1.7f }, new float[] { 0.9f, 0.9f, 0.9f }, new BallTrailColorType[] { BallTrailColorType.ORANGE, BallTrailColorType.BLUE, BallTrailColorType.PINK }),	// 50
		new RacketData("ラケット52", Rarity.SUPER_RARE, SuperShotType.SLICE, ReceiveSeType.LIGHT, "SuperRare", new float[] { 1.6f, 1.7f, 1.6f }, new float[] { 1.5f, 1.5f, 1.6f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.YELLOW, BallTrailColorType.PURPLE, BallTrailColorType.WHITE }),	// 51
		new RacketData("ラケット53", Rarity.SUPER_RARE, SuperShotType.SMASH, ReceiveSeType.METAL, "SuperRare", new float[] { 1.7f, 1.8f, 1.7f }, new float[] { 1.4f, 1.4f, 1.5f }, new float[] { 0.8f, 0.8f, 0.8f }, new BallTrailColorType[] { BallTrailColorType.GREEN, BallTrailColorType.PINK, BallTrailColorType.RED }),	// 52
		new RacketData("ラケット54", Rarity.SUPER_RARE, SuperShotType.ROB, ReceiveSeType.WOOD, "SuperRare", new float[] { 1.8f, 1.9f, 1.8f }, new float[] { 1.3f, 1.3f, 1.4f }, new float[] { 0.9f, 0.9f, 0.9f }, new BallTrailColorType[] { BallTrailColorType.BLUE, BallTrailColorType.WHITE, BallTrailColorType.ORANGE }),	// 53
		new RacketData("ラケット55", Rarity.SUPER_RARE, SuperShotType.DROP, ReceiveSeType.LIGHT, "SuperRare", new float[] { 1.3f, 1.4f, 1.3f }, new float[] { 1.8f, 1.8f, 1.9f }, new float[] { 0.7f, 0.7f, 0.7f }, new BallTrailColorType[] { BallTrailColorType.PURPLE, BallTrailColorType.RED, BallTrailColorType.YELLOW }),	// 54
	};

	/// <summary>最初から持っているラケット(色0)</summary>
	public static readonly List<int> RACKET_DEFAULT_NUM = new List<int> { 0 };

	/// <summary>全国遠征の勝利数で解放されるラケット(ラケット番号, 必要な勝利数)</summary>
	public static readonly Dictionary<int, int> RACKET_UNLOCK_NEED_NUM = new Dictionary<int, int> {
		{ 41, 10 },
		{ 42, 30 },
		{ 43, 50 },
		{ 44, 100 },
		{ 45, 200 }
	};

	/// <summary>全国遠征で解放されるラケットの説明</summary>
	public static readonly Dictionary<int, string> RACKET_UNLOCK_DESC = new Dictionary<int, string> {
		{ 41, "全国遠征で10勝すると" + System.Environment.NewLine + "解放されます" },
		{ 42, "全国遠征で30勝すると" + System.Environment.NewLine + "解放されます" },
		{ 43, "全国遠征で50勝すると" + System.Environment.NewLine + "解放されます" },
		{ 44, "全国遠征で100勝すると" + System.Environment.NewLine + "解放されます" },
		{ 45, "全国遠征で200勝すると" + System.Environment.NewLine + "解放されます" }
	};

	/// <summary>全国大会の優勝回数で解放されるラケット(ラケット番号, 必要な優勝回数)</summary>
	public static readonly Dictionary<int, int> RACKET_TOURNAMENT_UNLOCK_NEED_NUM = new Dictionary<int, int> {
		{ 50, 1 },
		{ 51, 3 }
	};

	/// <summary>全国大会で解放されるラケットの説明</summary>
	public static readonly Dictionary<int, string> RACKET_TOURNAMENT_UNLOCK_DESC = new Dictionary<int, string> {
		{ 50, "全国大会で1回優勝すると" + System.Environment.NewLine + "解放されます" },
		{ 51, "全国大会で3回優勝すると" + System.Environment.NewLine + "解放されます" }
	};

	/// <summary>
	/// ラケットのデータ取得
	/// </summary>
	/// <param name="_no">ラケット番号</param>
	public static RacketData GetRacketData(int _no) {
		// This is a plain index into RACKET_DATA, so valid numbers are 0 to GetRacketNum() - 1 and
		// anything else throws IndexOutOfRangeException. The result is the shared table entry
		// itself, so changing its fields changes it for every later caller.
		return RACKET_DATA[_no];
	}

	/// <summary>
	/// ラケットの数
	/// </summary>
	public static int GetRacketNum() {
		// Returns 55, the number of RACKET_DATA rows; GachaSetting sizes its table from this.
		return RACKET_DATA.Length;
	}

	/// <summary>
	/// CPUのラケットをランダムで決める
	/// (弱い:ノーマル 普通・強い:レアまで とても強い:スーパーレアまで)
	/// </summary>
	/// <param name="_num">CPUの数</param>
	/// <param name="_strength">CPUの強さ(GameSaveData.CpuStrength)</param>
	/// <returns>[CPU, 0]:ラケット番号 [CPU, 1]:色</returns>
	public static int[,] GetRandomCpuClub(int _num, int _strength) {
		// Halving the strength sets the highest allowed rarity: 0 and 1 give 0 (NORMAL only), 2
		// and 3 give 1 (adds RARE), and 4 gives 2. Values above 5 or below 0 are clamped into 0–2.
		int maxRarity = Mathf.Clamp(_strength / 2, (int)Rarity.NORMAL, (int)Rarity.SUPER_RARE);

		// Candidates are collected in racket-number order. Racket 0 is NORMAL, so the list always
		// has at least one entry for Random.Range to choose from.
		List<int> racketList = new List<int>();
		for (int i = 0; i < RACKET_DATA.Length; i++) {
			if ((int)RACKET_DATA[i].rarity <= maxRarity) {
				racketList.Add(i);
			}
		}

		// Row i belongs to CPU i, with column 0 holding the racket number and column 1 the color.
		// A _num of 0 returns an empty 0×2 array.
		int[,] club = new int[_num, 2];
		for (int i = 0; i < _num; i++) {
			// The integer overload of UnityEngine.Random.Range excludes its upper bound, so the
			// index runs from 0 to Count - 1. Each CPU draws independently, so two CPUs can get
			// the same racket.
			club[i, 0] = racketList[Random.Range(0, racketList.Count)];
			// The bound is COLOR_2 + 1 = 3, so the color is 0, 1 or 2 with equal chance, and
			// unlock state is not consulted.
			club[i, 1] = Random.Range(0, (int)GameSaveData.RACKET_COLOR_TYPE.COLOR_2 + 1);
		}
		return club;
	}

	//==============================
	// シングルモード(エリア)
	//==============================

	/// <summary>
	/// エリアごとのCPUの強さ(エリア番号で引く。5の倍数はボス。表の長さを超えたエリアは GIVE_UP_NOW)
	/// </summary>
	public static readonly AiStrength[] arraySingleAreaAiStrength = {
		AiStrength.GIVE_UP_NOW,	// 0:表の長さ(51)で割った余りが0になるエリア51
		AiStrength.NOOB, AiStrength.NOOB, AiStrength.NOOB, AiStrength.NOOB, AiStrength.VERY_WEAK,	// エリア1～5
		AiStrength.VERY_WEAK, AiStrength.VERY_WEAK, AiStrength.VERY_WEAK, AiStrength.VERY_WEAK, AiStrength.WEAK,	// エリア6～10
		AiStrength.WEAK, AiStrength.WEAK, AiStrength.WEAK, AiStrength.WEAK, AiStrength.COMMON,	// エリア11～15
		AiStrength.COMMON, AiStrength.COMMON, AiStrength.COMMON, AiStrength.COMMON, AiStrength.STRONG,	// エリア16～20
		AiStrength.STRONG, AiStrength.STRONG, AiStrength.STRONG, AiStrength.STRONG, AiStrength.VERY_STRONG,	// エリア21～25
		AiStrength.VERY_STRONG, AiStrength.VERY_STRONG, AiStrength.VERY_STRONG, AiStrength.VERY_STRONG, AiStrength.EXPERT,	// エリア26～30
		AiStrength.EXPERT, AiStrength.EXPERT, AiStrength.EXPERT, AiStrength.EXPERT, AiStrength.MASTER,	// エリア31～35
		AiStrength.MASTER, AiStrength.MASTER, AiStrength.MASTER, AiStrength.MASTER, AiStrength.GOD,	// エリア36～40
		AiStrength.GOD, AiStrength.GOD, AiStrength.GOD, AiStrength.GOD, AiStrength.GIVE_UP_NOW,	// エリア41～45
		AiStrength.GIVE_UP_NOW, AiStrength.GIVE_UP_NOW, AiStrength.GIVE_UP_NOW, AiStrength.GIVE_UP_NOW, AiStrength.GIVE_UP_NOW,	// エリア46～50
	};

	/// <summary>
	/// エリアごとのCPUのラケット番号(エリア番号を表の長さで割った余りで引く)
	/// </summary>
	public static readonly int[] arraySingleModeCpuUseRacket = {
		54,	// 0:エリア51
		1, 2, 3, 4, 46,	// エリア1～5
		6, 7, 8, 9, 47,	// エリア6～10
		11, 12, 13, 14, 48,	// エリア11～15
		16, 17, 0, 1, 49,	// エリア16～20
		39, 40, 18, 19, 52,	// エリア21～25
		21, 22, 23, 24, 53,	// エリア26～30
		26, 27, 28, 29, 54,	// エリア31～35
		46, 47, 48, 49, 46,	// エリア36～40
		47, 48, 49, 46, 47,	// エリア41～45
		48, 49, 46, 47, 48,	// エリア46～50
	};

	/// <summary>
	/// エリアごとのCPUのラケットの色(エリア番号を表の長さで割った余りで引く)
	/// </summary>
	public static readonly int[] arraySingleModeCpuUseRacketColor = {
		2,	// 0:エリア51
		1, 2, 0, 1, 2,	// エリア1～5
		0, 1, 2, 0, 1,	// エリア6～10
		2, 0, 1, 2, 0,	// エリア11～15
		1, 2, 0, 1, 2,	// エリア16～20
		0, 1, 2, 0, 1,	// エリア21～25
		2, 0, 1, 2, 0,	// エリア26～30
		1, 2, 0, 1, 2,	// エリア31～35
		0, 1, 2, 0, 1,	// エリア36～40
		2, 0, 1, 2, 0,	// エリア41～45
		1, 2, 0, 1, 2,	// エリア46～50
	};

	//==============================
	// 試合
	//==============================

	/// <summary>
	/// 試合に勝つのに必要なセット数(何セットマッチかから)
	/// </summary>
	/// <param name="_setSetting">セット数(1, 3, 5)</param>
	public static int GetSetWinGetNum(int _setSetting) {
		// Integer division gives the majority of sets: 1 gives 1, 3 gives 3/2 + 1 = 2, and 5 gives
		// 3. GameSaveData.TournamentRetire uses this as the winner's score.
		return _setSetting / 2 + 1;
	}

	/// <summary>
	/// レイヤー名からレイヤーマスクを作る
	/// </summary>
	public static int ConvertLayerMask(string _layerName) {
		// Returns a bit mask with the named layer's bit set, not the layer index itself.
		return LayerMask.GetMask(_layerName);
	}

	//==============================
	// 都道府県・地方
	//==============================

	/// <summary>
	/// 都道府県の正式名(OnlineUserData.AddressList と同じ並び)
	/// </summary>
	private static readonly string[] PREFECTURAL_FULL_NAME = {
		"北海道",
		"青森県", "岩手県", "宮城県", "秋田県", "山形県", "福島県",
		"茨城県", "栃木県", "群馬県", "埼玉県", "千葉県", "東京都", "神奈川県",
		"新潟県", "富山県", "石川県", "福井県", "山梨県", "長野県", "岐阜県", "静岡県", "愛知県",
		"三重県", "滋賀県", "京都府", "大阪府", "兵庫県", "奈良県", "和歌山県",
		"鳥取県", "島根県", "岡山県", "広島県", "山口県",
		"徳島県", "香川県", "愛媛県", "高知県",
		"福岡県", "佐賀県", "長崎県", "熊本県", "大分県", "宮崎県", "鹿児島県", "沖縄県",
		"海外"
	};

	/// <summary>
	/// 都道府県の地方名(OnlineUserData.AddressList と同じ並び)
	/// </summary>
	private static readonly string[] REGIONAL_NAME = {
		"北海道",
		"東北", "東北", "東北", "東北", "東北", "東北",
		"関東", "関東", "関東", "関東", "関東", "関東", "関東",
		"中部", "中部", "中部", "中部", "中部", "中部", "中部", "中部", "中部",
		"近畿", "近畿", "近畿", "近畿", "近畿", "近畿", "近畿",
		"中国", "中国", "中国", "中国", "中国",
		"四国", "四国", "四国", "四国",
		"九州", "九州", "九州", "九州", "九州", "九州", "九州", "九州",
		"海外"
	};

	/// <summary>
	/// 都道府県の正式名(例:東京都)
	/// </summary>
	/// <param name="_prefecturesNo">都道府県番号</param>
	public static string GetPrefecturalFullName(int _prefecturesNo) {
		// The table has 48 entries, 0–47, with the last one the overseas entry; any other number
		// throws.
		return PREFECTURAL_FULL_NAME[_prefecturesNo];
	}

	/// <summary>
	/// 都道府県が属する地方の名前(例:関東)
	/// </summary>
	/// <param name="_prefecturesNo">都道府県番号</param>
	public static string GetRegionalName(int _prefecturesNo) {
		// Both name tables have 48 entries in the same order, so a number valid here is valid for
		// GetPrefecturalFullName.
		return REGIONAL_NAME[_prefecturesNo];
	}
}
