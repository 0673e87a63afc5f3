/*
 * A table choice button: SetData gives it a number, a click handler that receives that number, and
 * a lock mark shown while the table is not unlocked.
 */
using UnityEngine;

public class TableSelectButton : MonoBehaviour
{
	public delegate void ButtonCallBack(int _no);

	[SerializeField][Header("フレーム")]
	private tk2dButtonController frame;

	[SerializeField][Header("鍵")]
	private GameObject lockObj;

	private int buttonNo;

	/// <summary>
	/// ボタンの情報設定
	/// </summary>
	/// <param name="_no">卓球台の番号</param>
	/// <param name="_buttonCallBack">ボタンが押されたときのコールバック</param>
	/// <param name="_unlock">解禁しているか</param>
	public void SetData(int _no, ButtonCallBack _buttonCallBack, bool _unlock)
	{
		buttonNo = _no;

		frame.AddClickEvent(() =>
		{
			// Reads the field at click time, so a later SetData changes the number that every
			// added handler passes.
			_buttonCallBack(buttonNo);
		});

		// 解放状態の更新
		if(lockObj != null)
		{
			lockObj.SetActive(!_unlock);
		}
	}

	public tk2dButtonController Button()
	{
		return frame;
	}
}
