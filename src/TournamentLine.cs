/*
 * Draws one bracket cell of a tournament: it shows the two scores and lays highlight lines over
 * the winner's path. SetData copies the position, rotation and size of the chosen bracket segments
 * onto up to three highlight lines, tints them and, when animating, hides them at zero width.
 * StartLineAnimation then grows the lines one after another through iTween callbacks (SetValue
 * each frame, CompAnimation at the end) and fades the score texts in. Reset hides everything and
 * cancels a pending animation, so SetData must run again before the next StartLineAnimation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TournamentLine : MonoBehaviour {
	[SerializeField]
    [Header("１本目の線")]
    tk2dSlicedController[] firstLine;
    [SerializeField]
    [Header("２本目の線")]
    tk2dSlicedController[] secondLine;
    [SerializeField]
    [Header("３本目の線")]
    tk2dSlicedController thirdLine;
    [SerializeField]
    [Header("アニメーション線")]
    tk2dSlicedController[] animationLine;
    /// <summary>
    /// Full width of each highlight line, saved by SetData before the line is shrunk to zero, so
    /// SetValue can grow it back to this length.
    /// </summary>
    float[] animationLineLength;
    [SerializeField]
    [Header("得点")]
    TextMeshPro[] pointText;

    float animationTime;
    float animationDelayTime;
    int winPlayer;
    bool lineAnimation;
    /// <summary>
    /// Index of the highlight line currently growing; SetValue and CompAnimation both read it, and
    /// CompAnimation advances it.
    /// </summary>
    int animationNo;
    /// <summary>
    /// Scratch colour shared by SetData and StartLineAnimation for editing only the alpha of a text
    /// colour.
    /// </summary>
    Color colorTemp;

    /// <summary>
    /// Duration in seconds of one line's growth tween; the score fade uses half of it.
    /// </summary>
    float ANIMATION_TIME = 1.0f;

    Color32 defColor = new Color32(255, 234, 14, 255);
    Color32 ownColor = new Color32(0, 238, 11, 255);

    /// <summary>
    /// A negative score is shown as "-". _delay postpones the first line tween and the score fade.
    /// _playerWin picks the green colour instead of the yellow default for every highlight line.
    /// </summary>
    public void SetData(int _firstPersonPoint, int _secondPersonPoint , bool _animation,bool _playerWin,float _delay=0.0f){
        animationLineLength = new float[animationLine.Length];
        animationDelayTime = _delay;

        pointText[0].text = _firstPersonPoint>=0 ? _firstPersonPoint.ToString() : "-";
        pointText[1].text = _secondPersonPoint>=0 ? _secondPersonPoint.ToString() : "-";

        for (int i = 0; i < pointText.Length;i++){
            // When animating, the score texts start fully transparent and StartLineAnimation fades
            // them to alpha 1.
            if(_animation){
                colorTemp = pointText[i].color;
                colorTemp.a = 0.0f;
                pointText[i].color = colorTemp;
            }
            pointText[i].gameObject.SetActive(true);
        }

        
        // Index of the winning side's segments: 0 when the first score is strictly higher,
        // otherwise 1, so a tie such as 3 vs 3 picks side 1.
        winPlayer = (_firstPersonPoint > _secondPersonPoint) ? 0 : 1;

        animationNo = 0;
        if((firstLine.Length>0)&&(firstLine!=null)){
            animationLine[0].transform.SetPosition(firstLine[winPlayer].transform.position.x, firstLine[winPlayer].transform.position.y, animationLine[0].transform.position.z);
            animationLine[0].transform.rotation = firstLine[winPlayer].transform.rotation;
            animationLine[0].Dimensions = firstLine[winPlayer].Dimensions;
            // Widens the copy by half its height and doubles the height, e.g. dimensions (100, 10)
            // become (105, 20).
            animationLine[0].DimensionsX += animationLine[0].DimensionsY/2;
            animationLine[0].DimensionsY *= 2;
        }else{
            animationNo++;
        }
        if ((secondLine.Length > 0) && (secondLine != null)){
            animationLine[1].transform.SetPosition(secondLine[winPlayer].transform.position.x, secondLine[winPlayer].transform.position.y, animationLine[1].transform.position.z);
            animationLine[1].transform.rotation = secondLine[winPlayer].transform.rotation;
            animationLine[1].Dimensions = secondLine[winPlayer].Dimensions;
            animationLine[1].DimensionsX += animationLine[1].DimensionsY / 2;
            animationLine[1].DimensionsY *= 2;
        }

        if (thirdLine != null){
            animationLine[2].transform.SetPosition(thirdLine.transform.position.x, thirdLine.transform.position.y, animationLine[2].transform.position.z);
            animationLine[2].transform.rotation = thirdLine.transform.rotation;
            animationLine[2].Dimensions = thirdLine.Dimensions;
            animationLine[2].DimensionsX += thirdLine.DimensionsY / 2;
            animationLine[2].DimensionsY *= 2;
        }
        for (int i = 0; i < animationLine.Length; i++){
            if (animationLine[i] != null){
                if (!_animation){
                    animationLine[i].gameObject.SetActive(true);
                }else{
                    animationLine[i].gameObject.SetActive(false);
                    // Remembers the full width before collapsing it, so the grow tween has a
                    // target length.
                    animationLineLength[i] = animationLine[i].DimensionsX;
                    animationLine[i].DimensionsX = 0;
                }
                if (_playerWin){
                    animationLine[i].Color = ownColor;
                }else{
                    animationLine[i].Color = defColor;
                }
            }
        }
        // StartLineAnimation does nothing unless this is true.
        lineAnimation = _animation;
    }

    /// <summary>
    /// Hides scores and highlight lines, and clears lineAnimation so a later StartLineAnimation
    /// call is ignored until SetData runs again.
    /// </summary>
    public void Reset(){
        //得点
        for (int i = 0; i < pointText.Length; i++){
            pointText[i].gameObject.SetActive(false);
        }
        //線
        for (int i = 0; i < animationLine.Length; i++){
            if (animationLine[i] != null){
                animationLine[i].gameObject.SetActive(false);
            }
        }
        lineAnimation = false;
    }

    /// <summary>
    /// Starts the chain: only the current line is shown and tweened from 0 to 1 after the delay;
    /// CompAnimation then starts each following line.
    /// </summary>
    public void StartLineAnimation(){
        if (lineAnimation){
            animationLine[animationNo].gameObject.SetActive(true);
            iTween.ValueTo(this.gameObject, iTween.Hash(iTween.PARAM_LIST.FROM, 0.0f, iTween.PARAM_LIST.TO, 1.0f, iTween.PARAM_LIST.TIME, ANIMATION_TIME, 
                                                        iTween.PARAM_LIST.CALL_UPDATE_METHOD, (System.Action<System.Object>)((value) => SetValue((float)value)),
                                                        iTween.PARAM_LIST.CALL_END_METHOD, (System.Action)CompAnimation, iTween.PARAM_LIST.DELAY, animationDelayTime));

            // Each score text fades to full alpha over half ANIMATION_TIME, after the same delay
            // as the first line.
            for (int i = 0;i<pointText.Length;i++){
                colorTemp = pointText[i].color;
                colorTemp.a = 1.0f;
                iTween.ColorTo(pointText[i].gameObject,iTween.Hash(iTween.PARAM_LIST.COLOR,colorTemp,iTween.PARAM_LIST.TIME,ANIMATION_TIME*0.5f,iTween.PARAM_LIST.DELAY, animationDelayTime));
            }
        }
    }

    /// <summary>
    /// Sets the current line's width to (_time / ANIMATION_TIME) times its saved length; with
    /// ANIMATION_TIME 1.0, a value of 0.5 on a 120-wide line gives 60.
    /// </summary>
    public void SetValue(float _time){
        animationLine[animationNo].DimensionsX = _time/ANIMATION_TIME*animationLineLength[animationNo];
    }

    /// <summary>
    /// Runs when a line's tween ends: moves to the next line and starts its tween with no delay,
    /// stopping once the index passes the last line.
    /// </summary>
    public void CompAnimation(){
        animationNo++;
        if(animationNo>=animationLine.Length)
            return;
        
        animationLine[animationNo].gameObject.SetActive(true);
        iTween.ValueTo(this.gameObject, iTween.Hash(iTween.PARAM_LIST.FROM, 0.0f, iTween.PARAM_LIST.TO, 1.0f, iTween.PARAM_LIST.TIME, ANIMATION_TIME,
                                                    iTween.PARAM_LIST.CALL_UPDATE_METHOD, (System.Action<System.Object>)((value) => SetValue((float)value)),
                                                    iTween.PARAM_LIST.CALL_END_METHOD, (System.Action)CompAnimation));
    }
}
