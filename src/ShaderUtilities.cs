using UnityEngine;

/// <summary>
/// Sets the car shader's properties on a renderer's materials. The car's paint is its first
/// material; the decal, reflection opacity and brand mark are properties of the car and platform
/// shaders, so materials without them are left as they are.
/// </summary>
public static class ShaderUtilities
{
	const string DECAL_TEXTURE = "_DecalTex";
	const string REFLEX_OPACITY = "_ReflexOpacity";
	const string MARK_TEXTURE = "_MarkTex";

	/// <summary>
	/// color may be on the 0-255 scale of CAR_COLOR_LIST. isWhite, or the null colour (alpha 0),
	/// leaves the paint white, the car texture's own colours.
	/// </summary>
	public static void setCarColor(Material[] materials, Color color, bool isWhite)
	{
		if (materials == null || materials.Length == 0 || materials[0] == null)
			return;
		if (isWhite || color.a <= 0f)
			materials[0].color = Color.white;
		else
			materials[0].color = ColorUtilities.convert_if_255_format(color);
	}

	/// <summary>
	/// A null decal removes the decal.
	/// </summary>
	public static void setCarDecal(Material[] materials, Texture decal)
	{
		if (materials == null)
			return;
		foreach (Material material in materials)
		{
			if (material != null)
				material.SetTexture(DECAL_TEXTURE, decal);
		}
	}

	public static void setCarLightsOpacity(Material[] materials, float opacity)
	{
		if (materials == null)
			return;
		foreach (Material material in materials)
		{
			if (material != null)
				material.SetFloat(REFLEX_OPACITY, opacity);
		}
	}

	public static void setMarkInDealer(Material[] materials, Texture markLogo)
	{
		if (materials == null)
			return;
		foreach (Material material in materials)
		{
			if (material != null)
				material.SetTexture(MARK_TEXTURE, markLogo);
		}
	}
}
