// Stand-in for 2D Toolkit's camera, sprites and text: tk2dCamera (the resolution the 2D art is
// laid out for), tk2dSpriteCollectionData (the sprite names of a collection, name <-> id),
// tk2dSpriteDefinition, tk2dBaseSprite and its kinds (tk2dSprite, tk2dSlicedSprite,
// tk2dTiledSprite, tk2dClippedSprite) and tk2dTextMesh. Nothing is drawn: a sprite keeps its
// sprite name/id, colour, scale and dimensions; Build and Commit do nothing.
using UnityEngine;

public class tk2dSpriteDefinition {
  public string name = "";
  public Bounds untrimmedBounds;
  public Bounds GetUntrimmedBounds() => untrimmedBounds;
}

public class tk2dSpriteCollectionData : MonoBehaviour {
  public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
  public int Count => spriteDefinitions.Length;
  public int GetSpriteIdByName(string name) {
    for (int i = 0; i < spriteDefinitions.Length; i++) if (spriteDefinitions[i].name == name) return i;
    return -1;
  }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour {
  public tk2dSpriteCollectionData Collection;
  public int spriteId;
  public Color color = Color.white;
  public Vector3 scale = Vector3.one;
  // The sprite last set by name or id; a name that no collection holds (id -1) is a blank
  // placeholder that keeps its name.
  string spriteName = "";
  tk2dSpriteDefinition blank;

  public tk2dSpriteDefinition CurrentSprite {
    get {
      if (Collection != null && spriteId >= 0 && spriteId < Collection.Count) return Collection.spriteDefinitions[spriteId];
      if (blank == null || blank.name != spriteName) blank = new tk2dSpriteDefinition { name = spriteName };
      return blank;
    }
  }

  public void SetSprite(string name) {
    spriteName = name;
    spriteId = Collection != null ? Collection.GetSpriteIdByName(name) : -1;
  }

  public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) {
    Collection = newCollection;
    spriteId = newSpriteId;
    spriteName = newSpriteId >= 0 && newSpriteId < newCollection.Count ? newCollection.spriteDefinitions[newSpriteId].name : "";
  }

  public void Build() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite {
  public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dTiledSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour {
  public string text = "";
  public Color color = Color.white;
  public Vector3 scale = Vector3.one;
  public void Commit() { }
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour {
  public int nativeResolutionWidth = 960;
  public int nativeResolutionHeight = 640;
}
