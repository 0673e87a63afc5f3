/*
 * Writes the number it is given into its Text component.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドラムロールの項目：自分の番号を表示する
/// </summary>
public class Item : MonoBehaviour
{
    [SerializeField]
    private Text text;

    public void UpdateItem(int count)
    {
        text.text = count.ToString();
    }
}
