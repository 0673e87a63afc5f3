/*
 * Drives one entry slot of a tournament bracket. SetData fills in a name, a button texture and an
 * origin label, and lets Update run. A caller can gray the slot out at once, or with a delayed
 * tween through Lose followed by StartLoseAnimation. For the draw, SetRouletteData loads candidate
 * names, StartRoulette starts flipping the button around its X axis, and Update swaps the shown
 * name at each quarter turn until the countdown runs out and the real name lands. At that point
 * the origin label appears, OnStopRoulette receives the user name and IsRouletteAnimation turns
 * false.
 */
using System;
using UnityEngine;
using TMPro;

public class TournamentUserData : MonoBehaviour
{
    [SerializeField, Header("ユーザー名")]
    private TextMeshPro[] userNameText;
    private string userName;
    [SerializeField, Header("ボタン")]
    private tk2dButtonController button;
    private int btnNo;
    private UnityEngine.Events.UnityAction<int> clickCallBack;
    private bool loseAnimation;
    private float loseAnimationDelay;
    private bool isRouletteAnimation;
    private string[] rouletteNameList;
    private int[] rouletteNoList;
    /// <summary>
    /// Numbers paired with the two name texts, userNo[0] with userNameText[0] and userNo[1] with
    /// userNameText[1]; Update compares them with the player's tournament number to pick the button
    /// texture.
    /// </summary>
    private int[] userNo = new int[2];
    private float rotTime;
    private float rotSeTime;
    private float ROULETTE_SPEED = 1.75F;
    /// <summary>
    /// One full flip in rotTime units; since rotTime grows by ROULETTE_SPEED per second, a flip
    /// takes 0.5 / 1.75 ≈ 0.29 seconds.
    /// </summary>
    private readonly float ROT_TIME = 0.5F;
    private bool isRouletteChangeName;
    private bool isRouletteChangeColor;
    private int rouletteNum;
    private float ROULETTE_DELAY_TIME;
    private float rouletteDelayTime;
    private int rouletteNo;
    private bool isInit;
    private int ownPtNo;
    private Action<string> OnStopRoulette;
    [SerializeField, Header("情報背景")]
    private tk2dSlicedController dataBack;
    [SerializeField, Header("情報テキスト")]
    private TextMeshPro dataText;
    private string data;

    /// <summary>
    /// 所属のデータをセット
    /// </summary>
    /// <param name="_no">ボタン判定No</param>
    /// <param name="_userName">ユーザー名</param>
    /// <param name="_prefecturesNo">都道府県No</param>
    /// <param name="_rank">ランキング</param>
    public void SetData(int _no, string _userName, int _prefecturesNo, int _rank, Action<int> _clickCallBack, Action<string> _OnStopRoulette, bool _own, bool _init, GameSaveData.TournamentType _tournamentType)
    {
        // With _init true the slot is a blank placeholder, with names cleared, texture underlay37
        // and the label "ーーーー"; otherwise every name text shows the user name, and the player's
        // own slot gets underlay38.
        btnNo = _no;
        userName = _userName;
        if(_init == false)
        {
            for(int i = 0; i < userNameText.Length; ++i)
            {
                userNameText[i].text = userName;
            }
            if(_own == true)
                button.TextureName = "underlay38";
            else
                button.TextureName = "underlay37";
        }
        else
        {
            for (int i = 0; i < userNameText.Length; ++i)
            {
                userNameText[i].text = string.Empty;
            }
            button.TextureName = "underlay37";
        }

        button.RemoveClickEvent(null);
        // The handler reads the btnNo field at click time, so it reports the number from the
        // latest SetData call.
        button.AddClickEvent(() =>
        {
            _clickCallBack(btnNo);
        });

        ownPtNo = GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX);

        for (int i = 0; i < userNameText.Length; ++i)
            userNameText[i].color = ColorPalet.white;
        button.Color = ColorPalet.white;
        dataText.color = ColorPalet.white;

        // Resets the loser and rotation state so a reused slot starts white, upright and not
        // flagged; isInit lets Update run.
        loseAnimation = false;
        isInit = true;
        button.transform.SetEulerAngles(0F, 0F, 0F);
        OnStopRoulette = _OnStopRoulette;

        // The label is hidden for the prefectural tournament. For regional it is the AddressList
        // entry plus "代表"; for national it is GetRegionalName plus "代表", with index 0 using a
        // fixed combined label.
        dataBack.gameObject.SetActive(_tournamentType != GameSaveData.TournamentType.PREFECTURAL_COMPE);

        if (_tournamentType == GameSaveData.TournamentType.REGIONAL_COMPE)
        {
            data = OnlineUserData.AddressList[_prefecturesNo] + "代表";
        }
        if (_tournamentType == GameSaveData.TournamentType.NATIONAL_COMPE)
        {
            if(_prefecturesNo == 0)
            {
                data = "北海道東北代表";
            }
            else
            {
                data = GameDataParams.GetRegionalName(_prefecturesNo) + "代表";
            }
        }
        if (dataBack.gameObject.activeSelf)
        {
            if (_init)
            {
                dataBack.DimensionsX = 211F;
                dataText.text = "ーーーー";
            }
            else
            {
                dataText.text = data;
                // The background width steps with text length: more than 5 characters gives 332,
                // exactly 5 gives 250 and fewer gives 211, so "北海道東北代表" (7 characters) gives 332.
                if (dataText.text.Length > 5)
                {
                    dataBack.DimensionsX = 332F;
                }
                else if (dataText.text.Length == 5)
                {
                    dataBack.DimensionsX = 250F;
                }
                else
                {
                    dataBack.DimensionsX = 211F;
                }
            }
        }
    }

    /// <summary>
    /// 負け判定のOn Off
    /// </summary>
    public void Lose(bool _animation, float _delay = 0F)
    {
        // With _animation false the slot turns gray at once; with true only the delay is stored,
        // and the graying waits for StartLoseAnimation.
        loseAnimation = _animation;
        loseAnimationDelay = _delay;
        if (loseAnimation == false)
        {
            userNameText[0].color = ColorPalet.gray;
            button.Color = ColorPalet.gray;
            dataText.color = ColorPalet.gray;
        }
    }

    /// <summary>
    /// Loose演出開始
    /// </summary>
    public void StartLoseAnimation()
    {
        // Each part is set white and its running tween stopped, then tweened to gray over 0.5
        // seconds after loseAnimationDelay; the data text is tweened only while it is active in
        // the hierarchy and otherwise stays white.
        if(loseAnimation == true)
        {
            userNameText[0].color = ColorPalet.white;
            iTween.Stop(userNameText[0].gameObject);
            iTween.ColorTo(
                userNameText[0].gameObject,
                iTween.Hash(iTween.PARAM_LIST.COLOR, ColorPalet.gray,
                            iTween.PARAM_LIST.TIME, 0.5F,
                            iTween.PARAM_LIST.DELAY, loseAnimationDelay));
            button.Color = ColorPalet.white;
            iTween.Stop(button.gameObject);
            iTween.ColorTo(
                button.gameObject,
                iTween.Hash(iTween.PARAM_LIST.COLOR, ColorPalet.gray,
                            iTween.PARAM_LIST.TIME, 0.5F,
                            iTween.PARAM_LIST.DELAY, loseAnimationDelay));

            dataText.color = ColorPalet.white;
            iTween.Stop(dataText.gameObject);
            if (dataText.gameObject.activeInHierarchy)
            {
                iTween.ColorTo(
                    dataText.gameObject,
                    iTween.Hash(iTween.PARAM_LIST.COLOR, ColorPalet.gray,
                                iTween.PARAM_LIST.TIME, 0.5F,
                                iTween.PARAM_LIST.DELAY, loseAnimationDelay));
            }
        }

    }

    /// <summary>
    /// ルーレットのデータをセット
    /// </summary>
    public void SetRouletteData(int _ptNo, string _schoolName, int _rouletteNum, string[] _nameList, int[] _noList)
    {
        // Loads the countdown and candidates and resets the flip phase without starting it; _ptNo
        // is the starting index, which is advanced before the first candidate is shown.
        rouletteNum = _rouletteNum;
        rouletteNameList = _nameList;
        rouletteNoList = _noList;
        rouletteNo = _ptNo;
        rouletteDelayTime = ROULETTE_DELAY_TIME;

        isRouletteChangeName = false;
        rotTime = 0;
        isRouletteChangeColor = false;
        isRouletteAnimation = false;
    }

    /// <summary>
    /// ルーレット開始
    /// </summary>
    public void StartRoulette()
    {
        isRouletteAnimation = true;
    }

    /// <summary>
    /// アニメーション中かどうか
    /// </summary>
    public bool IsRouletteAnimation()
    {
        return isRouletteAnimation;
    }

    /// <summary>
    /// ルーレットの候補を切り替える
    /// </summary>
    public void SetRouletteNameList(int[] _rouletteNoList, string[] _rouletteNameList)
    {
        // Can replace the candidates mid-spin; the arrays need matching lengths because the index,
        // reduced modulo the name list length, also reads rouletteNoList.
        rouletteNoList = _rouletteNoList;
        rouletteNameList = _rouletteNameList;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if (isInit == false)
            return;

        if(isRouletteAnimation == true)
        {
            // The start delay counts down first, and nothing rotates until it reaches zero.
            rouletteDelayTime -= Time.deltaTime;
            if (rouletteDelayTime > 0)
                return;

            rotTime += ROULETTE_SPEED * Time.deltaTime;

            // Only the slot with btnNo 7 plays the turn sound, once per half flip, so slots
            // spinning together don't stack the effect.
            if(btnNo == 7)
            {
                rotSeTime += ROULETTE_SPEED * Time.deltaTime;
                if(rotSeTime >= ROT_TIME * 0.5F)
                {
                    rotSeTime = 0;
                    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TURN_OVER);
                }
            }

            // The angle is -360 times the flip fraction; for example rotTime 0.25 gives -180
            // degrees.
            button.transform.SetEulerAngles(-360F * (rotTime / ROT_TIME), 0F, 0F);

            // At a quarter flip the button is edge-on (-90 degrees) when the text changes. Each
            // change advances the index by 2, so with 8 names index 6 becomes 0.
            if (isRouletteChangeName == false && rotTime >= ROT_TIME * 0.25F)
            {
                //文字を切り替える
                --rouletteNum;
                rouletteNo = (rouletteNo + 2) % rouletteNameList.Length;

                // Once the countdown reaches zero, the real name and btnNo replace the candidate;
                // before that the second text gets the candidate after the first.
                if(rouletteNum <= 0)
                {
                    userNameText[0].text = userName;
                    userNo[0] = btnNo;
                }
                else
                {
                    userNameText[0].text = rouletteNameList[rouletteNo];
                    userNo[0] = rouletteNoList[rouletteNo];

                    userNameText[1].text = rouletteNameList[(rouletteNo + 1) % rouletteNameList.Length];
                    userNo[1] = rouletteNoList[(rouletteNo + 1) % rouletteNoList.Length];
                }

                // Between the quarter and three-quarter marks the texture follows userNo[1], and
                // after that it follows userNo[0]; underlay38 marks the player's own entry.
                if(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX) == userNo[1])
                {
                    button.TextureName = "underlay38";
                }
                else
                {
                    button.TextureName = "underlay37";
                }

                isRouletteChangeName = true;
                isRouletteChangeColor = false;
            }

            if(isRouletteChangeColor == false && rotTime >= ROT_TIME * 0.75F)
            {
                if(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX) == userNo[0])
                {
                    button.TextureName = "underlay38";
                }
                else
                {
                    button.TextureName = "underlay37";
                }

                isRouletteChangeColor = true;
            }

            // A completed flip resets the angle and phase. The roulette stops only when the
            // countdown is spent and the real name is showing; then the label gets the same width
            // rule as SetData, OnStopRoulette fires and the flag clears.
            if (rotTime >= ROT_TIME)
            {
                isRouletteChangeName = false;
                rotTime = 0;
                button.transform.SetEulerAngles(0F, 0F, 0F);
                if (GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX) == userNo[0])
                {
                    button.TextureName = "underlay38";
                }
                else
                {
                    button.TextureName = "underlay37";
                }

                if (rouletteNum <= 0 && userNameText[0].text == userName)
                {
                    if (dataBack.gameObject.activeSelf)
                    {
                        dataText.text = data;

                        if (dataText.text.Length > 5)
                        {
                            dataBack.DimensionsX = 332F;
                        }
                        else if (dataText.text.Length == 5)
                        {
                            dataBack.DimensionsX = 250F;
                        }
                        else
                        {
                            dataBack.DimensionsX = 211F;
                        }
                    }

                    if (OnStopRoulette != null)
                    {
                        OnStopRoulette(userName);
                    }
                    isRouletteAnimation = false;
                }
            }
        }
    }

    /// <summary>
    /// 非アクティブになった際にフラグを落とす
    /// </summary>
    void OnDisable()
    {
        // Update no longer runs while disabled, so the flag is cleared to stop IsRouletteAnimation
        // from reporting a spin that cannot finish.
        isRouletteAnimation = false;
    }
}
