using UnityEngine;

/// <summary>
/// InfiniteScroll と同じオブジェクトに付けて、項目の中身を決めるもの
/// </summary>
public interface IInfiniteScrollSetup
{
    // 項目を並べ終えたとき
    void OnPostSetupItems();
    // itemCount 番目の内容を obj に設定するとき
    void OnUpdateItem(int itemCount, GameObject obj);
}
