/*
 * Singleton holding development switches for race start, car filling and time calculation.
 */
using UnityEngine;

public class DevConfig : Singleton<DevConfig> {
    public bool AutomaticFillTrainingCars = true;
    public bool AutomaticFillAvaivableCars = true;
    private bool _debugMode = true;
	public bool EnableStartRace = true;
	public bool CalculateTimesMode;
	public int CalculateTimesVelocity = 1;

	private timerScript timer;

    /// <summary>
    /// Always reports false, whatever _debugMode holds.
    /// </summary>
    public bool DebugMode { get { return false; } }

    void Awake()
    {  
    }
}
