// Stand-in for UnityEngine.U2D's SpriteAtlas and SpriteAtlasManager: an atlas gives a copy of a packed sprite of the
// requested name, or else a blank placeholder sprite named after the request.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        string _tag;
        /// <summary>The atlas's tag; its asset name unless set.</summary>
        public string tag { get => string.IsNullOrEmpty(_tag) ? name : _tag; set => _tag = value; }

        public List<Sprite> packedSprites = new List<Sprite>();

        public Sprite GetSprite(string name)
        {
            var packed = packedSprites.Find(s => s != null && s.name == name);
            var sprite = packed != null ? Instantiate(packed) : Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;

        /// <summary>Raises atlasRequested, as the engine does when a sprite of an unbound atlas loads; false if nobody listens.</summary>
        public static bool RequestAtlas(string tag, Action<SpriteAtlas> callback)
        {
            if (atlasRequested == null) return false;
            atlasRequested(tag, callback);
            return true;
        }
    }
}
