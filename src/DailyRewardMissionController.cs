using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily rewards menu, opened after a daily race. The strip holds one slot per streak count, each
/// showing the daily reward of the player's chapter; startPanning slides the strip so the slot of
/// the current streak comes to where slot 0 started.
/// </summary>
public class DailyRewardMissionController : Menu {

	public RectTransform rewardStrip;
	public Text[] rewardLabels = new Text[0];
	public float slotWidth = 200f;
	public float panTime = 1f;

	private float _originX;
	private float _fromX;
	private float _toX;
	private float _elapsed;
	private bool _panning;

	public override void Awake () {
		// Where the strip sits in the scene is the place of slot 0.
		_originX = rewardStrip.localPosition.x;
		base.Awake ();
	}

	/// <summary>
	/// consecutiveDailyRaces is the streak, 0 for the first slot.
	/// </summary>
	public void startPanning (int consecutiveDailyRaces) {
		fillRewards ();
		_fromX = rewardStrip.localPosition.x;
		_toX = _originX - consecutiveDailyRaces * slotWidth;
		_elapsed = 0;
		_panning = true;
	}

	public override void Update () {
		base.Update ();
		if (!_panning) {
			return;
		}
		_elapsed += Time.deltaTime;
		float t = panTime > 0 ? Mathf.Clamp (_elapsed / panTime, 0f, 1f) : 1f;
		// Ease in and out.
		t = t * t * (3f - 2f * t);
		Vector3 position = rewardStrip.localPosition;
		rewardStrip.localPosition = new Vector3 (_fromX + (_toX - _fromX) * t, position.y, position.z);
		if (t >= 1f) {
			_panning = false;
		}
	}

	private void fillRewards () {
		PersistentValues values = Singleton<PersistentValues>.Instance;
		int[] rewards = null;
		if (values.playerData.achievedChapter == 1) {
			rewards = Singleton<RaceRewards>.Instance.tier1DailyRewards;
		} else if (values.playerData.achievedChapter == 2) {
			rewards = Singleton<RaceRewards>.Instance.tier2DailyRewards;
		} else if (values.playerData.achievedChapter == 3) {
			rewards = Singleton<RaceRewards>.Instance.tier3DailyRewards;
		}
		for (int i = 0; i < rewardLabels.Length; i++) {
			rewardLabels [i].text = (rewards != null && i < rewards.Length) ? rewards [i].ToString () : string.Empty;
		}
	}
}
