using UnityEngine;
using System.IO;

/// <summary>
/// On the garage image camera. createCarImage takes a snapshot of the car on the garage spot and
/// saves it as persistentDataPath/&lt;CarLargeName&gt;.png for the selected car, the file the garage
/// buttons (MyCarButton) load. Nothing is drawn here, so the snapshot is a blank image of the
/// camera's size.
/// </summary>
public class CreateGarageImages : MonoBehaviour {

	public int imageWidth = 256;
	public int imageHeight = 128;

	public void createCarImage () {
		ScriptableCar car = Singleton<PersistentValues>.Instance.userSelectedCar;
		if (car == null || car.BaseStats == null) {
			return;
		}
		File.WriteAllBytes (Application.persistentDataPath + "/" + car.BaseStats.CarLargeName + ".png", new Texture2D (imageWidth, imageHeight).EncodeToPNG ());
	}
}
