using System;
using System.Collections.Generic;

/// <summary>
/// Saved record of one purchased car: paint, decals and the purchased and fitted stage of each
/// upgrade part. Stages use -1 for nothing purchased or fitted; "None" is the no-decal value.
/// </summary>
[Serializable]
public class Car
{
	/// <summary>
	/// Asset name of the ScriptableCar under Cars/standard/, e.g. "t2 1 mustang".
	/// </summary>
	public string CompleteName;
	/// <summary>
	/// ScriptableCar.CarName, the name every per-car lookup compares with.
	/// </summary>
	public string ModelName;
	public CarColor carColor = new CarColor(255, 255, 255);
	public List<CarColor> purchasedColors = new List<CarColor>();
	public List<string> purchasedDecals = new List<string>();
	public string fittedDecal = "None";

	public int purchasedBody = -1;
	public int purchasedEngine = -1;
	public int purchasedIntake = -1;
	public int purchasedNitro = -1;
	public int purchasedTires = -1;
	public int purchasedTransmition = -1;
	public int purchasedTurbo = -1;

	public int fittedBody = -1;
	public int fittedEngine = -1;
	public int fittedIntake = -1;
	public int fittedNitro = -1;
	public int fittedTires = -1;
	public int fittedTransmition = -1;
	public int fittedTurbo = -1;

	public Car()
	{
	}

	/// <summary>
	/// The car comes in color, so that colour is owned from the start.
	/// </summary>
	public Car(string completeName, string modelName, CarColor color)
	{
		CompleteName = completeName;
		ModelName = modelName;
		carColor = color;
		if (color != null)
			purchasedColors.Add(new CarColor(color.Red, color.Green, color.Blue));
	}
}
