/*
 * Lets a UI Image take a raycast only where its sprite has a visible pixel. The screen point
 * becomes a rect coordinate, which is mapped onto the sprite's texture rect, and that pixel's
 * alpha decides the hit.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {
	Image _image;
	Sprite _sprite;

	void Start() {
		_image = GetComponent<Image>();
	}
		
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
		// The sprite is read again on every call, so a sprite swapped on the Image takes effect at
		// once.
		_sprite = _image.sprite;
		RectTransform rt = transform as RectTransform;

		Vector2 pivotLocal;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, sp, eventCamera, out pivotLocal);
		// Shifts the pivot-relative point so it is measured from the rect's bottom-left corner, as
		// texture coordinates are.
		Vector2 local = new Vector2(pivotLocal.x + rt.pivot.x * rt.rect.width, pivotLocal.y + rt.pivot.y * rt.rect.height);

		Rect textureRect = _sprite.textureRect;
		Rect rect = rt.rect;

		int pixelX = 0, pixelY = 0;

		switch (_image.type) {
		case Image.Type.Sliced:
			Vector4 border = _sprite.border;

			if (local.x < border.x) {
				pixelX = Mathf.FloorToInt(textureRect.x + local.x);
			} else if (local.x > rect.width - border.z) {
				pixelX = Mathf.FloorToInt(textureRect.x + textureRect.width - (rect.width - local.x));
			} else {
				// Borders map one to one and the middle stretches. With border.x and border.z of
				// 10, a rect 200 wide and a texture rect 50 wide, local x 105 gives textureRect.x
				// + 10 + 95 / 180 * 30, which floors to textureRect.x + 25.
				pixelX = Mathf.FloorToInt(textureRect.x + border.x + (local.x - border.x) / (rect.width - border.x - border.z) * (textureRect.width - border.x - border.z));
			}

			if (local.y < border.y) {
				pixelY = Mathf.FloorToInt(textureRect.y + local.y);
			} else if (local.y > rect.height - border.w) {
				pixelY = Mathf.FloorToInt(textureRect.y + textureRect.height - (rect.height - local.y));
			} else {
				pixelY = Mathf.FloorToInt(textureRect.y + border.y + (local.y - border.y) / (rect.height - border.y - border.w) * (textureRect.height - border.y - border.w));
			}
			break;

		// Any other type scales the whole rect evenly. A 64 px wide texture rect in a 128 wide
		// rect maps local x 64 to textureRect.x + 32.
		default:
			pixelX = Mathf.FloorToInt(textureRect.x + textureRect.width * local.x / rect.width);
			pixelY = Mathf.FloorToInt(textureRect.y + textureRect.height * local.y / rect.height);
			break;
		}

		try {
			Color color = _sprite.texture.GetPixel(pixelX, pixelY);
			return color.a > 0;
		} catch (UnityException) {
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'  " + name);
			Destroy(this);
			return false;
		}
	}
}
