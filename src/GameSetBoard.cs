/// <summary>
/// ゲーム/セットボード
/// </summary>
public class GameSetBoard : MonoBehaviourExtension {
	#region Serialize変数
	/// <summary>表示位置</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("表示アンカー")] private UnityEngine.Transform showAnchor = null;

	/// <summary>セットの時の暗転</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("セット表示のフェード")] private tk2dSlicedController setFade = null;

	/// <summary>セットマーク一人用</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("セットマーク(一人用)")] private tk2dSprite[] setMarkSingle;

	/// <summary>セットマーク二人用</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("セットマーク(二人用)")] private tk2dSprite[] setMarkMulti;

	/// <summary>ゲーム</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("取得ゲーム数")] private tk2dSprite[] gameNum;

	/// <summary>ゲーム最大数</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("ゲーム最大数")] private tk2dSprite[] gameNumMax;

	/// <summary>プレイヤー番号</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("プレイヤー番号")] private tk2dSprite[] playerNo;

	/// <summary>プレイヤーの名前</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("ユーザー名")] private TMPro.TextMeshPro[] userName;

	/// <summary>フェードのリスト</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("画像リスト")] private tk2dSprite[] spriteList;

	/// <summary>フェードのリスト</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("画像リスト")] private tk2dSlicedSprite[] slicedspriteList;

	/// <summary>フェードのリスト</summary>
	[UnityEngine.SerializeField] [UnityEngine.Header("文字リスト")] private TMPro.TextMeshPro[] textList;
    #endregion

    #region プライベート変数
    /// <summary>フェードの時間</summary>
    private float FADE_TIME = 0.25f;

	//フェード表示用変数
	private float setFadeBaseWidth = 112;
    #endregion

    #region SerializeField
    /// <summary>
    /// Digit sprite names are built by appending a number to this base, so with the default value a
    /// count of 3 selects "game_point_big_3"; Reset, SettingGameAndSetData and _AddGame all rely on
    /// sprites named this way.
    /// </summary>
    [UnityEngine.SerializeField]
	/// <summary>ポイントアニメーションのベーズ画像名</summary>
	[UnityEngine.Header("ポイントのベーズ画像名")] private string pointBaseSpriteName = "game_point_big_";
	#endregion

	/// <summary>
	/// セット表示
	/// </summary>
	public void PlayProduction(int _racketNo, int _getType) {
		// The board is activated before the data refresh and the coroutine, so the sprites are
		// already visible when FadeIn checks activeSelf and starts tweening them.
		showAnchor.gameObject.SetActive(true);
		SettingGameAndSetData();
		// A _getType of 1 plays the game animation and 2 plays the set animation; any other value
		// only refreshes the data, and nothing later hides the board.
		if (_getType == 1) {
			StartCoroutine(_GetGame(_racketNo));
		} else if (_getType == 2) {
			StartCoroutine(_GetSet(_racketNo));
		}
	}

	/// <summary>
	/// 表示命令
	/// </summary>
	public void Show(bool _show) {
		// Only toggles visibility; it does not refresh the sprites or names, so
		// SettingGameAndSetData must run first if the data may be stale.
		showAnchor.gameObject.SetActive(_show);
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset() {
		// Every set mark is hidden, every game digit shows zero, and the maximum digits show the
		// configured game count.
		for (int i = 0; i < setMarkSingle.Length; i++) {
			setMarkSingle[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < setMarkMulti.Length; i++) {
			setMarkMulti[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < gameNum.Length; i++) {
			gameNum[i].SetSprite("game_point_big_0");
		}
		for (int i = 0; i < gameNumMax.Length; i++) {
			gameNumMax[i].SetSprite(pointBaseSpriteName + GameSaveData.GetMainGameGameSetting());
		}

		// The fade width shrinks as the set setting grows: a setting of 3 gives 112 × (5 − 3) =
		// 224, and a setting of 5 gives 0.
		setFade.DimensionsX = setFadeBaseWidth * (5 - GameSaveData.GetMainGameSetSetting());

		// Hidden last so the board stays invisible until PlayProduction or Show activates it
		// again.
		showAnchor.gameObject.SetActive(false);
	}

	/// <summary>
	/// セットの種類によってセットボードを変更
	/// </summary>
	public void SettingGameAndSetData() {
		// 二人プレイの場合は、1Pと2P表示に切り替えます。
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) && GameSaveData.GetPlayerNum(false) == 2) {
			// The expression is evaluated left to right, so the integer addition happens before
			// concatenation: member number 0 becomes "1p" and 1 becomes "2p". A mark is shown only
			// when its index is below SetNo, so with SetNo 2 the marks at indices 0 and 1 are
			// visible.
			for (int i = 0; i < setMarkMulti.Length; i++) {
				setMarkMulti[i].SetSprite(CAC.MGM.ArraySetGetMemberNo[i] + 1 + "p");
				setMarkMulti[i].gameObject.SetActive((i < CAC.MGM.SetNo));
			}
		} else {
			for (int i = 0; i < setMarkSingle.Length; i++) {
				// In single view, sets won by member 0 get a circle and sets won by anyone else
				// get a cross.
				if (CAC.MGM.ArraySetGetMemberNo[i] == 0) {
					setMarkSingle[i].SetSprite("tex_set_circle");
				} else {
					setMarkSingle[i].SetSprite("tex_set_cross");
				}
				
				// The same SetNo rule as the two-player branch decides which of these marks
				// appear.
				setMarkSingle[i].gameObject.SetActive((i < CAC.MGM.SetNo));
			}
		}

		for (int i = 0; i < gameNum.Length; i++) {
			// Each digit shows the game count currently stored for that side, with no increment
			// applied here.
			gameNum[i].SetSprite(pointBaseSpriteName + CAC.MGM.ArrayGame[i]);
		}

		//表示をリセットしておく
		for (int i = 0; i < playerNo.Length; i++) {
			// Both label kinds are hidden first, so a mode that the switch does not handle leaves
			// every label hidden.
			playerNo[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < userName.Length; i++) {
			userName[i].gameObject.SetActive(false);
		}

		switch (GameSaveData.GetSelectMainGameMode()) {
			case GameSaveData.MainGameMode.MULTI:
				if (CAC.MGM.IsMultiCpuBattle) {
					for (int i = 0; i < playerNo.Length; i++) {
						// In a CPU battle, index 0 is labelled "you" and every other index is
						// labelled "cpu".
						playerNo[i].SetSprite(i == 0 ? "you" : "cpu");
					}
				} else {
					for (int i = 0; i < playerNo.Length; i++) {
						// Otherwise the labels are numbered by index, so index 0 shows "1p" and
						// index 1 shows "2p".
						playerNo[i].SetSprite(i + 1 + "p");
					}
				}

				for (int i = 0; i < playerNo.Length; i++) {
					playerNo[i].gameObject.SetActive(true);
				}
				break;
			case GameSaveData.MainGameMode.NETWORK:
				for (int i = 0; i < userName.Length; i++) {
					// Index 0 takes the local player's name from the network singleton, and every
					// later index takes the rival's name.
					if (i == 0) {
						userName[i].text = SingletonCustom<NiftyNetwork>.Instance.myData.userName;
					} else {
						userName[i].text = SingletonCustom<NiftyNetwork>.Instance.rivalData.userName;
					}
					userName[i].gameObject.SetActive(true);
				}
				break;
			case GameSaveData.MainGameMode.TOURNAMENT:
				for (int i = 0; i < userName.Length; i++) {
					// Names are read by the same index as the text field, so userName[i] shows
					// tournament member i.
					userName[i].text = GameSaveData.GetTournamentBattleMemberData(i).userName;
					userName[i].gameObject.SetActive(true);
				}
				break;
		}

		//ゲーム最大数
		for (int i = 0; i < gameNumMax.Length; i++) {
			gameNumMax[i].SetSprite(pointBaseSpriteName + GameSaveData.GetMainGameGameSetting());
		}
	}

	/// <summary>
	/// ゲーム
	/// </summary>
	private System.Collections.IEnumerator _GetGame(int _racketNo) {
		// The wait matches FADE_TIME, so the increment starts only after the board has fully faded
		// in.
		FadeIn();
		yield return new UnityEngine.WaitForSeconds(FADE_TIME);

		// This passes the stored count plus one for display only and does not change ArrayGame. It
		// runs as a separate coroutine so that the 1-second wait below can cover its 0.2 s shrink.
		StartCoroutine(_AddGame(gameNum[_racketNo], CAC.MGM.ArrayGame[_racketNo] + 1));
		yield return new UnityEngine.WaitForSeconds(1.0f);

		FadeOut();
		yield return new UnityEngine.WaitForSeconds(FADE_TIME);

		// The board is deactivated only after the fade-out tween has had FADE_TIME to finish.
		showAnchor.gameObject.SetActive(false);
	}

	/// <summary>
	/// ゲーム加算
	/// </summary>
	private System.Collections.IEnumerator _AddGame(tk2dSprite _gameNum, int _game) {
        // The digit shrinks to zero first, so the sprite swap at the end happens while it is
        // invisible.
        iTween.ScaleTo(_gameNum.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 0.0f, iTween.PARAM_LIST.Y, 0.0f, iTween.PARAM_LIST.TIME, 0.2f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce));

		yield return new UnityEngine.WaitForSeconds(0.2f);

		var ef_obj = UnityEngine.Resources.Load("PointEffect");

		var obj = UnityEngine.Object.Instantiate(ef_obj) as UnityEngine.GameObject;
		obj.GetComponent<UnityEngine.ParticleSystem>().Play();
		// Parenting to the digit and then zeroing the local position puts the effect on the digit.
		// Re-parenting to the board keeps that world position but stops the effect from following
		// the digit's scale tween.
		obj.transform.parent = _gameNum.transform;
		obj.transform.localPosition = UnityEngine.Vector3.zero;
		obj.transform.SetLocalScale(0.3f, 0.3f, 0.3f);
		obj.transform.parent = this.transform;

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.POINT_GET);
		// WaitAfterExec receives a 1.3 s delay and a callback that destroys this effect instance.
		WaitAfterExec(1.3f,() => {
			UnityEngine.Object.Destroy(obj);
		});

		// The new count is set while the digit is at zero scale, and the digit then bounces back
		// to full size over 0.2 s.
		_gameNum.SetSprite(pointBaseSpriteName + _game);
        iTween.ScaleTo(_gameNum.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 1.0f, iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.2f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce));
	}

	/// <summary>
	/// セット
	/// </summary>
	private System.Collections.IEnumerator _GetSet(int _racketNo) {
		FadeIn();
		yield return new UnityEngine.WaitForSeconds(FADE_TIME);

		// The game that wins the set is shown as a game increment first, before the set mark
		// appears.
		StartCoroutine(_AddGame(gameNum[_racketNo], CAC.MGM.ArrayGame[_racketNo] + 1));
		yield return new UnityEngine.WaitForSeconds(1.0f);

		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) && GameSaveData.GetPlayerNum(false) == 2) {
			// SetNo is used as the slot for the new mark, so with SetNo 1 the second mark
			// animates. This method does not advance SetNo.
			AddSet(setMarkMulti[CAC.MGM.SetNo], _racketNo);
		} else {
			AddSet(setMarkSingle[CAC.MGM.SetNo], _racketNo);
		}
		// This wait leaves time for the 0.35 s mark pop and its sound before the fade-out starts.
		yield return new UnityEngine.WaitForSeconds(1.0f);

		FadeOut();
		yield return new UnityEngine.WaitForSeconds(FADE_TIME);

		showAnchor.gameObject.SetActive(false);
	}

	/// <summary>
	/// セットマーク加算
	/// </summary>
	private void AddSet(tk2dSprite _mark, int _racketNo) {
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) && GameSaveData.GetPlayerNum(false) == 2) {
			// In two-player view, the winning racket's number picks the mark, so racket 1 shows
			// "2p".
			_mark.SetSprite(_racketNo + 1 + "p");
			_mark.gameObject.SetActive(true);
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.POINT_GET);
		} else {
			// Racket 0 gets a circle with the point sound, and any other racket gets a cross with
			// the bad-shot sound.
			if (_racketNo == 0) {
				_mark.SetSprite("tex_set_circle");
				SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.POINT_GET);
			} else {
				_mark.SetSprite("tex_set_cross");
				SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
			}
			_mark.gameObject.SetActive(true);
		}

		// The mark starts at triple size and opaque white, whatever its previous color was, then
		// bounces down to normal size.
		_mark.transform.SetLocalScale(3.0f, 3.0f, 1.0f);
		_mark.color = ColorPalet.white;

        iTween.ScaleTo(_mark.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 1.0f, iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.35f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce));

		var ef_obj = UnityEngine.Resources.Load("PointEffect");
		var obj = UnityEngine.Object.Instantiate(ef_obj) as UnityEngine.GameObject;
		obj.GetComponent<UnityEngine.ParticleSystem>().Play();
		// The same parent-then-detach steps used in _AddGame place the effect on the mark without
		// tying it to the mark's scale.
		obj.transform.parent = _mark.transform;
		obj.transform.localPosition = UnityEngine.Vector3.zero;
		obj.transform.SetLocalScale(0.3f, 0.3f, 0.3f);
		obj.transform.parent = this.transform;

		WaitAfterExec(1.3f, () => {
			UnityEngine.Object.Destroy(obj);
		});
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	private void FadeIn() {
		// Each active element is set to transparent white and then tweened to opaque white over
		// FADE_TIME. Inactive elements are skipped, so hidden marks or labels stay hidden.
		var clr = ColorPalet.white;
		clr.a = 0.0f;

		for (int i = 0; i < spriteList.Length; i++) {
			if (spriteList[i].gameObject.activeSelf) {
				spriteList[i].color = clr;
                iTween.ColorTo(spriteList[i].gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, ColorPalet.white, iTween.PARAM_LIST.TIME, FADE_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc));
			}
		}

		UnityEngine.Color endColor;
		for (int i = 0; i < slicedspriteList.Length; i++) {
			if (slicedspriteList[i].gameObject.activeSelf) {
				slicedspriteList[i].color = clr;

				// The darkening layer is recognised by comparing its object, and its fade ends at
				// alpha 0.627451 rather than fully opaque, so it stays partly see-through.
				if (slicedspriteList[i].gameObject == setFade.gameObject) {
					endColor = ColorPalet.white;
					endColor.a = 0.627451f;
				} else {
					endColor = ColorPalet.white;
				}
                iTween.ColorTo(slicedspriteList[i].gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, endColor, iTween.PARAM_LIST.TIME, FADE_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc));
			}
		}

		for (int i = 0; i < textList.Length; i++) {
			if (textList[i].gameObject.activeSelf) {
				textList[i].color = clr;
                iTween.ColorTo(textList[i].gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, ColorPalet.white, iTween.PARAM_LIST.TIME, FADE_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc));
			}
		}
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	private void FadeOut() {
		// Only alpha is tweened to zero, starting from each element's current color. The objects
		// stay active, and the callers deactivate the whole board after waiting FADE_TIME.
		var clr = ColorPalet.white;
		clr.a = 0.0f;

		for (int i = 0; i < spriteList.Length; i++) {
			if (spriteList[i].gameObject.activeSelf) {
                iTween.ColorTo(spriteList[i].gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, clr, iTween.PARAM_LIST.TIME, FADE_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc));
			}
		}
		for (int i = 0; i < slicedspriteList.Length; i++) {
			if (slicedspriteList[i].gameObject.activeSelf) {
                iTween.ColorTo(slicedspriteList[i].gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, clr, iTween.PARAM_LIST.TIME, FADE_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc));
			}
		}
		for (int i = 0; i < textList.Length; i++) {
			if (textList[i].gameObject.activeSelf) {
                iTween.ColorTo(textList[i].gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, clr, iTween.PARAM_LIST.TIME, FADE_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc));
			}
		}
	}
}
