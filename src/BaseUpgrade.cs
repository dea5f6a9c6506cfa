/*
 * Serializable data for one upgrade stage: its type, standard and premium prices, import cost and
 * delay, stage number and effect values.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

[System.Serializable]
public class BaseUpgrade
{
    public enum TYPE { ENGINE, TURBO, INTAKE, TIRES, BODY, NITRO, TRANSMISION, NONE };
    public TYPE UpgradeType;

    public int NormalCost;

    public int PremiumCost;

    public bool ImportedPart;
    public int ImportCost;
    public int DaysToImport;
    /// <summary>
    /// Range limits these fields only in the Unity inspector.
    /// </summary>
    [Range(0, 24)]
    public int HoursToImport;
    [Range(0, 60)]
    public int MinutesToImport;
    [Range(0, 60)]
    public int SecondsToImport;

    public int Stage;
    public float Value;
    public float TimeGained;
    public bool CalculateThisTime = true;
}
