/*
 * Drives the computer racket in a net ball game. Init picks a strength level (from the rival's
 * record for NETWORK), copies the matching strength and tactics rows and stores the ball, racket
 * and court references. CpuAction is called each frame, since it advances by Time.deltaTime, and
 * on its first call InitAction does one-time setup. Each call checks for a finished rally, lets
 * the serve and receive checks switch actionType, runs that state's action and keeps the racket on
 * its side of the net. Movements ease from moveStartPos toward a goal through moveTime, which
 * UpdateMoveData restarts, and the smash decision returns as an int.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// CPU(AI)に関する挙動を扱う
/// </summary>
public class CpuArtificialIntelligence : MonoBehaviour
{

    /// <summary>
    /// Index of the human side in netPos and courtSizeList.
    /// </summary>
    private int PLAYER_NO  = 0;   // プレイヤー番号
    /// <summary>
    /// Index of this CPU's side in the same arrays. The CPU court is the one at greater z than the
    /// net, since CheckCanShot and CheckOutBall reject points with z below netPos[CPU_NO].z.
    /// </summary>
    private int CPU_NO     = 1;   // CPU番号

    /// <summary>
    /// Scales ball velocity in SeekReceiveStandbyPos. At 0 both velocity terms there add nothing,
    /// so the standby point depends only on the forecast point and the approach distance.
    /// </summary>
    private readonly float BALL_MAGNITUDE_CORR                  = 0f;           // speedによる位置調整補正

    private readonly float  CHECK_PRECISION                     = 0.05f;        // 判定距離精度
    /// <summary>
    /// Arrival tolerance in world units. A movement phase counts the racket as arrived once
    /// CalcManager.Length to its goal is within this distance.
    /// </summary>
    private readonly float  MOVE_CHECK_PRECISION                = 0.1f;        // 判定距離精度

    /// <summary>
    /// Net point per side: the net transform's position with x shifted by that side's court
    /// collider center. InitAction fills it on the first CpuAction after Init.
    /// </summary>
    private          Vector3[] netPos = new Vector3[2];                  // ネットの位置を代入
    private readonly float  DOWN_CHECK                          = 1.5f;         // 下判定

    /// <summary>
    /// Factor in SeekReceiveSpeed that doubles the speed obtained from the z distance between
    /// target and ball.
    /// </summary>
    private readonly float DISTANCE_MAGNITUDE_CORR              = 2f;

    private RaycastHit aiCheckHit;                              // 判定点 - メイン
    private RaycastHit aiCheckHitSub;                           // 判定点 - レシーブ用

    /// <summary>
    /// Court colliders indexed by PLAYER_NO and CPU_NO. Their size.x (width) and size.z (depth)
    /// scale every serve and receive target, and center.x offsets netPos.
    /// </summary>
    private              BoxCollider[] courtSizeList;            // コートサイズ リスト

    private Vector3 calcVector3;
    private Vector3 calcVector3Sub;

    private int layerBackUp;

    /// <summary>
    /// Added to the racket check point's height to decide when the tossed ball is low enough to
    /// swing at. Nothing in this class assigns it, so it keeps the static default of 0.
    /// </summary>
    private static float baseServeTiming;

    /// <summary>
    /// Numerator of the racket-power factor in InitAction. Receive speed seeds are multiplied by
    /// baseReceivePower / coefficient, so with a power-1 racket they shrink to 70%.
    /// </summary>
    private static float baseReceivePower  = 0.7f;
    /// <summary>
    /// Serve swing rate. moveTime advances by serveSpeed per second, so 3.5 completes a swing in
    /// about 0.29 s.
    /// </summary>
    private static float baseServeSeppd    = 3.5f;

    // 汎用パラメータ
    private static float baseMoveDelayTime = 0.5f;
    /// <summary>
    /// Base values that the strength table scales per level: moveSpeed by 1 to 3, moveDelayTime by
    /// 0 to 1 of 0.5 s, and the smash receive blur by 0.5 to 1 of 5.
    /// </summary>
    private static float baseMoveSpeed = 1f;
    /// <summary>
    /// Receive speed base shared by all levels. Only its spread shrinks with strength, from 0.3 at
    /// NOOB to 0 at GIVE_UP_NOW, before InitAction scales it by racket power.
    /// </summary>
    private static float baseReceiveSpeed = 1.75f;
    private static float baseReceiveSmashBallBlur = 5f;

    /// <summary>
    /// 値の制限
    /// </summary>
    public struct ValueLimit<T> {
        public T min;   // 最小値
        public T max;   // 最大値

        public ValueLimit(T _min, T _max) {
            min = _min;
            max = _max;
        }
    }

    /// <summary>
    /// ランダム値
    /// </summary>
    public struct RandomSeed<T> {
        /// <summary>
        /// Central value. RandomValue draws uniformly from baseValue - flucValue to baseValue +
        /// flucValue, so a zero flucValue gives a fixed value.
        /// </summary>
        public T   baseValue;   // 基本値
        /// <summary>
        /// Half-width of the spread, in the unit of baseValue. For example (0.25, 0.25) yields
        /// values from 0 to 0.5.
        /// </summary>
        public T   flucValue;   // ゆらぎ値

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RandomSeed(T _base, T _fluc) {
            this.baseValue = _base;
            this.flucValue = _fluc;
        }
    }

    /// <summary>
    /// CPUパラメータ
    /// </summary>
    public struct AiParameter {
        /// <summary>
        /// Distance the racket keeps from the ball for a serve. It is subtracted along z after
        /// reaching the serve spot, and kept behind the ball once it is tossed.
        /// </summary>
        public RandomSeed<float> serveApproachDistanceSeed;        // サーブの接近距離シード
        /// <summary>
        /// How far past the ball the serve swing ends, measured along the ball-to-target direction.
        /// </summary>
        public RandomSeed<float> serveSwingDistanceSeed;           // サーブでスイングする距離シード
        /// <summary>
        /// Distance behind the forecast hit point, away from the receive target, where the racket
        /// waits (SeekReceiveStandbyPos).
        /// </summary>
        public RandomSeed<float> receiveApproachDistanceSeed;      // レシーブの接近距離シード
        /// <summary>
        /// How far the receive swing carries the racket toward the receive target.
        /// </summary>
        public RandomSeed<float> receiveSwingDistanceSeed;         // レシーブでスイングする距離シード

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AiParameter(
            RandomSeed<float> _serveApproachDistanceSeed,
            RandomSeed<float> _serveSwingDistanceSeed,
            RandomSeed<float> _receiveApproachDistanceSeed,
            RandomSeed<float> _receiveSwingDistanceSeed
        ) {
            this.serveApproachDistanceSeed = _serveApproachDistanceSeed;
            this.serveSwingDistanceSeed = _serveSwingDistanceSeed;
            this.receiveApproachDistanceSeed = _receiveApproachDistanceSeed;
            this.receiveSwingDistanceSeed = _receiveSwingDistanceSeed;
        }
    }

    /// <summary>
    /// 戦術パラメータ (％)
    /// </summary>
    public struct AiTacticsParameter {
        /// <summary>
        /// Chance in percent, rolled with IsPerCheck, that a serve is quick. ChangeActionServe also
        /// requires strength STRONG or higher.
        /// </summary>
        public int quickServePer;           // クイックサーブをする割合
        /// <summary>
        /// Chance that the serve is aimed at the outer sideline of the receiving half.
        /// </summary>
        public int aimOutSideServePer;      // アウトサイドに打つ割合
        /// <summary>
        /// Added to the outside chance before its roll, so the inside roll uses the sum of both.
        /// </summary>
        public int aimInSideServePer;       // インサイドに打つ割合
        /// <summary>
        /// In SeekReceiveTargetPos these receive aims are rolled in the order space, diagonal,
        /// center, edge, and each only applies when all earlier rolls failed.
        /// </summary>
        public int aimEdgeReceivePer;       // エッジレシーブを狙う
        public int aimSpaceReceivePer;      // スペースレシーブを狙う
        /// <summary>
        /// Also rolled a second, independent time, which fixes the depth at exactly half the
        /// opponent court.
        /// </summary>
        public int aimCenterReceivePer;     // 中央に打つ割合
        public int aimDiagonalReceivedPer;  // 対角線に打つ割合

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AiTacticsParameter(
            int _quickServePer,
            int _aimOutSideServePer,
            int _aimInSideServePer,
            int _aimEdgeReceivePer,
            int _aimSpaceReceivePer,
            int _aimCenterReceivePer,
            int _aimDiagonalReceivedPer
        ) {
            this.quickServePer = _quickServePer;
            this.aimOutSideServePer = _aimOutSideServePer;
            this.aimInSideServePer = _aimInSideServePer;
            this.aimEdgeReceivePer = _aimEdgeReceivePer;
            // Fields are assigned by name, so the order here differs from the parameter order
            // without effect.
            this.aimCenterReceivePer = _aimCenterReceivePer;
            this.aimSpaceReceivePer = _aimSpaceReceivePer;
            this.aimDiagonalReceivedPer = _aimDiagonalReceivedPer;
        }
    }

    /// <summary>
    /// 強さ設定パラメータ (％)
    /// </summary>
    public struct StrengthParameter {
        /// <summary>
        /// Travel speed in units per second. Movement phases advance moveTime by deltaTime *
        /// moveSpeed / distance, so arrival takes distance / moveSpeed seconds.
        /// </summary>
        public float moveSpeed;                         // 移動速度
        /// <summary>
        /// Delay before moving. Every table row uses base == fluc, so the delay is uniform from 0
        /// to twice the base; COMMON gives 0 to 0.5 s.
        /// </summary>
        public RandomSeed<float>   moveDelayTime;       // 移動までの時間
        /// <summary>
        /// Multiplier on a random offset of up to a quarter court width that is applied to the
        /// serve spot's x.
        /// </summary>
        public float servePosRange;                     // サーブ位置のブレ幅
        /// <summary>
        /// x scales a random offset of up to a quarter of the opponent court width that is added to
        /// the serve target.
        /// </summary>
        public Vector3 serveTargetRange;                 // サーブ狙い位置のブレ幅
        /// <summary>
        /// Swing-rate seed for receives. InitAction scales it once by racket power, and
        /// SeekReceiveSpeed then draws from it.
        /// </summary>
        public RandomSeed<float> receiveSpeedSeed;      // レシーブ時のスピードシード
        /// <summary>
        /// x scales a random side offset of the receive target (±width*x/2). z scales an extra
        /// random depth of up to depth*z/2.
        /// </summary>
        public Vector3 receiveTargetRange;               // レシーブ狙い位置のブレ幅
        /// <summary>
        /// Percent chance of a deliberately poor receive. It is rolled only when the ball's
        /// predicted peak is high enough (CheckMissBall).
        /// </summary>
        public int receiveMissPer;                      // レシーブ時のミス割合  ボールのトップ位置で判定
        /// <summary>
        /// Percent chance that a smash ball is returned toward a point a full court width off
        /// center rather than a quarter width.
        /// </summary>
        public int smashBallReceiveMissPer;             // スマッシュボールのミス割合
        /// <summary>
        /// Percent chance of a CONFIRM smash state, rolled after the smash-miss roll fails.
        /// </summary>
        public int smashPre;                            // スマッシュする割合
        /// <summary>
        /// Percent chance, rolled first in ChangeReceiveAction, of smash state NOT.
        /// </summary>
        public int smashMissPre;                        // スマッシュ失敗する割合
        /// <summary>
        /// Multiplier drawn for each smash-ball receive and applied to the target's offset from the
        /// net center.
        /// </summary>
        public RandomSeed<float> receiveSmashBallBlur;  // スマッシュボールレシーブの狙い位置のブレ幅
        /// <summary>
        /// Read only through CheckSmashReceiveMissPre, in the same way that superShotPer and
        /// superShotReturnPer are read through their own public checks.
        /// </summary>
        public int smashReceiveMissPre;                 // スマッシュにレシーブ失敗する割合
        public int superShotPer;                        // スーパーショットを行う割合
        public int superShotReturnPer;                  // スーパーショットに返球してくるか
        /// <summary>
        /// Percent chance, when the incoming ball is a DROP super shot, that the racket moves
        /// straight to its forecast drop point.
        /// </summary>
        public int receiveDropShotPer;                  // ドロップショットに返球してくるか

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StrengthParameter(
            float _moveSpeed,
            RandomSeed<float>   _moveDelayTime,
            float _servePosRange,
            Vector3 _serveTargetRange,
            RandomSeed<float> _receiveSpeedSeed,
            Vector3 _receiveTargetRange,
            int _receiveMissPer,
            int _smashBallReceiveMissPer,
            int _smashPre,
            int _smashMissPre,
            RandomSeed<float> _receiveSmashBallBlur,
            int _smashReceiveMissPre,
            int _superShotPer,
            int _superShotReturnPer,
            int _receiveDropShotPer
        ) {
            this.moveSpeed = _moveSpeed;
            this.moveDelayTime = _moveDelayTime;
            this.servePosRange = _servePosRange;
            this.serveTargetRange = _serveTargetRange;
            this.receiveSpeedSeed = _receiveSpeedSeed;
            this.receiveTargetRange = _receiveTargetRange;
            this.receiveMissPer = _receiveMissPer;
            this.smashBallReceiveMissPer = _smashBallReceiveMissPer;
            this.smashPre = _smashPre;
            this.smashMissPre = _smashMissPre;
            this.receiveSmashBallBlur = _receiveSmashBallBlur;
            this.smashReceiveMissPre = _smashReceiveMissPre;
            this.superShotPer = _superShotPer;
            this.superShotReturnPer = _superShotReturnPer;
            this.receiveDropShotPer = _receiveDropShotPer;
        }
    };

    /// <summary>
    /// Approach and swing distances. All four spreads are zero, so RandomValue returns the base
    /// values 0.25, 0.25, 0.75 and 0.25.
    /// </summary>
    private AiParameter aiParameter = new AiParameter(
        new RandomSeed<float>(0.25f, 0),                  // サーブを発生させる範囲
        new RandomSeed<float>(0.25f, 0),                  // サーブを行う範囲
        new RandomSeed<float>(0.75f, 0),                  // レシーブを発生させる範囲
        new RandomSeed<float>(0.25f, 0)                  // レシーブを行う範囲
    );

    /// <summary>
    /// 戦術パラメータ
    /// </summary>
    AiTacticsParameter[] aiTacticsParameterList  = new AiTacticsParameter[] {
        // バランス
        new AiTacticsParameter(
            10,                             // クイックサーブ挙動する割合
            0,                              // アウトサイドを狙う割合
            0,                              // インサイドを狙う割合
            0,                              // エッジレシーブを狙う割合
            0,                              // スペースレシーブを狙う割合
            0,                              // センターレシーブを狙う割合
            0                               // 対角線レシーブを狙う割合
        ),
        // オフェンシブ
        new AiTacticsParameter(
            10,                             // クイックサーブ挙動する割合
            0,                              // アウトサイドを狙う割合
            0,                             // インサイドを狙う割合
            10,                             // エッジレシーブを狙う割合
            10,                             // スペースレシーブを狙う割合
            0,                              // センターレシーブを狙う割合
            50                              // 対角線レシーブを狙う割合
        ),
        // ディフェンス
        new AiTacticsParameter(
            0,                              // クイックサーブ挙動する割合
            0,                             // アウトサイドを狙う割合
            20,                             // インサイドを狙う割合
            0,                              // エッジレシーブを狙う割合
            5,                              // スペースレシーブを狙う割合
            10,                             // センターレシーブを狙う割合
            10                              // 対角線レシーブを狙う割合
        ),
        // テクニック
        new AiTacticsParameter(
            30,                             // クイックサーブ挙動する割合
            30,                             // アウトサイドを狙う割合
            30,                             // インサイドを狙う割合
            10,                             // エッジレシーブを狙う割合
            15,                             // スペースレシーブを狙う割合
            5,                              // センターレシーブを狙う割合
            70                              // 対角線レシーブを狙う割合
        ),
        // ラリー
        new AiTacticsParameter(
            0,                              // クイックサーブ挙動する割合
            0,                              // アウトサイドを狙う割合
            0,                              // インサイドを狙う割合
            0,                              // エッジレシーブを狙う割合
            0,                              // スペースレシーブを狙う割合
            100,                              // センターレシーブを狙う割合
            0                              // 対角線レシーブを狙う割合
        )
    };

    // ラリー用強さパラメータ
    StrengthParameter rallyParameter    = new StrengthParameter(
        baseMoveSpeed*10f,
        new RandomSeed<float>(0, 0),
        0,                          // サーブ位置のブレ幅
        new Vector3(0, 0, 0.5f),                      // サーブを狙う位置のブレ幅
        new RandomSeed<float>(1f, 0),                // レシーブのスピード
        new Vector3(0, 0, 0),                      // レシーブを狙う位置のブレ幅
        0,                          // レシーブのミス率
        0,                          // スマッシュ返球のミス率
        0,                          // スマッシュ確率
        0,                          // スマッシュミス率
        new RandomSeed<float>(0, 0),                     // レシーブ用炸裂球のブレ幅
        0,                          // スマッシュ返球のミス率
        0,                          // スーパーショット確率
        0,                          // スーパーショット返球率
        0                          // ドロップ返球率
    );

    /// <summary>
    /// 強さパラメータ
    /// </summary>
    StrengthParameter[] strengthParameterList = new StrengthParameter[] {
        // 初心者以下
        new StrengthParameter(
            baseMoveSpeed,
            new RandomSeed<float>(baseMoveDelayTime , baseMoveDelayTime),
            0,                          // サーブ位置のブレ幅
            new Vector3(0.2f, 0, 0),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(baseReceiveSpeed, 
                            0.3f),                // レシーブのスピード
            new Vector3(0, 0, 0.3f),                      // レシーブを狙う位置のブレ幅
            5,                          // レシーブのミス率
            90,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            100,                        // スマッシュミス率
            new RandomSeed<float>(  baseReceiveSmashBallBlur ,
                                    baseReceiveSmashBallBlur * 0.5f),                 // レシーブ用炸裂球のブレ幅
            100,                        // スマッシュ返球のミス率
            5,                          // スーパーショット確率
            5,                          // スーパーショット返球率
            0                           // ドロップ返球率
        ),
        // 超弱い
        new StrengthParameter(
            baseMoveSpeed*1.1f,
            new RandomSeed<float>(baseMoveDelayTime*0.9f , baseMoveDelayTime*0.9f),
            0.1f,                          // サーブ位置のブレ幅
            new Vector3(0.3f, 0, 0.1f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.275f),                // レシーブのスピード
            new Vector3(0.1f, 0, 0.325f),                      // レシーブを狙う位置のブレ幅
            5,                          // レシーブのミス率
            80,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            90,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.95f ,
                                   baseReceiveSmashBallBlur*0.95f*0.5f),                 // レシーブ用炸裂球のブレ幅
            90,                         // スマッシュ返球のミス率
            5,                          // スーパーショット確率
            10,                          // スーパーショット返球率
            5                           // ドロップ返球率
        ),
        // 弱い
        new StrengthParameter(
            baseMoveSpeed*1.15f,
            new RandomSeed<float>(baseMoveDelayTime*0.7f , baseMoveDelayTime*0.7f),
            0.15f,                          // サーブ位置のブレ幅
            new Vector3(0.35f, 0, 0.2f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.25f),                // レシーブのスピード
            new Vector3(0.2f, 0, 0.5f),                      // レシーブを狙う位置のブレ幅
            5,                          // レシーブのミス率
            70,                          // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            80,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.9f ,
                                   baseReceiveSmashBallBlur*0.9f*0.5f),                 // レシーブ用炸裂球のブレ幅
            50,                          // スマッシュ返球のミス率
            10,                          // スーパーショット確率
            10,                          // スーパーショット返球率
            10                           // ドロップ返球率
        ),
        // 標準
        new StrengthParameter(
            baseMoveSpeed*1.2f,
            new RandomSeed<float>(baseMoveDelayTime*0.5f , baseMoveDelayTime*0.5f),
            0.2f,                          // サーブ位置のブレ幅
            new Vector3(0.4f, 0, 0.25f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.225f),                // レシーブのスピード
            new Vector3(0.3f, 0, 0.375f),                      // レシーブを狙う位置のブレ幅
            4,                          // レシーブのミス率
            60,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            70,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.85f ,
                                   baseReceiveSmashBallBlur*0.85f*0.5f),                 // レシーブ用炸裂球のブレ幅
            30,                          // スマッシュ返球のミス率
            15,                          // スーパーショット確率
            20,                          // スーパーショット返球率
            30                           // ドロップ返球率
        ),
        // 強い
        new StrengthParameter(
            baseMoveSpeed*1.5f,
            new RandomSeed<float>(baseMoveDelayTime*0.3f , baseMoveDelayTime*0.3f),
            0.3f,                          // サーブ位置のブレ幅
            new Vector3(0.45f, 0, 0.3f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.2f),                // レシーブのスピード
            new Vector3(0.4f, 0, 0.4f),                      // レシーブを狙う位置のブレ幅
            4,                          // レシーブのミス率
            50,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            30,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.8f ,
                                   baseReceiveSmashBallBlur*0.8f*0.5f),                 // レシーブ用炸裂球のブレ幅
            20,                          // スマッシュ返球のミス率
            20,                          // スーパーショット確率
            20,                          // スーパーショット返球率
            50                           // ドロップ返球率
        ),
        // 超強い
        new StrengthParameter(
            baseMoveSpeed*1.75f,
            new RandomSeed<float>(baseMoveDelayTime*0.25f , baseMoveDelayTime*0.25f),
            0.4f,                          // サーブ位置のブレ幅
            new Vector3(0.5f, 0, 0.35f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.175f),                // レシーブのスピード
            new Vector3(0.5f, 0, 0.425f),                      // レシーブを狙う位置のブレ幅
            3,                          // レシーブのミス率
            40,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            20,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.75f ,
                                   baseReceiveSmashBallBlur*0.75f*0.5f),                 // レシーブ用炸裂球のブレ幅
            10,                          // スマッシュ返球のミス率
            20,                          // スーパーショット確率
            25,                          // スーパーショット返球率
            70                           // ドロップ返球率
        ),
        // エキスパート
        new StrengthParameter(
            baseMoveSpeed*2f,
            new RandomSeed<float>(baseMoveDelayTime*0.2f , baseMoveDelayTime*0.2f),
            0.5f,                          // サーブ位置のブレ幅
            new Vector3(0.55f, 0, 0.4f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.15f),                // レシーブのスピード
            new Vector3(0.6f, 0, 0.5f),                      // レシーブを狙う位置のブレ幅
            2,                          // レシーブのミス率
            30,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            10,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.7f ,
                                   baseReceiveSmashBallBlur*0.7f*0.8f),                 // レシーブ用炸裂球のブレ幅
            5,                          // スマッシュ返球のミス率
            20,                          // スーパーショット確率
            30,                          // スーパーショット返球率
            75                           // ドロップ返球率
        ),
        // マスター
        new StrengthParameter(
            baseMoveSpeed*2.25f,
            new RandomSeed<float>(baseMoveDelayTime*0.15f , baseMoveDelayTime*0.15f),
            0.6f,                          // サーブ位置のブレ幅
            new Vector3(0.65f, 0, 0.45f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.15f),                // レシーブのスピード
            new Vector3(0.65f, 0, 0.45f),                      // レシーブを狙う位置のブレ幅
            2,                           // レシーブのミス率
            20,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            0,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.65f ,
                                   baseReceiveSmashBallBlur*0.65f*0.9f),                 // レシーブ用炸裂球のブレ幅
            0,                          // スマッシュ返球のミス率
            25,                          // スーパーショット確率
            35,                          // スーパーショット返球率
            80                           // ドロップ返球率
        ),
        // 神
        new StrengthParameter(
            baseMoveSpeed*2.5f,
            new RandomSeed<float>(baseMoveDelayTime*0.1f , baseMoveDelayTime*0.1f),
            0.75f,                          // サーブ位置のブレ幅
            new Vector3(0.7f, 0, 0.5f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0.1f),                // レシーブのスピード
            new Vector3(0.7f, 0, 0.475f),                      // レシーブを狙う位置のブレ幅
            1,                           // レシーブのミス率
            10,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            0,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.6f ,
                                   baseReceiveSmashBallBlur*0.6f*0.5f),                 // レシーブ用炸裂球のブレ幅
            0,                          // スマッシュ返球のミス率
            25,                          // スーパーショット確率
            40,                          // スーパーショット返球率
            85                           // ドロップ返球率
        ),
        // ほぼ無理ゲー
        new StrengthParameter(
            baseMoveSpeed*3f,
            new RandomSeed<float>(0, 0),
            1f,                          // サーブ位置のブレ幅
            new Vector3(0.8f, 0, 0.5f),                      // サーブを狙う位置のブレ幅
            new RandomSeed<float>(  baseReceiveSpeed, 
                                    0),                // レシーブのスピード
            new Vector3(0.75f, 0, 0.5f),                      // レシーブを狙う位置のブレ幅
            0,                           // レシーブのミス率
            5,                         // スマッシュ返球のミス率
            0,                          // スマッシュ確率
            0,                         // スマッシュミス率
            new RandomSeed<float>( baseReceiveSmashBallBlur*0.5f ,
                                   baseReceiveSmashBallBlur*0.5f*0.5f),                 // レシーブ用炸裂球のブレ幅
            0,                          // スマッシュ返球のミス率
            30,                          // スーパーショット確率
            50,                          // スーパーショット返球率
            90                           // ドロップ返球率
        )
    };


    /// <summary>
    /// Racket selection number read from myRacket on first setup and used to look up racket power.
    /// </summary>
    private int racketNo    = -1;
    private int stageNo     = -1;
    /// <summary>
    /// isInitData marks that the first-frame setup in InitAction has run. Init clears it, so a new
    /// match recomputes positions and speed scaling. isInit gates CpuAction until Init has been
    /// called.
    /// </summary>
    private bool isInitData = false;
    private bool isInit     = false;

    // サーブ動作に関連する変数
    private Vector3 standbyPos;                                 // 通常時 位置

    // サーブ動作に関連する変数
    private float serveWait;                                    // サーブを打つ間隔
    /// <summary>
    /// Pause before serve steps. A spread of 0 makes it a fixed 0.4 s.
    /// </summary>
    private RandomSeed<float>   serveWaitSeed = new RandomSeed<float>(0.4f, 0);
    private Vector3 serveStandbyPos;                            // サーブ打つために構えおく位置
    private Vector3 serveStartPos;
    private Vector3 baseServeStandbyPos;                        // サーブの構えるシーケンス開始前の位置(standbyPosと同じ位置)

    /// <summary>
    /// Set in ChangeActionServe on the opponent's half, one full court depth below the CPU serve
    /// spot in z.
    /// </summary>
    private Vector3 serveTargetPos;                             // サーブのターゲット位置
    private float serveSpeed;                                   // サーブのスイングスピード
    /// <summary>
    /// Height above the racket check point that the ball must drop below before the serve swing
    /// starts.
    /// </summary>
    private float serveHeightTiming;                            // サーブ時のボールがラケットを追い越すタイミング
    private Vector3 serveAfterPos;                              // サーブ時に動いた後の位置

    /// <summary>
    /// Serve progress flags, reset together. isServeStandby is set after the first wait at the
    /// serve spot, isToss once the racket reports a toss, and isCanServe when the swing begins.
    /// </summary>
    private bool isCanServe;                                     // サーブを打つ準備ができたか
    private bool isServeStandby;                                 // サーブを打つために構えているか
    private bool isToss;                                         // トスを打ち始めたかを判定

    private bool isQuickServe;                                   // クイックサーブを行うか

    // レシーブ動作に関連する変数
    private TargetPlace playerPlace;                                          // 相手が配置を置いている場所
    private TargetPlace myPlace;                                      // 自身が配置を置いている場所

    /// <summary>
    /// Point on the opponent half that the receive aims at, set by SeekReceiveTargetPos. It also
    /// sets the swing direction and the swing speed.
    /// </summary>
    private Vector3 receiveTargetPos;                            // レシーブのターゲット位置
    private Vector3 receiveAfterPos;                             // レシーブ時に動いた後の位置
    private float receiveHeightTiming;

    /// <summary>
    /// Goal of the approach before a receive. It is set to the current position when the opponent
    /// starts serving, then replaced by SeekReceiveTargetPos.
    /// </summary>
    private Vector3 receiveStandbyPos;                           // レシーブ打つために構えおく位置
    /// <summary>
    /// Countdown before the serve drop forecast is read, started from the racket's
    /// REVERBERATION_TIME.
    /// </summary>
    private float seekBallDropPosInterval;                       // ボールの落下位置を求めるインターバル
    private Vector3 ballBoundPosTemp;                            // ボールのバウンド位置の一時保存変数
    private float   receiveSpeed;                                // レシーブのスイングスピード
    /// <summary>
    /// Set when a forecast landing point falls outside the CPU court. The racket then goes back to
    /// standbyPos instead of receiving.
    /// </summary>
    private bool isOutBall;                                      // 取ろうとしているボールがアウトか
    private bool isReceiveShot;                                  // レシーブ受けたかが判定
    private float ballTopPosY;
    private float afterReceiveInterval;                          // レシーブ完了後に通常時の位置に戻る間隔

    /// <summary>
    /// Hit area of the racket nearest the ball's x, refreshed when planning and starting a receive.
    /// hitAreaDataTemp holds the version used by the per-frame checks.
    /// </summary>
    private Racket             .HitAreaData    hitAreaData;          // 当たり判定に関するデータ
    private Racket.HitAreaData hitAreaDataTemp;      // 当たり判定に関するデータ(一時保存)

    /// <summary>
    /// Smash decision returned by CpuAction each frame. It is set only in ChangeReceiveAction and
    /// kept until the next receive.
    /// </summary>
    private Racket.SmashState smashState;                 // スマッシュ状態

    /// <summary>
    /// Indexes of the per-receive forecasts in isSeekBallDropPos and ballBoundPos. MAX sizes both
    /// arrays.
    /// </summary>
    private enum BallType {                                      // マトリックス型のボールに対する判定位置
        SERVE,                                                          // サーブのバウンド位置
        FIRST_BOUND,                                                    // ファーストバウンド位置
        TOP_POS,                                                        // トップの位置
        NET_HIT,                                                        // ネットに当たった時の位置
        MAX
    };
    /// <summary>
    /// One-shot flags, so each forecast is taken once per receive. ChangeActionReceive clears them
    /// all.
    /// </summary>
    private bool[]      isSeekBallDropPos = new bool[(int)BallType.MAX];// ある程度ボールが進んだ時の算出方法
    /// <summary>
    /// Forecast points per case. TOP_POS only ever has its y written, by CheckMissBall.
    /// </summary>
    private Vector3[]   ballBoundPos      = new Vector3[(int)BallType.MAX];     // ボールのバウンド位置

    /// <summary>
    /// Hit-area center used by CheckCanShot and CheckReceiveWhileMoving.
    /// </summary>
    private Vector3 checkCanShotPos;                             // レシーブ可能かどうかを判定 チェック位置
    /// <summary>
    /// Copied from the ball when a receive begins, so the target planning can widen smash returns.
    /// </summary>
    private bool isSmashBall;                                    // スマッシュボールか

    // 移動制御に関する変数
    private float moveSpeed;                                    // 移動速度
    /// <summary>
    /// Multiplier on serve approach speed: 5 for a quick serve, 1 otherwise.
    /// </summary>
    private float moveSpeedMag;
    /// <summary>
    /// Seconds left before the next movement starts. Movement phases count it down and hold still
    /// until it reaches 0.
    /// </summary>
    private float moveDelayTime;                                // 動かす前に遅延を入れるための変数

    private Vector3 posTemp;
    /// <summary>
    /// Start of the current ease. UpdateMoveData resets it together with moveTime, so each phase
    /// eases from where the racket was.
    /// </summary>
    private Vector3 moveStartPos;                               // 移動開始位置
    /// <summary>
    /// Progress of the current movement, clamped to 1 before evaluation, so the racket stops at the
    /// goal once moveTime passes 1.
    /// </summary>
    private float moveTime;                                     // 移動シーケンス
    private float moveTimeTemp;                                 // 移動シーケンスの一時保存変数
    /// <summary>
    /// Curve from (0,0) to (1,1) with zero tangents at both ends, so movements start and stop
    /// slowly. ActionReceive skips it for a linear swing.
    /// </summary>
    private AnimationCurve moveAnimationCurve = new AnimationCurve(
        new Keyframe [] {
            new Keyframe(0, 0, 0, 0),
            new Keyframe(1, 1, 0, 0),
        }
    );

    private int[] loopCnt = new int[20];            // ループする変数の値を保持しておく

    // 行動系
    private enum ActionType {
        /// <summary>
        /// States of the per-frame state machine in CpuAction. The ChangeAction methods and the
        /// action methods themselves move between them.
        /// </summary>
        SERVE,                      // サーブ動作
        AFTER_SERVE,                // サーブ打った後
        PREPARE_RECEIVE,            // レシーブを受ける前挙動
        RECEIVE,                    // レシーブ受ける時
        SOON_AFTER_RECEIVE,         // レシーブ後直後
        AFTER_RECEIVE,              // レシーブ後
        WAIT_SERVE_RECEIVE,         // サーブ待ち
        STANDBY_SERVE_RECEIVE,      // サーブ待ち 待機中
        STANDBY,                    // 待機中
        NONE                        // なし
    };

    // CPUの強さ
    public enum AiStrength {
        /// <summary>
        /// Order must match strengthParameterList, which Init indexes with (int)aiStrength.
        /// Comparisons such as aiStrength &gt;= STRONG also rely on the weakest-first order.
        /// </summary>
        NOOB,           // 初心者以下
        VERY_WEAK,      // 超弱い
        WEAK,           // 弱い
        COMMON,         // 標準
        STRONG,         // 強い
        VERY_STRONG,    // 超強い
        EXPERT,         // エキスパート
        MASTER,         // マスター
        GOD,            // 神
        GIVE_UP_NOW,    // ほぼ無理ゲー
        MAX             // 数
    }

    // CPUの種類・試合の戦い方
    public enum AiTacticsType {
        /// <summary>
        /// Order must match aiTacticsParameterList, which is indexed by (int)aiTacticsType. RALLY
        /// also swaps in rallyParameter.
        /// </summary>
        BALANCE,        // バランス型
        OFFENSIVE,      // オフェンス
        DEFENSE,        // ディフェンス
        TECHNIC,        // テクニック
        RALLY,          // ラリー
        MAX             // 数
    }

    // CPUの種類
    public enum AiType {
        /// <summary>
        /// NETWORK makes Init choose the strength from the rival's record and soften several
        /// strength values.
        /// </summary>
        NORMAL,         // 通常
        BOSS,           // ボス
        NETWORK,        // ネットワーク対戦
        TOURNAMENT,     // トーナメント
        MAX             // 数
    }

    /// <summary>
    /// Copy of a tactics table row. Because it is a struct, the changes Init makes for weak levels
    /// do not alter the table.
    /// </summary>
    private AiTacticsParameter aiTacticsParameter;      // 試合中の戦い方
    /// <summary>
    /// Copy of a strength row or of rallyParameter. Init and InitAction change this copy and never
    /// the table, so repeated Init calls do not compound.
    /// </summary>
    private StrengthParameter strengthParameter;        // 試合中の強さパラメータ
    private AiType aiType;                              // 試合中のAI対戦タイプ
    private AiTacticsType aiTacticsType;                // 試合中の戦い方
    private AiStrength aiStrength;                      // 試合中の強さ

    /// <summary>
    /// Starting in NONE makes CpuAction ease the racket back to standbyPos.
    /// </summary>
    private ActionType actionType = ActionType.NONE;    // 行動タイプ

    // Gizmo用
    public enum GIZMO_TYPE {
        WIRE_SPHERE,
        WIRE_CUBE,
        LINE
    };
    /// <summary>
    /// Shape record for debug drawing. The four-argument constructor makes a point shape, and the
    /// three-argument one makes a white line from pos to pos2.
    /// </summary>
    private struct GIZMO_DATA {
        public Vector3 pos;         // 座標・始点
        public Vector3 pos2;        // 終点
        public Color color;         // 色
        public GIZMO_TYPE type;     // Gizmoの形状
        public float size;          // 大きさ

        public GIZMO_DATA(Vector3 _pos, Color _color, GIZMO_TYPE _type, float _size) {
            pos     = _pos;
            pos2    = _pos;
            color   = _color;
            type    = _type;
            size    = _size;
        }
        public GIZMO_DATA(Vector3 _pos, Vector3 _pos2, float _size) {
            pos     = _pos;
            pos2    = _pos2;
            color   = Color.white;
            type    = GIZMO_TYPE.LINE;
            size    = _size;
        }
    };
    /// <summary>
    /// Debug shapes. ClearGizmoPos clears them only while isShowGizmos is set.
    /// </summary>
    private List<GIZMO_DATA> mGizmoPos = new List<GIZMO_DATA>();

    // プレイヤのいる場所
    public enum PlaceType {
        BACK,
        FRONT,
        CENTER,
        LEFT,
        RIGHT
    }
    public struct TargetPlace {
        PlaceType placeV;
        PlaceType placeH;
    }
    private readonly Dictionary<int, List<TargetPlace>>
        targetPlacePrevList = new Dictionary<int, List<TargetPlace>>();

    /// <summary>
    /// References set by Init. CpuAction moves myRacket, reads playerRacket's serve state and
    /// position, and reads ball state and forecasts.
    /// </summary>
    private Racket   myRacket;      // 自身のラケットの参照
    private Racket   playerRacket;  // プレイヤのラケットの参照
    private Ball     ball;          // ボールの参照

    private bool   isShowGizmos     = false;      // Gizmosを表示するか

    /// <summary>
    /// 振り幅計算
    /// </summary>
    public float RandomValue(RandomSeed<float> _seed) {
        // Unity's float Range includes both ends, so a seed (0.25, 0.25) yields any value from 0
        // to 0.5, and a zero spread yields exactly baseValue.
        return UnityEngine.Random.Range(_seed.baseValue - _seed.flucValue, _seed.baseValue + _seed.flucValue);
    }
    public int  RandomValueMag(RandomSeed<int> _seed) {
        // Unity's int Range excludes its upper bound, so baseValue + flucValue is never returned;
        // (10, 5) gives 5 to 14.
        return UnityEngine.Random.Range(_seed.baseValue - _seed.flucValue, _seed.baseValue + _seed.flucValue);
    }
    public RandomSeed<float> RandomValueMag(RandomSeed<float> _seed, float _mag) {
        // The seed arrives by value, so the scaling changes only this copy; (0.5, 0.5) with mag 2
        // returns (1, 1).
        _seed.baseValue *= _mag;
        _seed.flucValue *= _mag;
        return _seed;
    }
    public RandomSeed<int> RandomValueMag(RandomSeed<int> _seed, float _mag) {
        // The int casts truncate toward zero, so (5, 3) with mag 0.5 returns (2, 1).
        _seed.baseValue = (int)(_seed.baseValue*_mag);
        _seed.flucValue = (int)(_seed.flucValue*_mag);
        return _seed;
    }

    /// <summary>
    /// パーセント判定
    /// </summary>
    public bool IsPerCheck(int _value) {
        // Range(0, 100) yields 0 to 99. A value of 0 never passes, 100 always passes, and 30
        // passes 30 times in 100.
        return UnityEngine.Random.Range(0, 100) < _value;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Ball _ball, Racket _racket, Racket _playerRacket, BoxCollider[] _boxColliderList, AiStrength _strength = AiStrength.NOOB, AiType _aiType = AiType.NORMAL, AiTacticsType _aiTacticsType = AiTacticsType.BALANCE) {

        // Clearing isInitData makes the next CpuAction rerun InitAction for the new racket and
        // court.
        isInitData = false;
        isInit = true;

        if(_aiType == AiType.NETWORK)  {
            // Win ratio of the network rival. With no recorded games the division is 0/0 and gives
            // NaN, every comparison with it is false, and the battleWin <= 10 test then chooses
            // COMMON.
            float _winRate = (float)SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin/((float)(SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin+SingletonCustom<NiftyNetwork>.Instance.rivalData.battleLose));

            // Range(0, 100) <= 20 holds for 21 of 100 values. In that case the level is random
            // from WEAK to GIVE_UP_NOW, since int Range excludes MAX.
            if(UnityEngine.Random.Range(0, 100) <= 20) {
                this.aiStrength = (AiStrength)UnityEngine.Random.Range((int)AiStrength.WEAK, (int)AiStrength.MAX);
            }
            else if(_winRate <= 0.2f || SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin <= 10) {
                this.aiStrength = AiStrength.COMMON;
            }
            else if(_winRate <= 0.25f) {
                this.aiStrength = AiStrength.WEAK;
            }
            else if(_winRate >= 0.9f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 100) {
                this.aiStrength = AiStrength.GIVE_UP_NOW;
            }
            else if(_winRate >= 0.85f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 80) {
                this.aiStrength = AiStrength.GOD;
            }
            else if(_winRate >= 0.8f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 70) {
                this.aiStrength = AiStrength.MASTER;
            }
            else if(_winRate >= 0.75f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 40) {
                this.aiStrength = AiStrength.EXPERT;
            }
            else if(_winRate >= 0.7f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 20) {
                this.aiStrength = AiStrength.VERY_STRONG;
            }
            else if(_winRate >= 0.65f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 15) {
                this.aiStrength = AiStrength.STRONG;
            }
            else if(_winRate >= 0.5f && SingletonCustom<NiftyNetwork>.Instance.rivalData.battleWin >= 10) {
                this.aiStrength = AiStrength.COMMON;
            }
            else {
                // Reached only for a rate above 0.25 and below 0.5 with more than 10 wins, since
                // every other case is caught above.
                this.aiStrength = AiStrength.VERY_WEAK;
            }
        }
        else {
            this.aiStrength     = _strength;
        }

        // 試合パラメータ
        this.aiTacticsType  = _aiTacticsType;
        this.aiType         = _aiType;


        // 強さパラメータ
        if (_aiTacticsType == AiTacticsType.RALLY) {
            this.strengthParameter = rallyParameter;
        }
        else {
            // Indexed by enum value, so the table must keep one row per AiStrength level, in the
            // same order.
            this.strengthParameter  = strengthParameterList [(int)this.aiStrength];
        }


        // 戦術パラメータ
        this.aiTacticsParameter = aiTacticsParameterList[(int)this.aiTacticsType];
        // Network opponents get half the move delay, tighter aim (x and z spread scaled by 0.8),
        // no smash or ordinary receive misses, and 75% of the smash-ball blur. Only the copy is
        // edited.
        if (aiType == AiType.NETWORK) {
            strengthParameter.moveDelayTime.baseValue *= 0.5f;  // 遅延時間を制限
            strengthParameter.moveDelayTime.flucValue *= 0.5f;  // 遅延時間を制限

            strengthParameter.serveTargetRange.x *= 0.8f;       // サーブ狙いを制限
            strengthParameter.serveTargetRange.z *= 0.8f;       // サーブ狙いを制限

            strengthParameter.smashMissPre  = 0;                // スマッシュミス率

            strengthParameter.receiveMissPer        = 0;        // レシーブミス率
            strengthParameter.receiveSmashBallBlur.baseValue *= 0.75f;  // スマッシュボールブレを制限
            strengthParameter.receiveSmashBallBlur.flucValue *= 0.75f;  // スマッシュボールブレを制限
            strengthParameter.receiveTargetRange.x *= 0.8f;     // レシーブ狙いを制限
            strengthParameter.receiveTargetRange.z *= 0.8f;     // レシーブ狙いを制限
        }
        // Levels up to COMMON never aim at the outer sideline and use a 30% inside chance,
        // overriding the table; TECHNIC at WEAK therefore has outside 0 and inside 30.
        if ((int)aiStrength <= (int)AiStrength.COMMON) {    // 普通のレベル以下は狙い率をちょっと制限
            aiTacticsParameter.aimOutSideServePer = 0;
            aiTacticsParameter.aimInSideServePer = 30;
        }

        // Copied out so that the movement code reads one field. InitAction does not change it.
        this.moveSpeed          = strengthParameter.moveSpeed;

        // A null list keeps the colliders from an earlier Init. The first Init needs a non-null
        // list, because InitAction indexes it.
        if (_boxColliderList != null) {
            this.courtSizeList  = _boxColliderList;
        }

        this.ball       = _ball;
        this.myRacket   = _racket;
        this.playerRacket  = _playerRacket;
    }

    /// <summary>
    /// CPUの動作
    /// </summary>
    public int CpuAction() {
        // Until Init runs, no action happens and the stored smashState (the enum default at first)
        // is returned.
        if (!isInit) {
            return (int)smashState;
        }
        // Runs the one-time setup on the first call after Init, so racket and net data are read
        // from the placed scene objects.
        InitAction();

        // While the rally is over, the transition checks are skipped and the CPU stays in NONE,
        // drifting to standbyPos. Otherwise the checks run as wait-for-serve, receive, then serve,
        // and a later check that fires overrides the state an earlier one set in the same frame.
        if (!CheckTwoBoundOrFellFromDesk()) {
            ChangeActionWaitServeReceive();  // サーブレシーブ待機へ
            ChangeActionReceive();   // サーブレシーブ動作へ / レシーブ動作へ
            ChangeActionServe();     // サーブ動作へ
        }

        // Exactly one action method runs per frame. STANDBY_SERVE_RECEIVE has no case and does
        // nothing.
        switch (actionType)
        {
            case ActionType.NONE:
                ActionMoveStartPos();
                break;
            case ActionType.STANDBY:
                ActionStandby();
                break;
            case ActionType.SERVE:
                ActionServe();
                break;
            case ActionType.AFTER_SERVE:
                ActionAfterServe();
                break;
            case ActionType.PREPARE_RECEIVE:
                ActionPrepareReceive();
                break;
            case ActionType.RECEIVE:
                ActionReceive();
                break;
            case ActionType.SOON_AFTER_RECEIVE:
                ActionSoonAfterReceive();
                break;
            case ActionType.AFTER_RECEIVE:
                ActionAfterReceive();
                break;
            case ActionType.WAIT_SERVE_RECEIVE:
                ActionWaitServeReceive();
                break;


            default:
                break;
        }

        // Keeps the racket on its own side: z may not drop below the net z plus 0.75 of the racket
        // collider depth. Mathf.Clamp tests the lower bound first, so a position past it is set to
        // that bound.
        myRacket.transform.SetPositionZ(Mathf.Clamp(myRacket.transform.position.z, netPos [CPU_NO].z + myRacket.SizeRacketCol.z*0.75f, myRacket.transform.position.z));

        // The caller receives the smash decision as an int on every call.
        return (int)smashState;
    }

    /// <summary>
    /// 行動前動作
    /// </summary>
    private void InitAction() {
        
        // 更新
        if (!isInitData) {
            // Setup needs myRacket, courtSizeList and the net transform, so it runs here on the
            // first frame rather than in Init.
            Debug.Log("AI初期化");
            isInitData = true;
            racketNo        = myRacket.SelectNo;

            // ラケットパワーによる能力変化量計算
            // baseReceivePowerを基準とする
            float _coef = 1.0f;
            // Racket-power coefficient: below 1 it falls by half the shortfall, at or above 1 it
            // rises by a quarter of the excess. Power 0.8 gives 0.9 and a speed factor of 0.7/0.9
            // ≈ 0.78; power 1.2 gives 1.05 and about 0.67.
            if(GameDataParams.GetRacketData(racketNo).power[myRacket.ColorNo] < 1) {
                _coef -= (1-GameDataParams.GetRacketData(racketNo).power[myRacket.ColorNo])*0.5f;
            }
            else {
                _coef -= (1-GameDataParams.GetRacketData(racketNo).power[myRacket.ColorNo])*0.25f;
            }
            // Base and spread scale together, so the relative jitter stays the same. COMMON's 1.75
            // ± 0.225 with factor 0.78 becomes about 1.36 ± 0.175.
            strengthParameter.receiveSpeedSeed.baseValue *= baseReceivePower/_coef;
            strengthParameter.receiveSpeedSeed.flucValue *= baseReceivePower/_coef;


            // ネットの位置(自身に合わせる)
            standbyPos          = serveStandbyPos = baseServeStandbyPos = myRacket.transform.localPosition;
            // The local position read first is converted to world space through the racket's
            // parent, so all three rest positions start at the racket's world position.
            standbyPos = serveStandbyPos = baseServeStandbyPos = myRacket.transform.parent.TransformPoint(baseServeStandbyPos);

            // The CPU net point takes the net's world position with x moved by the CPU court
            // collider's center x. The rest positions then share that x, which centers the racket
            // across its court.
            netPos[CPU_NO]  = CAC.MFM.Net.position;
            netPos[CPU_NO].x += (courtSizeList[CPU_NO].center.x);
            standbyPos.x = baseServeStandbyPos.x = serveStandbyPos.x = netPos[CPU_NO].x;


            // Same derivation for the opponent's side. Serve and receive targets are measured from
            // this point.
            netPos[PLAYER_NO]  = CAC.MFM.Net.position;
            netPos[PLAYER_NO].x += (courtSizeList[PLAYER_NO].center.x);
        }
    }

    /// <summary>
    /// バウンドが2回以上したか / ボールが台から落ちたか
    /// </summary>
    private bool CheckTwoBoundOrFellFromDesk() {
        // The rally counts as over when the ball has bounced twice or has dropped more than 0.3
        // below the net height.
        if (ball.BoundCnt >= 2 || ball.transform.position.y < netPos[CPU_NO].y - 0.3f) {
            // The reset happens once. Later frames in NONE skip it, so the fixed 0.5 s delay is
            // not restarted while the ball stays down.
            if (actionType != ActionType.NONE) {
                actionType          = ActionType.NONE;
                // Eases from the current position. The delay is then set to a fixed value rather
                // than drawn at random.
                UpdateMoveData(myRacket.transform.position, false);
                moveDelayTime       = 0.5f;
                ClearGizmoPos();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// サーブ・レシーブ行動へ変更かどうかを判定
    /// </summary>
    private void ChangeActionWaitServeReceive() {
        // Fires when the opponent is serving and the CPU is not already waiting. The racket keeps
        // its current position as receiveStandbyPos until the serve is read.
        if (playerRacket.IsServe && actionType != ActionType.WAIT_SERVE_RECEIVE) {
            Debug.Log("サーブレシーブ待ちに移行");
            actionType      = ActionType.WAIT_SERVE_RECEIVE;
            ClearGizmoPos();
            receiveStandbyPos = myRacket.transform.position;
            UpdateMoveData(myRacket.transform.position, false);
        }
    }

    
    /// <summary>
    /// サーブ行動へ変更かどうかを判定
    /// </summary>
    private void ChangeActionServe() {
        // Fires when the racket reports serving and the state is not yet SERVE.
        if (myRacket.IsServe && actionType != ActionType.SERVE) {  // サーブ時
            Debug.Log("サーブ動作に移行");
            actionType      = ActionType.SERVE;

            // Both the tactics roll and a STRONG or higher level are needed, and the roll is taken
            // every time.
            isQuickServe    = IsPerCheck(aiTacticsParameter.quickServePer) && aiStrength >= AiStrength.STRONG;
            if (isQuickServe) {
                moveSpeedMag = 5f;
            }
            else {
                moveSpeedMag = 1f;
            }
            
            // サーブ構え位置の設定
            serveStandbyPos = myRacket.transform.position;

            // The serve spot moves a quarter court width sideways from the current position.
            // Multiplying by forward.z flips the direction with the side the racket faces.
            if (myRacket.ServePos == Racket.ServePosType.RIGHT) {        // サーブ時 右
                serveStandbyPos.x += (courtSizeList[CPU_NO].size.x * 0.25f * myRacket.transform.forward.z);
            }
            else {                      // サーブ時 左
                serveStandbyPos.x -= (courtSizeList[CPU_NO].size.x * 0.25f * myRacket.transform.forward.z);
            }

            // Random spread of up to a quarter width, scaled by servePosRange. NOOB's 0 keeps the
            // spot exact, and GIVE_UP_NOW's 1 allows the full quarter.
            float _offset = UnityEngine.Random.Range(-courtSizeList[CPU_NO].size.x * 0.25f, courtSizeList[CPU_NO].size.x * 0.25f);
            serveStandbyPos.x += (_offset * strengthParameter.servePosRange);
            
            // サーブターゲット位置の設定
            serveTargetPos = serveStandbyPos;
            if (myRacket.ServePos == Racket.ServePosType.RIGHT) {        //サーブ時 右
                // The target x starts from the serve spot, crosses a quarter of the opponent width
                // the other way, and adds a random quarter-width offset scaled by
                // serveTargetRange.x.
                serveTargetPos.x += (-(courtSizeList[PLAYER_NO].size.x * 0.25f * myRacket.transform.forward.z) + UnityEngine.Random.Range(-courtSizeList[PLAYER_NO].size.x * 0.25f, courtSizeList[PLAYER_NO].size.x * 0.25f) * strengthParameter.serveTargetRange.x);

                // Two rolls: the outside roll uses aimOutSideServePer, then the inside roll uses
                // outside plus inside. With TECHNIC's 30 and 30, the second roll passes 60% of the
                // time and replaces any outside target with the net center x.
                int _aim = aiTacticsParameter.aimOutSideServePer;
                if (IsPerCheck(_aim))          serveTargetPos.x = netPos[PLAYER_NO].x - courtSizeList[PLAYER_NO].size.x * 0.5f * myRacket.transform.forward.z;        // アウト
                    // Runs whether or not the outside roll passed, because the if above covers
                    // only one statement.
                    _aim += aiTacticsParameter.aimInSideServePer;
                if (IsPerCheck(_aim))          serveTargetPos.x = netPos[PLAYER_NO].x;                   // インサイド
            }
            else {                      // サーブ時 左
                // Mirror of the right-side case, with the quarter-width crossing in the other
                // direction.
                serveTargetPos.x += ( courtSizeList[PLAYER_NO].size.x * 0.25f * myRacket.transform.forward.z + UnityEngine.Random.Range(-courtSizeList[PLAYER_NO].size.x * 0.25f, courtSizeList[PLAYER_NO].size.x * 0.25f) * strengthParameter.serveTargetRange.x);

                int _aim = aiTacticsParameter.aimOutSideServePer;
                if (IsPerCheck(_aim))          serveTargetPos.x = netPos[PLAYER_NO].x + courtSizeList[PLAYER_NO].size.x * 0.5f * myRacket.transform.forward.z;        // アウト
                    _aim += aiTacticsParameter.aimInSideServePer;
                if (IsPerCheck(_aim))          serveTargetPos.x = netPos[PLAYER_NO].x;                   // インサイド

            }
            // Moves the target one full opponent court depth toward lower z, onto the opponent's
            // half.
            serveTargetPos.z -= (courtSizeList[PLAYER_NO].size.z);



            // Serve state restarts here, so a repeated serve turn begins again from the
            // walk-to-spot step.
            serveSpeed      = baseServeSeppd;
            serveWait       = RandomValue(serveWaitSeed);
            isCanServe      = false;
            isServeStandby  = false;
            isToss          = false;
            UpdateMoveData(myRacket.transform.position, false);

            Debug.Log("myRacket.transform.position( "+myRacket.transform.position.x+" , "+myRacket.transform.position.y+" , "+myRacket.transform.position.z+" )");
        }
    }
    
    /// <summary>
    /// レシーブ行動へ変更かどうかを判定
    /// </summary>
    private void ChangeActionReceive() {
        // Switches to PREPARE_RECEIVE once receiving is enabled and the opponent is not serving.
        // Being in PREPARE_RECEIVE or RECEIVE blocks re-entry, so a receive in progress is not
        // restarted.
        if (!playerRacket.IsServe && myRacket.IsReceiveEnable && (actionType != ActionType.PREPARE_RECEIVE && actionType != ActionType.RECEIVE)) {         // サーブ後からレシーブ可能になった時 or どっちでもないとき

            Debug.Log("レシーブ動作へ移行");

            actionType              = ActionType.PREPARE_RECEIVE;
            // Each forecast must be taken again for the new incoming ball.
            for (int i = 0; i < isSeekBallDropPos.Length; i++) {
                isSeekBallDropPos[i] = false;
            }
            // The first forecast waits this long after receiving is enabled, and the smash flag is
            // read now, while the ball is on its way.
            seekBallDropPosInterval = myRacket.REVERBERATION_TIME;
            afterReceiveInterval    = myRacket.REVERBERATION_TIME;
            isOutBall               = false;
            isReceiveShot           = false;
            isSmashBall             = ball.IsSmash;
            ClearGizmoPos();
        }
    }

    /// <summary>
    /// 動作初期位置に移動
    /// </summary>
    private void ActionMoveStartPos() {
        // Returns to standbyPos at twice moveSpeed after any delay. moveTime gains deltaTime *
        // speed / distance, so a 1.2 unit trip at speed 1.2 takes 0.5 s.
        if (moveDelayTime <= 0) {
            moveTime += Time.deltaTime * (moveSpeed*2) / (moveStartPos - standbyPos).magnitude;
            moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
            myRacket.transform.SetPosition(
                Mathf.Lerp(moveStartPos.x, standbyPos.x, moveTimeTemp),
                standbyPos.y,
                Mathf.Lerp(moveStartPos.z, standbyPos.z, moveTimeTemp)
            );
        }
        else {
            moveDelayTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 待機動作
    /// </summary>
    private void ActionStandby() {
        // Same ease at the normal moveSpeed; with COMMON's 1.2, a 1.2 unit trip takes 1 s.
        if (moveDelayTime <= 0) {
            moveTime += Time.deltaTime * moveSpeed / (moveStartPos - standbyPos).magnitude;
            moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
            myRacket.transform.SetPosition(
                Mathf.Lerp(moveStartPos.x, standbyPos.x, moveTimeTemp),
                standbyPos.y,
                Mathf.Lerp(moveStartPos.z, standbyPos.z, moveTimeTemp)
            );
        }
        else {
            moveDelayTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 指定の位置をラケットサイズ分位置補正
    /// </summary>
    private Vector3 PosCorrByRacketSize(Vector3 _pos) {
        return _pos;
    }

    /// <summary>
    /// サーブアニメーション
    /// </summary>
    private void ActionServe() {
        // Serve sequence: walk to the serve spot, wait serveWait, step back by the approach
        // distance, wait for the toss, line up behind the ball on the target line, then swing when
        // the ball falls low enough.
        if (isCanServe) {
            // By the time isCanServe is set, serveWait has already run out, so the swing starts at
            // once.
            if (serveWait <= 0) {

                // The swing rate does not depend on distance: moveTime rises by serveSpeed per
                // second, so the swing ends in about 0.29 s at 3.5.
                moveTime += Time.deltaTime * serveSpeed;
                moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
                myRacket.transform.SetPosition(
                    Mathf.Lerp(moveStartPos.x, serveAfterPos.x, moveTimeTemp),
                    standbyPos.y,
                    Mathf.Lerp(moveStartPos.z, serveAfterPos.z, moveTimeTemp)
                );

                // ボールを打った時
                if (!myRacket.IsServe) {
                    // Contact: the racket no longer reports serving, so the rest of the
                    // follow-through runs in AFTER_SERVE from the current point.
                    actionType          = ActionType.AFTER_SERVE;
                    UpdateMoveData(myRacket.transform.position, false);
                    return;
                }
                else if (moveTime >= 1 && myRacket.IsServe && !myRacket.IsToss) {
                    // The swing ended while still serving and with no ball tossed, so the sequence
                    // starts over from the walk-to-spot step with a fresh wait.
                    serveWait               = RandomValue(serveWaitSeed);
                    isCanServe              = false;
                    isServeStandby          = false;
                    isToss                  = false;
                    UpdateMoveData(myRacket.transform.position, false);
                }
            }
            else {
                serveWait -= Time.deltaTime;
            }
        }
        else {
            if (!isServeStandby) {
                // At the serve spot: wait out serveWait first, then move the spot back along the
                // facing direction by the approach distance (0.25) and enter standby.
                if (CalcManager.Length(serveStandbyPos, myRacket.transform.position) <= MOVE_CHECK_PRECISION) {
                    if(serveWait <= 0) {
                        serveStandbyPos.z       -= RandomValue(aiParameter.serveApproachDistanceSeed) * myRacket.transform.forward.z;

                        isServeStandby          = true;
                        UpdateMoveData(myRacket.transform.position, false);
                    }
                    else {
                        serveWait -= Time.deltaTime;
                    }
                    // Returning here holds the racket still while it is at the spot.
                    return;
                }
            }
            else {
                if (myRacket.IsToss) {
                    if (!isToss) {
                        // First toss frame: fix the height threshold and the line-up point.
                        isToss              = true;
                        
                        Debug.Log("トスした");

                        // Quick serves use baseServeTiming alone. Other serves add 0.25 plus up to
                        // ±0.1, so the swing waits for a lower ball.
                        serveHeightTiming       = baseServeTiming;
                        if(!isQuickServe) {
                            serveHeightTiming        += 0.25f;
                            serveHeightTiming       += UnityEngine.Random.Range(-0.1f, 0.1f);
                        }
                            
                        // Stands behind the ball on the line from the target through the ball, at
                        // the approach distance plus the current z gap between ball and racket. y
                        // stays at rest height.
                        serveStandbyPos         = ball.transform.position - ((serveTargetPos - ball.transform.position).normalized * (RandomValue(aiParameter.serveApproachDistanceSeed) + Mathf.Abs(ball.transform.position.z - myRacket.transform.position.z)));
                        serveStandbyPos.y       = standbyPos.y;
                        UpdateMoveData(myRacket.transform.position, false);
                    }
                    else {
                        // Once lined up, a quick serve swings as soon as the ball is below the
                        // threshold; a normal serve also needs the ball to be falling.
                        if (CalcManager.Length(serveStandbyPos, myRacket.transform.position) <= MOVE_CHECK_PRECISION) {
                            // ボールになじませる
                            if ((isQuickServe && ball.transform.position.y < myRacket.CheckPoint.transform.position.y + serveHeightTiming) ||
                                (!isQuickServe && ball.transform.position.y < myRacket.CheckPoint.transform.position.y + serveHeightTiming && ball.Rigid.velocity.y < 0)) {
                                isCanServe          = true;
                                // The swing ends past the ball toward the target, by the swing
                                // distance of 0.25.
                                serveAfterPos       = ball.transform.position + ((serveTargetPos - ball.transform.position).normalized * RandomValue(aiParameter.serveSwingDistanceSeed));
                                serveAfterPos.y     = standbyPos.y;
                                AddGizmoPos(serveAfterPos, ColorPalet.blue, GIZMO_TYPE.WIRE_CUBE, 0.1f);
                                UpdateMoveData(myRacket.transform.position, false);
                            }
                            // Holds position while lined up, so the ease below runs only while the
                            // racket is still approaching.
                            return;
                        }
                    }
                }
            }

            // Approach ease toward serveStandbyPos. moveSpeedMag 5 makes a quick serve approach
            // five times faster.
            moveTime += Time.deltaTime * moveSpeed / (moveStartPos - serveStandbyPos).magnitude * moveSpeedMag;
            moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
                myRacket.transform.SetPosition(
                    Mathf.Lerp(moveStartPos.x, serveStandbyPos.x, moveTimeTemp),
                    standbyPos.y,
                    Mathf.Lerp(moveStartPos.z, serveStandbyPos.z, moveTimeTemp)
                );
        }
    }

    /// <summary>
    /// サーブ動作 - スイング後動作
    /// </summary>
    private void ActionAfterServe() {
        // Continues the swing to serveAfterPos, then goes to STANDBY with a random delay before
        // returning to standbyPos.
        if (CalcManager.Length(serveAfterPos, myRacket.transform.position) >= MOVE_CHECK_PRECISION) {
            moveTime += Time.deltaTime * serveSpeed;
            moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
            myRacket.transform.SetPosition(
                Mathf.Lerp(moveStartPos.x, serveAfterPos.x, moveTimeTemp),
                standbyPos.y,
                Mathf.Lerp(moveStartPos.z, serveAfterPos.z, moveTimeTemp)
            );
        }
        else if(actionType != ActionType.STANDBY) {
            actionType          = ActionType.STANDBY;
            UpdateMoveData(myRacket.transform.position, true);
        }
    }

    /// <summary>
    /// レシーブ前動作
    /// </summary>
    private void ActionPrepareReceive() {
        // Three cases: an out ball (retreat), a serve not yet forecast (read the drop point once
        // after the wait), and otherwise track the ball and swing.
        if (isOutBall) {
            // The ball is judged out, so the racket goes home at double speed and lets it pass.
            if (moveDelayTime <= 0) {
                moveTime += Time.deltaTime * (moveSpeed*2) / (moveStartPos - standbyPos).magnitude;
                moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
                myRacket.transform.SetPosition(
                    Mathf.Lerp(moveStartPos.x, standbyPos.x, moveTimeTemp),
                    standbyPos.y,
                    Mathf.Lerp(moveStartPos.z, standbyPos.z, moveTimeTemp)
                );
            }
            else {
                moveDelayTime -= Time.deltaTime;
            }
        }
        else if (ball.BoundCnt == 0 && !isSeekBallDropPos[(int)BallType.SERVE]) {                             // まだバウンドしていないとき
            // サーブボールを取り終わるまで待つ
            if (seekBallDropPosInterval > 0) {
                seekBallDropPosInterval -= Time.deltaTime;
            }
            else {
                // Reads the ball's forecast once. An out forecast sets isOutBall; otherwise the
                // target and standby points are planned from it.
                ballBoundPos[(int)BallType.SERVE]              = ball.ForecastDropPos;
  
                if (CheckOutBall(ballBoundPos[(int)BallType.SERVE])) {
                    Debug.Log("プレイヤーのボールがアウトボール : "+ballBoundPos[(int)BallType.SERVE]);
                    isOutBall               = true;
                }
                else {
                    SeekReceiveTargetPos(ballBoundPos[(int)BallType.SERVE]);
                }
                // A random delay comes with the new ease in both cases.
                UpdateMoveData(myRacket.transform.position, true);
                isSeekBallDropPos[(int)BallType.SERVE]    = true;
            }
        }
        else {
            // A net touch changes the ball's path, so the forecast is taken again, once, after it.
            if (ball.IsNet && !isSeekBallDropPos[(int)BallType.NET_HIT]) {
                ballBoundPos[(int)BallType.NET_HIT]              = ball.ForecastDropPos;
  
                if (CheckOutBall(ballBoundPos[(int)BallType.NET_HIT])) {
                    Debug.Log("プレイヤーのボールがアウトボール : "+ballBoundPos[(int)BallType.NET_HIT]);
                    isOutBall               = true;
                }
                else {
                    SeekReceiveTargetPos(ballBoundPos[(int)BallType.NET_HIT]);
                }
                UpdateMoveData(myRacket.transform.position, true);
                isSeekBallDropPos[(int)BallType.NET_HIT]    = true;
            }

            // 移動しながら返球
            if(CheckReceiveWhileMoving())      ChangeReceiveAction();

            // 返球動作中に移動
            if (CalcManager.Length(receiveStandbyPos, myRacket.transform.position) > MOVE_CHECK_PRECISION) {
                // Approaches the standby point after the delay, and keeps easing until within 0.1
                // of it.
                if (moveDelayTime <= 0) {
                    moveTime += Time.deltaTime * moveSpeed / (moveStartPos - receiveStandbyPos).magnitude;
                    moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
                    myRacket.transform.SetPosition(
                        Mathf.Lerp(moveStartPos.x, receiveStandbyPos.x, moveTimeTemp),
                        standbyPos.y,
                        Mathf.Lerp(moveStartPos.z, receiveStandbyPos.z, moveTimeTemp)
                    );
                }
                else {
                    moveDelayTime -= Time.deltaTime;
                }
            }

            // 返球判定
            if (CheckCanShot()) {
                // CheckCanShot can start the swing here even if the approach has not finished.
                ChangeReceiveAction();
            }
        }
    }

    /// <summary>
    /// レシーブアニメーション
    /// </summary>
    private void ActionReceive() {
        // The receive swing is linear, not eased, and its rate comes from SeekReceiveSpeed.
        moveTime += Time.deltaTime * receiveSpeed;
        moveTimeTemp = Mathf.Min(moveTime, 1);
        myRacket.transform.SetPosition(
            Mathf.Lerp(moveStartPos.x, receiveAfterPos.x, moveTimeTemp),
            standbyPos.y,
            Mathf.Lerp(moveStartPos.z, receiveAfterPos.z, moveTimeTemp)
        );

        // After contact the racket reports receiving disabled, and a short follow-through runs
        // half a unit along the ball-to-target direction.
        if (!myRacket.IsReceiveEnable) {
            Debug.Log("レシーブ直後動作へ移行");
            actionType          = ActionType.SOON_AFTER_RECEIVE;
            moveTime            = 0.1f;
            receiveAfterPos     = myRacket.transform.position + ((receiveTargetPos - ball.transform.position).normalized * (0.5f));
            receiveAfterPos.y   = standbyPos.y;
            UpdateMoveData(myRacket.transform.position, false);
        }
    }

    /// <summary>
    /// レシーブ後動作
    /// </summary>
    private void ActionSoonAfterReceive() {
        // Finishes the follow-through at receiveSpeed, then hands over to AFTER_RECEIVE without a
        // delay.
        if (CalcManager.Length(receiveAfterPos, myRacket.transform.position) >= MOVE_CHECK_PRECISION) {
            moveTime += Time.deltaTime * receiveSpeed;
            moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
            myRacket.transform.SetPosition(
                Mathf.Lerp(moveStartPos.x, receiveAfterPos.x, moveTimeTemp),
                standbyPos.y,
                Mathf.Lerp(moveStartPos.z, receiveAfterPos.z, moveTimeTemp)
            );
        }
        else if(actionType != ActionType.AFTER_RECEIVE) {
            actionType          = ActionType.AFTER_RECEIVE;
            UpdateMoveData(myRacket.transform.position, false);
        }
    }

    /// <summary>
    /// レシーブ後動作
    /// </summary>
    private void ActionAfterReceive() {
        // Compares against receiveAfterPos while easing toward standbyPos. Once within 0.1,
        // STANDBY takes over with a random delay.
        if (CalcManager.Length(receiveAfterPos, myRacket.transform.position) >= MOVE_CHECK_PRECISION) {
            if (moveDelayTime <= 0) {
                moveTime += Time.deltaTime * moveSpeed / (moveStartPos - standbyPos).magnitude;
                moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
                myRacket.transform.SetPosition(
                    Mathf.Lerp(moveStartPos.x, standbyPos.x, moveTimeTemp),
                    standbyPos.y,
                    Mathf.Lerp(moveStartPos.z, standbyPos.z, moveTimeTemp)
                );
            }
            else {
                moveDelayTime -= Time.deltaTime;
            }
        }
        else if(actionType != ActionType.STANDBY) {
            actionType          = ActionType.STANDBY;
            UpdateMoveData(myRacket.transform.position, true);
        }
    }

    /// <summary>
    /// サーブ・レシーブ待ち動作
    /// </summary>
    private void ActionWaitServeReceive() {
        // Eases to receiveStandbyPos after any delay while waiting for the opponent's serve.
        if (moveDelayTime <= 0) {
            moveTime += Time.deltaTime * moveSpeed / (moveStartPos - receiveStandbyPos).magnitude;
            moveTimeTemp = moveAnimationCurve.Evaluate(Mathf.Min(moveTime, 1));
            myRacket.transform.SetPosition(
                Mathf.Lerp(moveStartPos.x, receiveStandbyPos.x, moveTimeTemp),
                standbyPos.y,
                Mathf.Lerp(moveStartPos.z, receiveStandbyPos.z, moveTimeTemp)
            );
        }
        else {
            moveDelayTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 返球可能かどうか (移動しながら)
    /// </summary>
    private bool CheckReceiveWhileMoving() {
        // ボール受け可能かどうかを管理
        if (!myRacket.IsReceiveEnable)    return true;

        // ボールを返球可能かどうかを判定
        if (CheckCanShot())    return true;

        // ボールをまだ返せないが,ボールが進行方向と逆にはないか
        if (ball.transform.position.z > myRacket.transform.position.z) {
            // 現在位置にレシーブができる位置を持ってくる
            hitAreaDataTemp = myRacket.CheckHitAreaData(myRacket.transform.localPosition, ball.transform.position.x);
            // Returns true when receiving is already disabled or CheckCanShot passes. Failing
            // those, it also returns true when the ball has passed the racket in z and lies within
            // 1.5 hit-area widths sideways of the nearest hit area.
            checkCanShotPos = hitAreaDataTemp.pos;
            
            if (Mathf.Abs(ball.transform.position.x - checkCanShotPos.x) <= hitAreaDataTemp.size.x * 1.5f) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 返球動作へ移行
    /// </summary>
    private void ChangeReceiveAction() {
        // The roll order sets the priority: the miss roll first gives NOT, then the smash roll
        // gives CONFIRM, else DEFAULT. With smashPre at 0 in every table row, the result as
        // configured is NOT or DEFAULT.
        actionType      = ActionType.RECEIVE;

        if (IsPerCheck(strengthParameter.smashMissPre)) {
            smashState = Racket.SmashState.NOT;
        }
        else if (IsPerCheck(strengthParameter.smashPre)) {
            smashState = Racket.SmashState.CONFIRM;
        }
        else {
            smashState = Racket.SmashState.DEFAULT;
        }

        isReceiveShot   = true;
        // Hit area for the ball's current x, computed from the racket's local position.
        hitAreaData = myRacket.CheckHitAreaData(myRacket.transform.localPosition, ball.transform.position.x);
        // When the ball lies behind the racket relative to its facing, the swing goes from the
        // racket toward the target by the swing distance. Otherwise it runs along the
        // ball-to-target direction for the racket-to-ball distance plus the swing distance,
        // carrying through the ball.
        if (Mathf.Sign(ball.transform.position.z-myRacket.transform.position.z) == -Mathf.Sign(myRacket.transform.forward.z)) {
            receiveAfterPos = myRacket.transform.position + ((receiveTargetPos - myRacket.transform.position).normalized * (RandomValue(aiParameter.receiveSwingDistanceSeed)));
        }
        else {
            receiveAfterPos = myRacket.transform.position + ((receiveTargetPos - ball.transform.position).normalized * (CalcManager.Length(myRacket.transform.position, ball.transform.position) + RandomValue(aiParameter.receiveSwingDistanceSeed)) );
        }
        receiveAfterPos.y   = standbyPos.y;

        // A ball whose peak is at least 1 above the net may trigger the miss roll. The speed is
        // then taken from a span of the full CPU plus opponent court depth instead of the real
        // gap.
        if (CheckMissBall(1f)) {
            receiveSpeed        = SeekReceiveSpeed(netPos[CPU_NO] + Vector3.back * courtSizeList[CPU_NO].size.z, netPos[CPU_NO] + Vector3.forward * courtSizeList[PLAYER_NO].size.z);     // わざとミスになるようにしている
        }
        else {
            // Normal case: the speed comes from the z gap between target and ball.
            receiveSpeed        = SeekReceiveSpeed(receiveTargetPos, ball.transform.position);
        }
        // The swing starts from where the racket is now, with no delay.
        UpdateMoveData(myRacket.transform.position, false);
        AddGizmoPos(receiveAfterPos, ColorPalet.blue, GIZMO_TYPE.WIRE_SPHERE, 0.1f);

    }

    /// <summary>
    /// 返球可能かどうか
    /// </summary>
    private bool CheckCanShot() {

        // 機体の後ろに来たら返球しない
        if (ball.transform.position.z < netPos[CPU_NO].z) {
            // A ball at lower z than the CPU net is still on the opponent's side.
            return false;
        }

        // 返しが可能かどうか チェック位置で判定
        if (ball.BoundCnt == 0 && ball.IsCheckServe) {
            // An unbounced serve flagged for the check point may not be returned yet.
            return false;
        }

        hitAreaDataTemp = myRacket.CheckHitAreaData(myRacket.transform.localPosition, ball.transform.position.x);
        checkCanShotPos = hitAreaDataTemp.pos;

        // Yaw angles from the hit area to the target and to the ball. Both get the same +360,
        // %360, -180 shift, so the test compares their difference: the ball must lie within 20° of
        // the target direction.
        float angleTarget   = (CalcManager.Rot(receiveTargetPos - checkCanShotPos, CalcManager.AXIS.Y, true)+360)%360 - 180;
        float angleBall     = (CalcManager.Rot(ball.transform.position - checkCanShotPos, CalcManager.AXIS.Y, true)+360)%360 - 180;
        if (Mathf.Abs(angleBall-angleTarget) <= 20) {
            // The ball must also be within twice the racket collider depth, in z, of the hit area.
            if (Mathf.Abs(ball.transform.position.z - checkCanShotPos.z) <= myRacket.SizeRacketCol.z * 2) {
                Debug.Log("ボールを返球可能");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// アウトボールかどうか判定
    /// </summary>
    private bool CheckOutBall(Vector3 _checkPos) {
        // Out when the point is beyond the back line or before the net in z, or past either
        // sideline, with two ball sizes of slack on the back and side lines. With width 1.5 and
        // ball size 0.02, points at least 0.79 from the net x on either side count as out.
        if (_checkPos.z > netPos[CPU_NO].z + courtSizeList[CPU_NO].size.z + ball.BallSize * 2 ||
            _checkPos.z < netPos[CPU_NO].z ||
            _checkPos.x >= netPos[CPU_NO].x + courtSizeList[CPU_NO].size.x * 0.5f + ball.BallSize * 2 ||
            _checkPos.x <= netPos[CPU_NO].x - (courtSizeList[CPU_NO].size.x * 0.5f + ball.BallSize * 2)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 動作データ更新
    /// </summary>
    private void UpdateMoveData(Vector3 _racketPos, bool _moveDelay = false) {
        // Every phase change resets progress and the start point. The delay is drawn again only
        // when asked; otherwise the remaining delay is kept.
        moveTime            = 0;
        moveStartPos        = _racketPos;

        if (_moveDelay) {
            moveDelayTime       = RandomValue(strengthParameter.moveDelayTime);
        }
    }

    /// <summary>
    /// レシーブ返球時の構え位置の算出
    /// </summary>
    private Vector3 SeekReceiveStandbyPos(Vector3 _predictionPos, Vector3 _targetPos, bool _miss = false) {

        // With BALL_MAGNITUDE_CORR at 0, this and the velocity term below add nothing.
        _predictionPos      += (ball.Rigid.velocity * BALL_MAGNITUDE_CORR);

        hitAreaData = myRacket.CheckHitAreaData(myRacket.transform.parent.InverseTransformPoint(_predictionPos), ball.transform.position.x);
        // Pushes the predicted x further away from the nearest hit area's x by half their gap; a
        // predicted x of 0.3 with a hit-area x of 0.2 gives 0.35.
        _predictionPos.x += (_predictionPos.x - hitAreaData.pos.x) * 0.5f;

        Vector3 _velocity   = (_predictionPos - _targetPos).normalized;
        // Steps back from the prediction, away from the target, by the receive approach distance
        // of 0.75, then drops to rest height.
        Vector3 _afterPos = _predictionPos + _velocity.normalized * (ball.Rigid.velocity.magnitude * BALL_MAGNITUDE_CORR + RandomValue(aiParameter.receiveApproachDistanceSeed));

        _afterPos.y      = standbyPos.y;
        return _afterPos;
    }

    /// <summary>
    /// レシーブ返球時のターゲット位置割り出し
    /// </summary>
    private void SeekReceiveTargetPos(Vector3 _predictionPos) {
        // The target starts at the opponent's net point (the net position with the court center
        // x).
        receiveTargetPos    = netPos[PLAYER_NO];

        // Rolls run in order and stop at the first success, so later aims only get the remaining
        // share. For TECHNIC that is space 15%, then diagonal 70% of 85% = 59.5% when the landing
        // point is off-center.
        if (IsPerCheck(aiTacticsParameter.aimSpaceReceivePer)) {
            // Space: 0.4 width toward the side away from the opponent racket, judged from the
            // court collider's position.
            receiveTargetPos.x  += courtSizeList[PLAYER_NO].size.x * 0.4f * Mathf.Sign(courtSizeList[PLAYER_NO].transform.position.x - playerRacket.transform.position.x);
            Debug.Log("スペースを狙う");
        }
        else if (IsPerCheck(aiTacticsParameter.aimDiagonalReceivedPer) && Mathf.Abs(_predictionPos.x - netPos[CPU_NO].x) >= courtSizeList[CPU_NO].size.x * 0.25f) {
            // Diagonal is tried only when the landing point is at least a quarter width from the
            // CPU center, and the target mirrors that offset. A landing 0.6 of a half-width to one
            // side aims 0.3 widths to the other side.
            receiveTargetPos.x  -= courtSizeList[PLAYER_NO].size.x * 0.5f * ((_predictionPos.x-netPos[CPU_NO].x)/(courtSizeList[CPU_NO].size.x * 0.5f));
            Debug.Log("対角線を狙う");
        }
        else if (IsPerCheck(aiTacticsParameter.aimCenterReceivePer)) {
            // Center uses the court collider's x directly.
            receiveTargetPos.x = courtSizeList[PLAYER_NO].transform.position.x;
            Debug.Log("中央を狙う");
        }
        else if (IsPerCheck(aiTacticsParameter.aimEdgeReceivePer)) {
            // Edge: 0.45 width, with the side chosen from standbyPos compared with
            // serveStandbyPos.
            receiveTargetPos.x  += courtSizeList[PLAYER_NO].size.x * 0.45f * Mathf.Sign(standbyPos.x - serveStandbyPos.x);
            Debug.Log("エッジレシーブを狙う");
        }
        else {
            // Default: a random side offset within ±width*receiveTargetRange.x/2, for example
            // ±0.15 widths at COMMON (0.3).
            receiveTargetPos.x  += UnityEngine.Random.Range(-courtSizeList[PLAYER_NO].size.x * strengthParameter.receiveTargetRange.x * 0.5f, courtSizeList[PLAYER_NO].size.x * strengthParameter.receiveTargetRange.x * 0.5f);
            Debug.Log("通常レシーブ コートサイズ");
        }

        // A second, independent center roll fixes the depth at half the opponent court. Otherwise
        // up to depth*receiveTargetRange.z/2 more is added toward the back.
        if (IsPerCheck(aiTacticsParameter.aimCenterReceivePer)) {
            receiveTargetPos.z  -= courtSizeList[PLAYER_NO].size.z * 0.5f;
        }
        else {
            receiveTargetPos.z  -= (courtSizeList[PLAYER_NO].size.z * 0.5f + UnityEngine.Random.Range(0, courtSizeList[PLAYER_NO].size.z * strengthParameter.receiveTargetRange.z * 0.5f));
        }

        // For smash balls the target x is rebuilt from the net center: one full width out on a
        // miss roll, a quarter width otherwise. The previous offset times a blur drawn from
        // receiveSmashBallBlur is added; for NOOB that blur is 2.5 to 7.5.
        if (isSmashBall) {
            // スマッシュ炸裂球はブレを大きく
            if (IsPerCheck(strengthParameter.smashBallReceiveMissPer)) {
                receiveTargetPos.x  = netPos[PLAYER_NO].x + courtSizeList[PLAYER_NO].size.x * 1.0f * Mathf.Sign(receiveTargetPos.x - netPos[PLAYER_NO].x) + (receiveTargetPos.x - netPos[PLAYER_NO].x) * RandomValue(strengthParameter.receiveSmashBallBlur);
            }
            else {
                receiveTargetPos.x  = netPos[PLAYER_NO].x + courtSizeList[PLAYER_NO].size.x * 0.25f * Mathf.Sign(receiveTargetPos.x - netPos[PLAYER_NO].x) + (receiveTargetPos.x - netPos[PLAYER_NO].x) * RandomValue(strengthParameter.receiveSmashBallBlur);
            }
        }

        // A DROP super shot may send the racket straight to the forecast drop point.
        if (ball.IsSuper && ball.CheckSuperShotType(GameDataParams.SuperShotType.DROP) && IsPerCheck(strengthParameter.receiveDropShotPer)) {
            receiveStandbyPos            = ball.ForecastDropPos;
        }
        else if (CheckMissBall(2.0f)) {
            receiveStandbyPos    = SeekReceiveStandbyPos(_predictionPos, receiveTargetPos, true);
        }
        else {
            receiveStandbyPos    = SeekReceiveStandbyPos(_predictionPos, receiveTargetPos);
        }


        AddGizmoPos(receiveStandbyPos, ColorPalet.red, GIZMO_TYPE.WIRE_SPHERE, 0.5f);
        AddGizmoPos(receiveTargetPos, ColorPalet.red, GIZMO_TYPE.WIRE_SPHERE, 0.5f);
    }

    /// <summary>
    /// レシーブをするときのスピード割り出し
    /// </summary>
    private float SeekReceiveSpeed(Vector3 _targetPos, Vector3 _ballPos) {
        // Swing rate = random receive seed × z gap × 2 × a random factor from 1 up to 1.25 × (the
        // ball's z distance from the CPU net ÷ CPU court depth). A seed of 1.36, a gap of 2 and a
        // ball at full depth give 5.44 times a factor from 1 to 1.25.
        return (RandomValue(strengthParameter.receiveSpeedSeed)) * Mathf.Abs(_targetPos.z - _ballPos.z) * DISTANCE_MAGNITUDE_CORR * UnityEngine.Random.Range(1, Mathf.Abs(netPos[CPU_NO].z - _ballPos.z) * 1.25f / courtSizeList[CPU_NO].size.z);
    }

    /// <summary>
    /// レシーブ時にミスすべきかどうか
    /// </summary>
    private bool CheckMissBall(float _height = 2.0f) {
        // Peak height of the ball from its vertical speed, current height and gravity, stored in
        // TOP_POS.y.
        ballBoundPos[(int)BallType.TOP_POS].y      = CalcManager.GetVelocityTopPos(ball.Rigid.velocity.y, ball.transform.position.y, Physics.gravity.y, true);
        // A miss needs both a peak at least _height above the net and a passed receiveMissPer
        // roll.
        return ballBoundPos[(int)BallType.TOP_POS].y >= netPos[CPU_NO].y + _height && IsPerCheck(strengthParameter.receiveMissPer);
    }

    /// <summary>
    /// CPUの強さを取得
    /// </summary>
    public AiStrength GetStrength() {
        // Returns the level chosen by Init, including one picked from the network record.
        return aiStrength;
    }

    /// <summary>
    /// スーパーショットを行うか
    /// </summary>
    public bool CheckSuperShot() {
        // The same 0 to 99 roll as IsPerCheck, made against the copied strength values.
        return UnityEngine.Random.Range(0, 100) < strengthParameter.superShotPer;
    }

    /// <summary>
    /// スーパーショットに返球してくるか
    /// </summary>
    public bool CheckSuperShotReturn() {
        return UnityEngine.Random.Range(0, 100) < strengthParameter.superShotReturnPer;
    }

    
    /// <summary>
    /// スマッシュにレシーブ失敗するか
    /// </summary>
    public bool CheckSmashReceiveMissPre() {
        return UnityEngine.Random.Range(0, 100) < strengthParameter.smashReceiveMissPre;
    }

    /// <summary>
    /// Gizmos 座標追加
    /// </summary>
    private void AddGizmoPos(Vector3 _pos, Color _color, GIZMO_TYPE _type, float _size = 0.05f) {
    }
    /// <summary>
    /// Gizmos 座標追加
    /// </summary>
    private void AddGizmoPos(Vector3 _pos, Vector3 _pos2, float _size = 0.05f) {
    }
    private void ClearGizmoPos() {
        if (isShowGizmos) {
            mGizmoPos.Clear();
        }
    }

    void Update() {

    }

    /// <summary>
    /// 判定点表示
    /// </summary>
    void OnDrawGizmos()
    {
        // 再生中のみ
        if( !Application.isPlaying ){ return; }

        if (!isShowGizmos) {
            return;
        }
    }
}
