/// <summary>
/// Resources から読み込むプレハブ・エフェクトの名前
/// </summary>
public class ResourceName {

	/// <summary>ラケットリスト</summary>
	public const string RACKET_LIST_MANAGER = "RacketListManager";

	/// <summary>机(後ろに机の番号が付く)</summary>
	public const string DESK = "Desk";

	/// <summary>机の落書き</summary>
	public const string DESK_GRAFFITI = "DeskGraffiti";

	/// <summary>机の小物 普通の教室(後ろに小物の番号が付く)</summary>
	public const string DESK_SUBSET_NORMAL = "DeskSubsetNormal";

	/// <summary>机の小物 理科室(後ろに小物の番号が付く)</summary>
	public const string DESK_SUBSET_SCIENCE = "DeskSubsetScience";

	/// <summary>机の小物 工作室(後ろに小物の番号が付く)</summary>
	public const string DESK_SUBSET_CRAFT = "DeskSubsetCraft";

	/// <summary>ネット(後ろにネットの番号が付く 通常:0 ボス:1)</summary>
	public const string NET = "Net";

	/// <summary>ボールが跳ねた時の波紋</summary>
	public const string EFFECT_WAVE = "EffectWave";

	/// <summary>スマッシュが跳ねた時の波紋</summary>
	public const string EFFECT_SMASH_WAVE = "EffectSmashWave";

	/// <summary>ボールが物にぶつかった時の波紋</summary>
	public const string EFFECT_CRASH_WAVE = "EffectCrashWave";

	/// <summary>負けた時の演出</summary>
	public const string EFFECT_LOSE = "EffectLose";
}
