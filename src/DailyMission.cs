/*
 * Models daily missions with a base class and one subclass per mission kind. The base class holds
 * description data, reward, target amount, progress and the completed and claimed flags, and each
 * subclass constructor fills in its own id, reward and amount. Callers drive the lifecycle from
 * outside: increaseProgress adds 1, setCompleted and setClaimed set the flags, and
 * resetMissionStatus clears the flags and progress while timesClaimed keeps counting. Nothing here
 * compares progress with the objective or sets completion on its own.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class DailyMission {
		protected string _description;
		protected int _descriptionNumber;
		protected string _descriptionVariable;
		protected DailyMissionManager.MissionID _missionID;
		protected bool _completed = false;
		protected bool _claimed = false;
		/// <summary>
		/// The reward defaults to 100 unless a constructor sets it. The objective defaults to 1,
		/// which AllPerfectShifts, BuyDecal and ChangeColorMission keep because they never set it.
		/// </summary>
		protected int _reward = 100;
		protected int _objetiveAmount = 1;
		protected int _progress = 0;
		protected int _timesClaimed = 0;
		
		public string description {
				get { return _description; }
		}

		public int descriptionNumber {
				get { return _descriptionNumber; }
		}

		public string descriptionVariable {
				get { return _descriptionVariable; }
		}
		
		public DailyMissionManager.MissionID missionID {
				get { return _missionID; }
		}

		public bool completed {
				get { return _completed; }
		}
		
		public bool claimed {
				get { return _claimed; }
		}

		public int reward {
				get { return _reward; }
		}

		public int objetiveAmount {
				get { return _objetiveAmount; }
		}

		public int progress {
				get { return _progress; }
		}

		public int timesClaimed {
				get { return _timesClaimed; }
		}

		public void setCompleted() {
				_completed = true;
		}

		/// <summary>
		/// Each claim adds one to timesClaimed, and resetMissionStatus leaves that count alone, so
		/// it counts claims across resets.
		/// </summary>
		public void setClaimed() {
				_timesClaimed++;
				_claimed = true;
		}

		/// <summary>
		/// resetProgress is virtual, so subclasses such as Upgrade2Stages also clear their own
		/// tracking fields during a reset.
		/// </summary>
		public void resetMissionStatus() {
				_claimed = false;
				_completed = false;
				resetProgress();
		}
		
		/// <summary>
		/// Changes only the target; descriptionVariable keeps the amount that was given to the
		/// constructor.
		/// </summary>
		public void setObjetivesAmount(int amnt){
				_objetiveAmount = amnt;
		}

		public virtual void resetProgress() {
				_progress = 0;
		}

		/// <summary>
		/// Adds exactly 1 with no cap, so progress can pass objetiveAmount; callers decide when the
		/// mission counts as complete.
		/// </summary>
		public void increaseProgress() {
				_progress += 1;
		}
}

[Serializable]
public class WinXRacesMission : DailyMission {

		public WinXRacesMission(int amnt, int reward) {
				// Each subclass uses a distinct descriptionNumber, 0 through 13 in declaration
				// order. Amount-based subclasses also store the amount as text in
				// descriptionVariable, so 3 becomes "3".
				_descriptionNumber = 0;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.WinXRaces;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class WinXRacesRow : DailyMission {

		public WinXRacesRow(int amnt, int reward) {
				_descriptionNumber = 1;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.WinXRacesRow;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class WinWithoutNitro : DailyMission {

		public WinWithoutNitro(int amnt, int reward) {
				_descriptionNumber = 2;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.WinWithoutNitro;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class XPerfectStarts : DailyMission {

		public XPerfectStarts(int amnt, int reward) {
				_descriptionNumber = 3;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.XPerfectStarts;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class XPerfectStartsRow : DailyMission {

		public XPerfectStartsRow(int amnt, int reward) {
				_descriptionNumber = 4;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.XPerfectStartsRow;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class XPerfectShifts : DailyMission {

		public XPerfectShifts(int amnt, int reward) {
				_descriptionNumber = 5;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.XPerfectShifts;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class XPerfectShiftsRow : DailyMission {

		public XPerfectShiftsRow(int amnt, int reward) {
				_descriptionNumber = 6;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.XPerfectShiftsRow;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class AllPerfectShifts : DailyMission {

		/// <summary>
		/// No amount is taken, so objetiveAmount stays at 1 and descriptionVariable is never set.
		/// </summary>
		public AllPerfectShifts(int reward) {
				_descriptionNumber = 7;
				_missionID = DailyMissionManager.MissionID.AllPerfectShifts;
				_reward = reward;
		}
}

[Serializable]
public class BuyDecal : DailyMission {

		public BuyDecal(int reward){
				_descriptionNumber = 8;
				_missionID = DailyMissionManager.MissionID.BuyDecal;
				_reward = reward;
		}
}

[Serializable]
public class ChangeColorMission : DailyMission {

		public ChangeColorMission(int reward){
				_descriptionNumber = 9;
				_missionID = DailyMissionManager.MissionID.ChangeColorMission;
				_reward = reward;
		}
}

[Serializable]
public class SpendXFuel : DailyMission {

		public SpendXFuel(int amnt, int reward){
				_descriptionNumber = 10;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.SpendXFuel;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class PerfectRace : DailyMission {
		
		/// <summary>
		/// Unlike the other amount-based missions, the amount here sets only the objective and
		/// leaves descriptionVariable unset.
		/// </summary>
		public PerfectRace(int amnt, int reward){
				_descriptionNumber = 11;
				_missionID = DailyMissionManager.MissionID.PerfectRace;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}

[Serializable]
public class Upgrade2Stages : DailyMission {
		/// <summary>
		/// Public tracking fields, all three of which resetProgress clears.
		/// </summary>
		public ScriptableCar car;
		public int carTier; 
		public BaseUpgrade.TYPE upgradeType = BaseUpgrade.TYPE.NONE;

		public Upgrade2Stages(int carTier, int reward){
				_descriptionNumber = 12;
				_descriptionVariable = carTier.ToString();
				_missionID = DailyMissionManager.MissionID.Upgrade2Stages;
				_reward = reward;
				this.carTier = carTier;
				// The target is fixed at 2 whatever arguments are passed, and carTier is also
				// written into descriptionVariable.
				_objetiveAmount = 2;
		}

		/// <summary>
		/// This also sets carTier to 0, so after a reset the field no longer holds the tier passed
		/// to the constructor, though descriptionVariable still does.
		/// </summary>
		public override void resetProgress()
		{
				base.resetProgress();
				carTier = 0;
				car = null;
				upgradeType = BaseUpgrade.TYPE.NONE;
		}
}

[Serializable]
public class WinXLadderRaces : DailyMission {
		
		public WinXLadderRaces(int amnt, int reward){
				_descriptionNumber = 13;
				_descriptionVariable = amnt.ToString();
				_missionID = DailyMissionManager.MissionID.WinXLadderRaces;
				_reward = reward;
				_objetiveAmount = amnt;
		}
}
