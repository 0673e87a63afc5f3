/*
 * Plays the game's sound: sound effects, one BGM at a time, and the voices of the girl navigator
 * and the boy. Each effect and voice has its own AudioSource, so it can be stopped by its index
 * (MAX_NUM stops them all). A play may be delayed; a stop also drops the delayed plays of that
 * index. The sound on/off setting is saved in PlayerPrefs: while off nothing is played, but the
 * BGM asked for is remembered and starts again when the sound is turned back on. Clips are loaded
 * from Resources by index name when the manager wakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : SingletonCustom<AudioManager> {
	// 効果音
	public enum SE_INDEX {
		/// <summary>
		/// Each name is also the clip's file name under PATH_SE, and its value is the slot in both
		/// mSeClip and mSeSource.
		/// </summary>
		BUTTON_COMMON,
		DECISION,
		SWITCH,
		SLIDE_IN,
		SE_TRANSITION,
		SE_TURN_OVER,
		POINT_GET,
		BALL_BOUND,
		BALL_SHOT,
		BALL_SMASH,
		BALL_SMASH_FULLCHARGE,
		BALL_SUPER_SHOT,
		BALL_HIT_LIGHT,
		BALL_HIT_METAL,
		BALL_HIT_WOOD,
		BALL_GAUGE_MAX,
		BALL_GAUGE_MAX_2,
		MAX_GAUGE,
		SHOT_BAD,
		CHEER,
		CHEER_JOY,
		DISCOURAGEMENT,
		RESULT_LOSE,
		SE_MAIN_GAME_RESULT,
		SE_MAIN_BOSS_ALERT,
		SE_OBJ_CONTACT_HEAVY,
		TRAIN,
		EXPLOSION,
		FIREWORKS_SHOOT_UP,
		FIREWORKS_EXPLO,
		CRACKER,
		GACHA_CAPSULE_FALL,
		GACHA_CAPSULE_OPEN,
		GACHA_GET_0,
		GACHA_GET_1,
		GACHA_RESULT,
		FRAME_HIT,
		PANEL_HIT,
		ONLINE_WIN,
		ONLINE_LOSE,
		TOURNAMENT_OPEN,
		TOURNAMENT_VICTORY,
		TOURNAMENT_LOSE,
		/// <summary>
		/// Count of effects, not a sound: LoadClip loads this many, SePlay ignores it and SeStop
		/// takes it as every effect.
		/// </summary>
		MAX_NUM,
	}

	// BGM
	public enum BGM_INDEX {
		MENU,
		MAIN_GAME,
		BOSS,
		ONLINE_MENU,
		TOURNAMENT,
		GACHA,
		MINIGAME,
		/// <summary>
		/// Count of BGMs, and the value mBgmIndex holds when no BGM is wanted.
		/// </summary>
		MAX_NUM,
	}

	// ナビゲーター（女の子）の声
	// 連番で引く所があるので並びを崩さないこと
	//   SCORE_00_00 + 自分の点 * GameDataParams.SCORE_TABLE.Length + 相手の点
	//   VOICE_FOCUS / GACHA_RESULT_WIN / GACHA_RESULT_LOSE / GACHA_RESULT_COMMON + 0～2
	public enum VOICE_GIRL_INDEX {
		TITLE_CALL,
		VOICE_FOCUS,
		VOICE_FOCUS_1,
		VOICE_FOCUS_2,
		FAULT,
		DOUBLE_FAULT,
		LET,
		OUT,
		DEUCE,
		FOURTY_ALL,
		ADVANTAGE_SERVER,
		ADVANTAGE_RECEIVER,
		/// <summary>
		/// The score voices are laid out own score by other score; with a four-entry score table,
		/// own 2 and other 1 give SCORE_00_00 + 2 * 4 + 1, which is SCORE_30_15.
		/// </summary>
		SCORE_00_00,
		SCORE_00_15,
		SCORE_00_30,
		SCORE_00_40,
		SCORE_15_00,
		SCORE_15_15,
		SCORE_15_30,
		SCORE_15_40,
		SCORE_30_00,
		SCORE_30_15,
		SCORE_30_30,
		SCORE_30_40,
		SCORE_40_00,
		SCORE_40_15,
		SCORE_40_30,
		SCORE_40_40,
		RESULT_WIN,
		RESULT_LOSE,
		GACHA_RESULT_WIN,
		GACHA_RESULT_WIN_1,
		GACHA_RESULT_WIN_2,
		GACHA_RESULT_LOSE,
		GACHA_RESULT_LOSE_1,
		GACHA_RESULT_LOSE_2,
		GACHA_RESULT_COMMON,
		GACHA_RESULT_COMMON_1,
		GACHA_RESULT_COMMON_2,
		TOURNAMENT_OPEN_0,
		TOURNAMENT_OPEN_1,
		TOURNAMENT_OPEN_2,
		TOURNAMENT_OPEN_3,
		TOURNAMENT_OPEN_4,
		TOURNAMENT_MATCH_0,
		TOURNAMENT_MATCH_1,
		TOURNAMENT_MATCH_2,
		TOURNAMENT_WIN_0,
		TOURNAMENT_WIN_1,
		TOURNAMENT_WIN_2,
		TOURNAMENT_LOSE_REGRET_0,
		TOURNAMENT_LOSE_REGRET_1,
		TOURNAMENT_LOSE_REGRET_2,
		TOURNAMENT_LOSE_REGRET_3,
		TOURNAMENT_LOSE_REGRET_4,
		TOURNAMENT_LOSE_ENCOURAGE_0,
		TOURNAMENT_LOSE_ENCOURAGE_1,
		TOURNAMENT_LOSE_ENCOURAGE_2,
		TOURNAMENT_LOSE_ENCOURAGE_3,
		TOURNAMENT_LOSE_ENCOURAGE_4,
		TOURNAMENT_VICTORY_0,
		TOURNAMENT_VICTORY_1,
		TOURNAMENT_VICTORY_2,
	}

	// 男の子の声（ミニゲーム・タイトル）
	public enum VOICE_BOY_INDEX {
		TITLE_CALL,
		SMASH_NINE,
		GOOD_0,
		GOOD_1,
		GOOD_2,
		GOOD_3,
		GOOD_4,
		GOOD_5,
		GOOD_6,
		GOOD_7,
		NORMAL_0,
		BAD_0,
		BAD_1,
		BAD_2,
		BAD_3,
		BAD_4,
	}

	// サウンドのON/OFFを保存するキー
	private const string PREF_SOUND_FLG = "PREF_SOUND_FLG";

	// 音のファイルの場所
	private const string PATH_SE = "Sound/SE/";
	private const string PATH_BGM = "Sound/BGM/";
	private const string PATH_VOICE_GIRL = "Sound/Voice/Girl/";
	private const string PATH_VOICE_BOY = "Sound/Voice/Boy/";

	// 遅らせて鳴らす音の種類
	private enum KIND {
		/// <summary>
		/// Tags a delayed play so RemoveReserve can drop it by kind and index.
		/// </summary>
		SE,
		BGM,
		VOICE_GIRL,
		VOICE_BOY,
	}

	// 遅らせて鳴らす音
	private class Reserve {
		public KIND kind;
		public int index;
		/// <summary>
		/// Seconds left before the play runs, counted down in Update.
		/// </summary>
		public float time;
		/// <summary>
		/// The play with its arguments already captured, run once when time reaches zero.
		/// </summary>
		public System.Action play;
	}

	private AudioClip[] mSeClip;
	private AudioClip[] mBgmClip;
	private AudioClip[] mVoiceGirlClip;
	private AudioClip[] mVoiceBoyClip;

	private AudioSource[] mSeSource;
	private AudioSource[] mVoiceGirlSource;
	private AudioSource[] mVoiceBoySource;
	private AudioSource mBgmSource;

	// 流しているBGM（MAX_NUM：なし）　サウンドOFF中も覚えておく
	private BGM_INDEX mBgmIndex = BGM_INDEX.MAX_NUM;
	/// <summary>
	/// Kept with mBgmIndex so PlayBgm can restart the same BGM with the same settings when sound is
	/// turned back on.
	/// </summary>
	private bool mBgmLoop;
	private float mBgmVolume = 1.0f;
	private float mBgmPitch = 1.0f;

	private List<Reserve> mReserveList = new List<Reserve>();

	// 音の読み込みが終わったか
	public bool IsLoadResource { get; private set; }

	void Awake() {
		// Clips are loaded once here; a name with no file under the path leaves a null clip in its
		// slot.
		mSeClip = LoadClip(PATH_SE, typeof(SE_INDEX), (int)SE_INDEX.MAX_NUM);
		mBgmClip = LoadClip(PATH_BGM, typeof(BGM_INDEX), (int)BGM_INDEX.MAX_NUM);
		// The voice enums have no MAX_NUM entry, so their counts come from the number of names.
		mVoiceGirlClip = LoadClip(PATH_VOICE_GIRL, typeof(VOICE_GIRL_INDEX), System.Enum.GetNames(typeof(VOICE_GIRL_INDEX)).Length);
		mVoiceBoyClip = LoadClip(PATH_VOICE_BOY, typeof(VOICE_BOY_INDEX), System.Enum.GetNames(typeof(VOICE_BOY_INDEX)).Length);

		// Sources start as null slots and are made only when their index is first played; the BGM
		// gets its one source at once.
		mSeSource = new AudioSource[mSeClip.Length];
		mVoiceGirlSource = new AudioSource[mVoiceGirlClip.Length];
		mVoiceBoySource = new AudioSource[mVoiceBoyClip.Length];
		mBgmSource = CreateSource();

		IsLoadResource = true;
	}

	void Update() {
		// 遅らせた音を鳴らす
		for (int i = 0; i < mReserveList.Count; ) {
			Reserve reserve = mReserveList[i];
			// Scaled time, so a delay stretches while the game is slowed or paused.
			reserve.time -= Time.deltaTime;
			if (reserve.time > 0.0f) {
				i++;
				continue;
			}
			mReserveList.RemoveAt(i);
			// A due play is removed even when sound is off, so it is dropped rather than held.
			if (IsSound()) {
				reserve.play();
			}
		}
	}

	//-------------------------------
	//サウンドがONか
	public bool IsSound() {
		// With no saved value the default of 1 means sound is on.
		return PlayerPrefs.GetInt(PREF_SOUND_FLG, 1) == 1;
	}

	//-------------------------------
	//サウンドのON/OFFを切り替えて保存する
	public void SetSound(bool _sound) {
		PlayerPrefs.SetInt(PREF_SOUND_FLG, _sound ? 1 : 0);
		PlayerPrefs.Save();

		if (_sound) {
			// 覚えていたBGMを流し直す
			if (mBgmIndex != BGM_INDEX.MAX_NUM) {
				PlayBgm();
			}
		}
		else {
			// Pending plays are cleared, but mBgmIndex is left so the BGM can resume.
			mReserveList.Clear();
			StopSources(mSeSource);
			StopSources(mVoiceGirlSource);
			StopSources(mVoiceBoySource);
			mBgmSource.Stop();
		}
	}

	//-------------------------------
	//効果音を鳴らす
	//引数：_index 効果音　_loop ループ　pan 左右（音は出さないので保持しない）
	//　　：vol 音量　pitch 音程　_delay 鳴らすまでの秒数
	public void SePlay(SE_INDEX _index, bool _loop = false, float pan = 0.0f, float vol = 1.0f, float pitch = 1.0f, float _delay = 0.0f) {
		if (!IsSound() || _index == SE_INDEX.MAX_NUM) {
			return;
		}
		int index = (int)_index;
		// The index is copied to a local int so the closure captures the slot and not the enum.
		Play(KIND.SE, index, _delay, () => PlaySource(mSeSource, mSeClip, index, _loop, vol, pitch));
	}

	//-------------------------------
	//効果音を止める（MAX_NUM：すべて）
	public void SeStop(SE_INDEX _index) {
		if (_index == SE_INDEX.MAX_NUM) {
			// -1 drops every pending effect, whatever its index.
			RemoveReserve(KIND.SE, -1);
			StopSources(mSeSource);
			return;
		}
		RemoveReserve(KIND.SE, (int)_index);
		// A null slot means this effect was never played, so there is nothing to stop.
		if (mSeSource[(int)_index] != null) {
			mSeSource[(int)_index].Stop();
		}
	}

	//-------------------------------
	//BGMを流す（流れているBGMは止める）
	public void BgmPlay(BGM_INDEX _index, bool _loop = true, float pan = 0.0f, float vol = 1.0f, float pitch = 1.0f, float _delay = 0.0f) {
		if (_index == BGM_INDEX.MAX_NUM) {
			return;
		}
		// A pending delayed BGM is cancelled so only the newest request can start.
		RemoveReserve(KIND.BGM, -1);
		mBgmSource.Stop();

		// Recorded before the sound check, so a BGM asked for while sound is off starts when
		// SetSound(true) is called.
		mBgmIndex = _index;
		mBgmLoop = _loop;
		mBgmVolume = vol;
		mBgmPitch = pitch;

		if (!IsSound()) {
			return;
		}
		// PlayBgm reads the fields when it runs, so a delayed BGM uses the settings recorded
		// above.
		Play(KIND.BGM, (int)_index, _delay, PlayBgm);
	}

	//-------------------------------
	//BGMを止める（MAX_NUM：何が流れていても止める）
	//_fade：フェードして止めるか（音は出さないのですぐ止める）
	public void BgmStop(BGM_INDEX _index = BGM_INDEX.MAX_NUM, bool _fade = false) {
		// A stop for a BGM that is not the current one does nothing; for example BgmStop(BOSS)
		// while MENU is recorded leaves MENU playing.
		if (_index != BGM_INDEX.MAX_NUM && _index != mBgmIndex) {
			return;
		}
		RemoveReserve(KIND.BGM, -1);
		mBgmSource.Stop();
		// Forgetting the index also keeps SetSound(true) from restarting it.
		mBgmIndex = BGM_INDEX.MAX_NUM;
	}

	//-------------------------------
	//BGMの音量を変える
	public void BgmVolumeChange(float _volume) {
		mBgmVolume = _volume;
		// Both the live source and the remembered volume change, so a later restart keeps this
		// volume.
		mBgmSource.volume = _volume;
	}

	//-------------------------------
	//指定のBGMが流れているか
	public bool IsBgmPlaying(BGM_INDEX _index) {
		// False while the BGM is still waiting on its delay or while sound is off.
		return mBgmIndex == _index && mBgmSource.isPlaying;
	}

	//-------------------------------
	//ナビゲーターの声を鳴らす
	//_voiceStop：鳴っているナビゲーターの声を止めてから鳴らすか
	public void VoicePlay(VOICE_GIRL_INDEX _index, bool _loop = false, float pan = 0.0f, float vol = 1.0f, float pitch = 1.0f, float _delay = 0.0f, bool _voiceStop = true) {
		if (!IsSound()) {
			return;
		}
		int index = (int)_index;
		Play(KIND.VOICE_GIRL, index, _delay, () => {
			// The other girl voices are stopped when the play runs, not when it is asked for.
			if (_voiceStop) {
				StopSources(mVoiceGirlSource);
			}
			PlaySource(mVoiceGirlSource, mVoiceGirlClip, index, _loop, vol, pitch);
		});
	}

	//-------------------------------
	//男の子の声を鳴らす
	public void VoicePlay(VOICE_BOY_INDEX _index, bool _loop = false, float pan = 0.0f, float vol = 1.0f, float pitch = 1.0f, float _delay = 0.0f, bool _voiceStop = true) {
		if (!IsSound()) {
			return;
		}
		int index = (int)_index;
		Play(KIND.VOICE_BOY, index, _delay, () => {
			if (_voiceStop) {
				StopSources(mVoiceBoySource);
			}
			PlaySource(mVoiceBoySource, mVoiceBoyClip, index, _loop, vol, pitch);
		});
	}

	//-------------------------------
	//ナビゲーターの声を止める
	public void VoiceStop(VOICE_GIRL_INDEX _index) {
		RemoveReserve(KIND.VOICE_GIRL, (int)_index);
		if (mVoiceGirlSource[(int)_index] != null) {
			mVoiceGirlSource[(int)_index].Stop();
		}
	}

	// すぐ鳴らすか、遅らせて鳴らす
	private void Play(KIND _kind, int _index, float _delay, System.Action _play) {
		// A delay of zero or less plays within this call.
		if (_delay > 0.0f) {
			mReserveList.Add(new Reserve { kind = _kind, index = _index, time = _delay, play = _play });
			return;
		}
		_play();
	}

	// 遅らせた音を取り消す（_index -1：その種類すべて）
	private void RemoveReserve(KIND _kind, int _index) {
		mReserveList.RemoveAll(r => r.kind == _kind && (_index < 0 || r.index == _index));
	}

	private void PlayBgm() {
		// Callers make sure mBgmIndex is not MAX_NUM before this runs, since it is used as an
		// array index.
		mBgmSource.clip = mBgmClip[(int)mBgmIndex];
		mBgmSource.loop = mBgmLoop;
		mBgmSource.volume = mBgmVolume;
		mBgmSource.pitch = mBgmPitch;
		mBgmSource.Play();
	}

	private void PlaySource(AudioSource[] _sources, AudioClip[] _clips, int _index, bool _loop, float _vol, float _pitch) {
		// One source per index, reused afterwards, so playing an index again restarts its clip
		// instead of layering it.
		if (_sources[_index] == null) {
			_sources[_index] = CreateSource();
		}
		AudioSource source = _sources[_index];
		source.clip = _clips[_index];
		source.loop = _loop;
		source.volume = _vol;
		source.pitch = _pitch;
		source.Play();
	}

	private void StopSources(AudioSource[] _sources) {
		for (int i = 0; i < _sources.Length; i++) {
			if (_sources[i] != null) {
				_sources[i].Stop();
			}
		}
	}

	private AudioSource CreateSource() {
		AudioSource source = gameObject.AddComponent<AudioSource>();
		// Without this the new source could start on its own before a clip and settings are given.
		source.playOnAwake = false;
		return source;
	}

	private AudioClip[] LoadClip(string _path, System.Type _enumType, int _num) {
		AudioClip[] clips = new AudioClip[_num];
		for (int i = 0; i < _num; i++) {
			// The file name is the enum name for value i, so the enum values must run from 0
			// without gaps.
			clips[i] = Resources.Load<AudioClip>(_path + System.Enum.GetName(_enumType, i));
		}
		return clips;
	}
}
