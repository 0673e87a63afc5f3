/*
 * Decorates desk surfaces with one random sprite from each collection. Each sprite is sized from
 * its untrimmed bounds and placed at a random spot and angle inside the matching desk collider.
 * Collections, sprites and colliders pair by index, and SetColor tints every sprite according to
 * the desk index.
 */
using UnityEngine;

public class DeskGraffiti : MonoBehaviour
{
    [SerializeField] [Header("スプライトコレクション")] private tk2dSpriteCollectionData[] arrayCollectionData = null;
    [SerializeField] [Header("画像配列")] private tk2dSprite[] arraySprite = null;

    private readonly float WORLD_SIZE = 2.8f;
    private readonly float SPRITE_SIZE = 286f;

    /// <summary>
    /// Desk index 3 sets every sprite to white; any other index applies the fixed RGB 107, 90, 80
    /// tint.
    /// </summary>
    public void SetColor(int _desk_idx)
    {
        if (_desk_idx == 3)
        {
            for (int i = 0; i < arraySprite.Length; ++i)
            {
                arraySprite[i].color = Color.white;
            }
        }
        else
        {
            for (int i = 0; i < arraySprite.Length; ++i)
            {
                arraySprite[i].color = new Color32((byte)107, (byte)90, (byte)80, 255);
            }
        }
    }

    public void UpdateGraffiti(BoxCollider[] _array_col_desk)
    {
        for (int i = 0; i < arrayCollectionData.Length; ++i)
        {
            int id = -1;
            
            // Integer Random.Range excludes Count, so it picks a valid sprite index within the
            // collection.
            id = Random.Range(0, arrayCollectionData[i].Count);

            arraySprite[i].SetSprite(arrayCollectionData[i], id);
            Vector3 sprite_size = arraySprite[i].CurrentSprite.GetUntrimmedBounds().size;
            float max_size = sprite_size.x > sprite_size.y ? sprite_size.x : sprite_size.y;

            // Converts the larger untrimmed side to world units at 2.8 per 286, so a side of 143
            // becomes 1.4.
            float world_size = WORLD_SIZE / SPRITE_SIZE * max_size;

            // The random range is the collider's extent minus the sprite size, which keeps the
            // sprite inside: size x 2.0 with world size 1.4 gives plus or minus 0.3 around
            // center.x.
            arraySprite[i].transform.SetLocalPosition(_array_col_desk[i].center.x + Random.Range(-((_array_col_desk[i].size.x - world_size) / 2f), (_array_col_desk[i].size.x - world_size) / 2f),
                                                      arraySprite[i].transform.localPosition.y,
                                                      _array_col_desk[i].center.z + Random.Range(-((_array_col_desk[i].size.z - world_size) / 2f), (_array_col_desk[i].size.z - world_size) / 2f));
            arraySprite[i].transform.SetEulerAnglesY(Random.Range(0f, 360f));
        }
    }
}
