using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class CustomizeTests : GameTest
{
	readonly ITestOutputHelper log;
	public CustomizeTests(ITestOutputHelper log) { this.log = log; }

	/// <summary>A new player buys the tutorial's first car and closes popup 9: the main menu with the car.</summary>
	void BuyFirstCar()
	{
		Start();
		Host.Advance(2);
		Run("click OK", "call Car Dealer buyCarWithNormal", "click Yes", "click Deliver");
		Host.Advance(1);
		Run("click Tutorial Popup 9/OK");
	}

	[Fact]
	public void Debug()
	{
		BuyFirstCar();
		string o = Run("click UPGRADES", "wait 0", "click INTAKE", "click 375", "click YES", "show Upgrades Menu/Stats Panel/Power", "click BACK");
		Host.Advance(1);
		o += Run("show Main Menu/Stats Panel/Power");
		log.WriteLine(o);
		log.WriteLine("fitted " + Values.userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.INTAKE) + " " + Values.userSelectedCar.GetInstanceID());
	}
}
