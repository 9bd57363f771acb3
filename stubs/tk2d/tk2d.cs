// Stand-in for the 2D Toolkit sprite and text library (tk2d*): plain components that hold sprite,
// colour, scale and text. Sizes are placeholders: a sprite definition is boundsSize (1 x 1 unless the
// host sets it), a glyph is half the font's lineHeight wide.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3 boundsSize = new Vector3(1f, 1f, 0f);
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public tk2dSpriteDefinition GetSpriteDefinition(string name) { return spriteDefinitions.Find(d => d.name == name); }
	public int GetSpriteIdByName(string name) { return spriteDefinitions.FindIndex(d => d.name == name); }
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter;
	public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter) { return new tk2dSpriteCollectionSize { pixelsPerMeter = pixelsPerMeter }; }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	// The sprite shown: its name, and its index in Collection (-1 when the collection lacks it).
	public string spriteName;
	[SerializeField] private int _spriteId;

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; spriteName = Collection != null && value >= 0 && value < Collection.spriteDefinitions.Count ? Collection.spriteDefinitions[value].name : null; }
	}

	public void SetSprite(string name)
	{
		spriteName = name;
		_spriteId = Collection != null ? Collection.GetSpriteIdByName(name) : -1;
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string name)
	{
		Collection = collection;
		SetSprite(name);
	}

	public Bounds GetBounds()
	{
		tk2dSpriteDefinition d = Collection != null && _spriteId >= 0 && _spriteId < Collection.spriteDefinitions.Count ? Collection.spriteDefinitions[_spriteId] : null;
		Vector3 s = d != null ? d.boundsSize : new Vector3(1f, 1f, 0f);
		return new Bounds(Vector3.zero, new Vector3(s.x * scale.x, s.y * scale.y, s.z * scale.z));
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	// A new object with a sprite showing the region of the texture, in a collection of its own.
	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		tk2dSpriteCollectionData c = new GameObject("SpriteFromTexture").AddComponent<tk2dSpriteCollectionData>();
		float ppm = size.pixelsPerMeter > 0f ? size.pixelsPerMeter : 1f;
		c.spriteDefinitions.Add(new tk2dSpriteDefinition { name = texture != null ? texture.name : "", boundsSize = new Vector3(region.width / ppm, region.height / ppm, 0f) });
		GameObject go = new GameObject("Sprite");
		tk2dSprite s = go.AddComponent<tk2dSprite>();
		s.Collection = c;
		s.spriteId = 0;
		return go;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string playingClip;
	public void Play(string name) { playingClip = name; }
}

public class tk2dFontData : MonoBehaviour
{
	public float lineHeight = 1f;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public tk2dFontData font;
	public Vector3 scale = Vector3.one;
	public int maxChars = 16;
	// What was last committed to the mesh (text cut to maxChars).
	public string committedText = "";

	public void Commit() { committedText = text.Length > maxChars ? text.Substring(0, maxChars) : text; }

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		float h = font != null ? font.lineHeight : 1f;
		int n = Mathf.Min(str.Length, maxChars);
		return new Bounds(new Vector3(n * h * 0.25f * scale.x, 0f, 0f), new Vector3(n * h * 0.5f * scale.x, h * scale.y, 0f));
	}
}

// The game only imports this namespace.
namespace tk2dRuntime.TileMap
{
	public class Layer { }
}
