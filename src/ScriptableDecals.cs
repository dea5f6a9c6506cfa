/*
 * Wraps the serializable Decal type: a named texture with price, premium flag, race bonus and
 * button sprite.
 */
using System;
using UnityEngine;

public class ScriptableDecals : ScriptableObject
{
    [Serializable]
    public class Decal
    {
        public string Name;
        public int Price;
        public bool premium;
        public int RaceBonus;
        public Texture DecalTexture;
        public Sprite ButtonIcon;
    }
}
