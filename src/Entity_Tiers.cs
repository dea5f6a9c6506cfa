/*
 * Data asset of named sheets, each holding a list of per-car rows with a tier, identifiers, names
 * and numeric car figures, kept as plain fields for Unity to serialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


public class Entity_Tiers : ScriptableObject {
    public List<Sheet> sheets = new List<Sheet>();
    /// <summary>
    /// Nested classes are marked Serializable so Unity saves the sheets and their rows inside the
    /// asset.
    /// </summary>
    [System.Serializable]
    public class Sheet{
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param {
        public int tier;
        public int ID;
        public string nombre;
        public string nombreReal;
        public int weight;
        public int nM;
        public int RPMmax;
        public string traccion;
        public int maxVel;
        public float gearbox1;
        public float gearbox2;
        public float gearbox3;
        public float gearbox4;
        public float gearbox5;
        public float gearbox6;
        public float gearbox7;
        public float grip;
        public int wheelbase;
        public string resortes;
        public float timeDato;
        public float timeJuego;
        public float time100;
        public bool timeChecked;
}
}
