// Working replacement for 2D Toolkit's sprites: a sprite shows one named definition of its sprite collection and
// switches by name or id within it, with its colour; nothing is drawn. A collection with shipped
// definitions rejects an unknown name (logs, keeps the old sprite). A blank collection (no definitions: its art is not
// shipped) records each name that a sprite is set to, so ids and names stay consistent; GetSpriteIdByName gives -1 for
// a name it does not hold. A description may give a sprite its first sprite by name in the field "_spriteName".
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name = "";
	public Vector3 size;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	bool? blank;

	public int Count { get { return spriteDefinitions == null ? 0 : spriteDefinitions.Length; } }
	public bool IsValidSpriteId(int id) { return id >= 0 && id < Count && spriteDefinitions[id] != null; }

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < Count; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return -1;
	}

	public bool spriteExists(string name) { return GetSpriteIdByName(name) >= 0; }

	// The id of a name; a blank collection records a name it does not hold yet.
	internal int IdForName(string name)
	{
		int id = GetSpriteIdByName(name);
		if (id >= 0 || string.IsNullOrEmpty(name)) return id;
		if (blank == null) blank = Count == 0;
		if (blank != true) return -1;
		var list = new List<tk2dSpriteDefinition>(spriteDefinitions ?? new tk2dSpriteDefinition[0]) { new tk2dSpriteDefinition { name = name } };
		spriteDefinitions = list.ToArray();
		return list.Count - 1;
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour, IMeshSource
{
	[SerializeField] protected tk2dSpriteCollectionData collection;
	[SerializeField] protected int _spriteId;
	[SerializeField] protected string _spriteName = "";
	[SerializeField] protected Color _color = Color.white;

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }

	public int spriteId { get { Resolve(); return _spriteId; } set { SetSprite(collection, value); } }
	public tk2dSpriteDefinition CurrentSprite
	{
		get { Resolve(); return collection != null && collection.IsValidSpriteId(_spriteId) ? collection.spriteDefinitions[_spriteId] : null; }
	}
	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }

	public Color color { get { return _color; } set { _color = value; } }

	public int GetSpriteIdByName(string name) { return collection == null ? -1 : collection.GetSpriteIdByName(name); }

	public bool SetSprite(int newSpriteId) { return SetSprite(collection, newSpriteId); }
	public bool SetSprite(string spriteName) { return SetSprite(collection, spriteName); }
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		int id = newCollection == null ? -1 : newCollection.IdForName(spriteName);
		if (id < 0) { Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName); return false; }
		return SetSprite(newCollection, id);
	}
	public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection == null || !newCollection.IsValidSpriteId(newSpriteId))
		{
			Debug.LogError("SetSprite - Sprite id " + newSpriteId + " not found in collection " + (newCollection == null ? "null" : newCollection.name));
			return false;
		}
		collection = newCollection;
		_spriteId = newSpriteId;
		_spriteName = collection.spriteDefinitions[newSpriteId].name;
		return true;
	}

	public Bounds GetBounds()
	{
		var def = CurrentSprite;
		return new Bounds(Vector3.zero, def == null ? Vector3.zero : def.size);
	}
	public Bounds GetUntrimmedBounds() { return GetBounds(); }
	Bounds IMeshSource.MeshBounds { get { return GetBounds(); } }

	// The recorded name decides when the id does not name it (a described first sprite, or a new collection).
	void Resolve()
	{
		if (collection == null || string.IsNullOrEmpty(_spriteName)) return;
		if (collection.IsValidSpriteId(_spriteId) && collection.spriteDefinitions[_spriteId].name == _spriteName) return;
		int id = collection.IdForName(_spriteName);
		if (id >= 0) _spriteId = id;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		var sprite = go.AddComponent<tk2dSprite>();
		sprite.collection = spriteCollection;
		sprite.SetSprite(spriteCollection, spriteId);
		return sprite;
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect clipRect = new Rect(0f, 0f, 1f, 1f);
	public Rect ClipRect { get { return clipRect; } set { clipRect = value; } }
}
