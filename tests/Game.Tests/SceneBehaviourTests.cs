/*
 * Each test builds or loads a small scene, steps it through the test host's frames, and checks
 * what the scene's behaviours did to their objects. Objects are made with New, looked up with
 * Named, clicked with Tap or with Run's text commands. Exceptions captures what scripts log while
 * a block runs, so a test can require that a scene loads without any logged exception. Destroyed
 * Unity objects are checked with == null, because Unity's overloaded equality reports a destroyed
 * object as null.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SceneBehaviourTests : GameTest
{
	/// <summary>
	/// Searches every object the host knows, not just active ones as GameObject.Find does, so tests
	/// can read objects that start inactive, such as Notice.
	/// </summary>
	static GameObject Named(string name) { return Host.AllObjects.FirstOrDefault(o => o.name == name); }

	static T New<T>(string name, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// worldPositionStays is false, so the new child keeps its local transform instead of being
		// moved to hold its world position.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Sends a click straight to the object's click handlers, without raycasting, so it lands even
	/// on an object with no graphic or camera in front of it.
	/// </summary>
	static void Tap(GameObject go) { ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler); }

	/// <summary>What the scripts log as exceptions (Unity logs them and goes on) while the action runs.</summary>
	static string Exceptions(Action action)
	{
		// The old writer is kept so the finally block can put it back even when the action throws;
		// the exception then still reaches the test.
		TextWriter old = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try { action(); }
		finally { Console.SetError(old); }
		// Only lines starting with "Exception" are kept, so ordinary log output is dropped and the
		// result is "" when nothing failed.
		return string.Join("\n", errors.ToString().Split('\n').Where(l => l.StartsWith("Exception")));
	}

	[Fact]
	public void BehavioursRunInTheMenuScene()
	{
		GameObject keptAudio = null;
		string exceptions = Exceptions(() =>
		{
			Start();
			// An explosion spawner on an object without a camera looks through the side camera.
			SpawnExplosions spawner = New<SpawnExplosions>("Side Explosions");
			spawner.viewCamera = Named("CameraSide").GetComponent<Camera>();
			spawner.prefab = Named("Explosion");
			// A returning player (the splash waits for a tap), with an audio root kept from before.
			Values.tutorialData.isTutorial = false;
			keptAudio = New<Fabric.FabricManager>("Kept Audio").gameObject;
			UnityEngine.Object.DontDestroyOnLoad(keptAudio);
			// The kept FabricManager is loaded along with the scene's own audio root, so the scene
			// has two of them; the keptAudio == null check below expects the kept one destroyed.
			Application.LoadLevel("mainInterfaceScene");
			Host.Advance(1);
			// This tap comes within the first seconds, so the later check that the main menu is
			// not shown proves an early tap is ignored.
			Tap(Find<ClickableScreen>().gameObject);
			Host.Advance(3);
		});
		// An empty result means no script logged an exception anywhere in the load and the seconds
		// after it.
		Assert.Equal("", exceptions);
		Assert.DoesNotContain("Main Menu (MainMenuController)", Run("show"));
		// Exactly one FPS counter must exist after the scene load, so the counter is not
		// duplicated.
		Assert.Single(Host.AllObjects, o => o.name == "FPSCounter_Fictor");
		Assert.True(keptAudio == null);
		Assert.Contains("FPS: 30 RAM: 512", Run("show"));
		Assert.True(Find<Reporter>().draws > 0);
		Assert.Null(Named("Billboard Passed"));
		Assert.True(Named("Skidmarks").activeSelf);
		Assert.Equal(4, Named("Garage Wall").GetComponent<Renderer>().lightmapIndex);
		Assert.Equal(200f, Named("Traffic Car").GetComponent<NavMeshAgent>().destination.z);
		GameObject explosion = Named("Explosion(Clone)");
		Assert.Equal(4, explosion.GetComponent<MeshFilter>().sharedMesh.uv.Length);

		// Taps count only after 3 seconds: the splash then says so and a tap opens the main menu.
		ClickableScreen splash = Find<ClickableScreen>();
		Assert.Equal("Tap the screen to continue", splash.loadingText.GetComponent<Text>().text);
		Tap(splash.gameObject);
		Host.RunFrames(5);
		Assert.Contains("Main Menu (MainMenuController)", Run("show"));
	}

	[Fact]
	public void RotatorsTurnAtTheirRates()
	{
		Transform rotate = New<Rotate>("Rotate").transform, spin = New<Spin>("Spin").transform, act = New<ActRotatorExample>("Act").transform;
		Transform tilt = New<TiltWindow>("Tilt").transform;
		// The mouse sits on the right edge at half height, which drives TiltWindow for the 30
		// frames; it is reset to zero afterwards.
		Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f, 0);
		Rigidbody rig = New<Rigidbody>("Rig");
		rig.velocity = new Vector3(0, 0, -30);
		Renderer sky = New<MeshRenderer>("Sky", rig.gameObject);
		sky.sharedMaterial = new Material(Shader.Find("Sky"));
		sky.sharedMaterial.SetTexture("_Cube", null);
		sky.gameObject.AddComponent<SetRotation>();

		// The angle checks round to one decimal place; the sky check compares m00, which is the
		// cosine of the angle for a turn about the y axis, to three places.
		Host.RunFrames(30);
		Input.mousePosition = Vector3.zero;
		Assert.Equal(100f, rotate.eulerAngles.y, 1);
		Assert.Equal(36f, spin.eulerAngles.y, 1);
		Assert.Equal(5f, act.eulerAngles.y, 1);
		Assert.Equal(5f, tilt.localEulerAngles.y, 1);
		// 30 frames of 30 m/s at 0.02: the sky's cube map turned 18 degrees.
		Assert.Equal(Math.Cos(18 * Math.PI / 180), sky.material.GetMatrix("_Rotation").m00, 3);
	}

	[Fact]
	public void BillboardsGoWhenSeenThenHiddenOrPassedBySideCamera()
	{
		// The MainCamera tag makes this camera the one Camera.main returns.
		New<Camera>("CameraSide").gameObject.tag = "MainCamera";
		Func<float, bool, Billboard> board = (z, visible) =>
		{
			Billboard b = New<MeshRenderer>("Billboard").gameObject.AddComponent<Billboard>();
			b.transform.position = new Vector3(5, 0, z);
			b.renderer.enabled = visible;
			return b;
		};
		// Only the first board starts visible; the other two differ only in how far back they
		// stand along z.
		Billboard seen = board(0, true), passed = board(-60, false), behind = board(-30, false);
		Host.RunFrames(1);
		// Hiding a board that was seen in the previous frame is what makes it go.
		seen.renderer.enabled = false;
		Host.RunFrames(1);
		Assert.True(seen == null);
		Assert.True(passed == null);
		// The hidden board at -30 is never seen and is expected to stay, while the one at -60 is
		// expected gone.
		Assert.False(behind == null);
	}

	[Fact]
	public void UiHelpersChangeTheirTargets()
	{
		Start();
		Run("set Volume value 0.456", "click \"Key A\"", "click \"Key B\"", "click GUIDE");
		// The slider's 0.456 is shown rounded to a whole percent.
		Assert.Equal("46%", Named("Percent").GetComponent<Text>().text);
		Assert.Equal("AB", Named("Typed").GetComponent<Text>().text);
		Assert.True(Named("Guide").activeSelf);
		Assert.False(Named("Cam Cut 1").activeSelf || Named("Cam Cut 2").activeSelf);
		Run("click \"Show Keypad\"");
		Assert.False(Named("Keypad").activeSelf);

		GameObject notice = Named("Notice");
		Assert.False(notice.activeSelf);
		// Moved to the front first, so the last-sibling check below proves the click moves it to
		// the end, where uGUI draws it on top.
		notice.transform.SetAsFirstSibling();
		Run("click NOTICE");
		Assert.True(notice.activeSelf);
		Assert.Equal(notice.transform.parent.childCount - 1, notice.transform.GetSiblingIndex());
	}

	[Fact]
	public void DragShowsAnIconOnTopAndTheRoundButtonTakesOnlyOpaqueTaps()
	{
		Start();
		GameObject canvas = GameObject.Find("MainInterfaceCanvas");
		DragMeVeltenix drag = Find<DragMeVeltenix>();
		drag.OnBeginDrag(new PointerEventData(EventSystem.current) { position = new Vector2(10, 10) });
		// The drag icon is expected to be the canvas's last child, drawn over everything else.
		Transform icon = canvas.transform.GetChild(canvas.transform.childCount - 1);
		Assert.Equal("icon", icon.name);
		Assert.Equal("drag", icon.GetComponent<Image>().sprite.name);
		Assert.Equal(10f, icon.position.x, 3);
		drag.OnEndDrag(null);
		// Unity destroys objects at the end of the frame, so one frame must run before the icon
		// reads as null.
		Host.RunFrames(1);
		Assert.True(icon == null);

		RaycastMask mask = Find<RaycastMask>();
		// x -25 lies in the sprite's transparent part and +25 in its opaque part; after the sprite
		// swap the same point counts as transparent.
		Assert.False(mask.IsRaycastLocationValid(new Vector2(-25, 0), null));
		Assert.True(mask.IsRaycastLocationValid(new Vector2(25, 0), null));
		mask.GetComponent<Image>().sprite = Resources.Load<Sprite>("Decals/flames");
		Assert.False(mask.IsRaycastLocationValid(new Vector2(25, 0), null));
		Host.RunFrames(1);
		Assert.True(mask == null);
	}

	[Fact]
	public void ModalWindowAndConfirmationPopupRunTheirCallbacksThenClose()
	{
		Start();
		int yes = 0, no = 0;
		ModalWindow.Instance().ShowPopup("Fuel", "Refill the tank?", () => yes++, () => no++, "YES", "NO");
		string screen = Run("show \"Modal Window\"");
		Assert.Contains("\"Refill the tank?\"", screen);
		Assert.Contains("\"YES\"", screen);
		Run("click \"Modal Window/Button 1\"");
		Assert.Equal((1, 0), (yes, no));
		// Clicking a button closes the popup by hiding its Panel.
		Assert.False(Named("Modal Window").transform.Find("Panel").gameObject.activeSelf);
		// With a null first callback and an empty first label, the popup is shown without Button
		// 1.
		ModalWindow.Instance().ShowPopup("Fuel", "Tank is full", null, () => no++, "", "OK");
		Assert.DoesNotContain("Button 1", Run("show \"Modal Window\""));
		Run("click \"Modal Window/Button 2\"");
		Assert.Equal((1, 1), (yes, no));
		// The portrait popup after it shows its first button again.
		ModalWindow.Instance().ShowPopup(null, "Boss", "Crew", "Race me?", () => yes++, null, "RACE", "LATER");
		Run("click \"Modal Window/Button 1\"");
		Assert.Equal((2, 1), (yes, no));

		MenuManager mm = Find<MenuManager>();
		ConfirmationPopup popup = Named("Confirmation Popup").GetComponent<ConfirmationPopup>();
		bool confirmed = false;
		popup.confirmCallback = () => confirmed = true;
		mm.ShowPopup(popup);
		// Showing a popup pushes the top profile bar to the background, and confirming brings it
		// back and closes the popup.
		Assert.True(mm.TopProfileBar.isOnBackground);
		popup.ConfirmAction();
		Assert.True(confirmed);
		Assert.False(mm.TopProfileBar.isOnBackground);
		Assert.False(popup.IsOpen);
	}
}
