// Stand-in for Unity's Sprite: a rectangle of a texture with its pivot and pixels-per-unit, giving Unity's bounds in
// world units; nothing is drawn.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D spriteTexture;
		Rect spriteRect;
		Vector2 spritePivot;
		float unitPixels = 100f;

		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite
			{
				name = texture != null ? texture.name : "",
				spriteTexture = texture, spriteRect = rect,
				spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				unitPixels = pixelsPerUnit
			};
		}

		public Bounds bounds
		{
			get
			{
				var size = new Vector3(spriteRect.width / unitPixels, spriteRect.height / unitPixels, 0f);
				var center = new Vector3((spriteRect.width / 2f - spritePivot.x) / unitPixels, (spriteRect.height / 2f - spritePivot.y) / unitPixels, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
