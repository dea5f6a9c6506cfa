/*
 * Holds game-wide tuning values as static fields: fuel refill timing, upgrade-stage starting
 * values and caps, power slider ranges per tier, matchmaking thresholds, gameplay and shader
 * coefficients, resource paths, car colours with their names, and the train decal set. Most fields
 * are static readonly and set once when the type initialises, and a few are plain static or const.
 */
using UnityEngine;
using System;

public static class ConstantValues {

		public static readonly int MINUTES_FOR_FUEL_REFILL = 7;
		/// <summary>
		/// Static initialisers run in textual order, so MINUTES_FOR_FUEL_REFILL must stay above
		/// this line. If it moved below, it would still read 0 here and the span would be zero;
		/// with 7 the result is a 7-minute TimeSpan.
		/// </summary>
		public static readonly TimeSpan FUEL_REFILL_TIME = TimeSpan.FromMinutes(MINUTES_FOR_FUEL_REFILL);

		public static readonly int HOURS_DELAY_MISSIONS = 7;
    
		public static readonly float UPGRADE_STAGE_POWER_INITIAL_VALUE = 8f;
		public static readonly float UPGRADE_STAGE_POWER_VALUEMAGNIFICATION = 1f;
		/// <summary>
		/// Three tiered ranges, each minimum below its maximum and both rising with tier: 15 to 70,
		/// 30 to 80, 40 to 95.
		/// </summary>
		public static readonly float POWER_SLIDER_TIER1_MIN = 15f;
		public static readonly float POWER_SLIDER_TIER1_MAX = 70f;
		public static readonly float POWER_SLIDER_TIER2_MIN = 30f;
		public static readonly float POWER_SLIDER_TIER2_MAX = 80f;
		public static readonly float POWER_SLIDER_TIER3_MIN = 40f;
		public static readonly float POWER_SLIDER_TIER3_MAX = 95f;
		public static readonly float UPGRADE_STAGE_GRIP_INITIAL_VALUE = 0f;
		public static readonly float UPGRADE_STAGE_GRIP_VALUEMAGNIFICATION = 5f;
		public static readonly int UPGRADE_STAGE_GRIP_MAXVALUE = 2500;
		public static readonly float UPGRADE_STAGE_WEIGHT_INITIAL_VALUE = 10f;
		public static readonly float UPGRADE_STAGE_WEIGHT_VALUEMAGNIFICATION = 1f;
		public static readonly int UPGRADE_STAGE_WEIGHT_MAXVALUE = 3000;
		public static readonly float UPGRADE_STAGE_GEARBOX_INITIAL_VALUE = 0f;
		public static readonly float UPGRADE_STAGE_GEARBOX_VALUEMAGNIFICATION = 1f;
		public static readonly int UPGRADE_STAGE_GEARBOX_MAXVALUE = 500;

		public static readonly MathVeltenix.RoundCriteria STATSPANEL_ROUND_CRITERIA = MathVeltenix.RoundCriteria.ToCeil;

		public static readonly float MATCHER_MAX_EASY_VALUE = -15f;
		public static readonly float MATCHER_MAX_MED_VALUE = 5f;
		public static readonly float MATCHER_MAX_ADV_VALUE = 15f;
		
		public static readonly Matcher.MATCH_CRITERIA TRAIN_COMPARE_CRITERIA = Matcher.MATCH_CRITERIA.HIGHEST;
		public static readonly Matcher.MATCH_CRITERIA LADDER_COMPARE_CRITERIA = Matcher.MATCH_CRITERIA.HIGHEST;
		public static readonly Matcher.MATCH_CRITERIA DAILY_COMPARE_CRITERIA = Matcher.MATCH_CRITERIA.HIGHEST;
		public static readonly Matcher.MATCH_CRITERIA CREW_COMPARE_CRITERIA = Matcher.MATCH_CRITERIA.HIGHEST;

		public static readonly int TUTORIAL_06_CASH = 25000;
		
		/// <summary>
		/// These two are const, unlike the static readonly fields around them, so their values are
		/// compiled into every expression that uses them and can appear in constant expressions.
		/// </summary>
		public const float GAMEPLAY_FICT_RPM_INCREASE = 0.04f;
		public const float GAMEPLAY_FICT_RPM_DECREASE = 0.006f;
		public static readonly float GAMEPLAY_WHEELROTATION_COEFICIENT = 0.4f;
		public static readonly float GAMEPLAY_WHEELSPIN_ROTATION_COEFICIENT = 3f;

		public static readonly float SHADER_TEXTURE_REFLEX_ROTATION = 0.00057f;
		public static readonly float SHADER_TEXTURE_REFLEX_OPACITYINGAMEPLAY = 0.35f;

		public static readonly float GAMEPLAY_INTERFACE_RESTARTBUTTON_ALPHAINDAILY = 0.3f;
		
		public static readonly string TUTORIAL_PLAYER = "Cars/Tutorial/t2 1 mustang";
		public static readonly string TUTORIAL_ENEMY = "Cars/Tutorial/t2 1 m1";

		public static readonly float GAMEPLAY_DELTATIME = 1f;
		public static readonly float AFTER_GAMEPLAY_DELTATIME = 1f;

		/// <summary>
		/// This array runs parallel to CAR_COLOR_NAMES: both have 34 entries, and one index picks a
		/// colour and its name together, so add or remove entries in both at the same position.
		/// Channels are written as whole numbers up to 255, and CustomizePaintMenu casts .r, .g and
		/// .b back to int, so they must stay whole. Only the first entry has alpha 0, since the
		/// three-argument constructor gives alpha 1.
		/// </summary>
		public static readonly Color[] CAR_COLOR_LIST = {
				new Color (0, 0, 0, 0),
				new Color (12, 39, 75),
				new Color (0, 9, 41),
				new Color (125, 0, 255),
				new Color (135, 135, 135),
				new Color (24, 24, 24),
				new Color (75, 0, 0),
				new Color (85, 69, 0),
				new Color (148, 46, 0),
				new Color (131, 54, 32),
				new Color (68, 86, 4),
				new Color (9, 21, 6),
		
				new Color (0, 0, 0),
				new Color (0, 3, 25),
				new Color (0, 74, 230),
				new Color (0, 1, 150),
				new Color (0, 20, 130),
				new Color (0, 25, 0),
				new Color (0, 130, 1),
				new Color (84, 140, 0),
				new Color (11, 140, 0),
				new Color (200, 84, 0),
				new Color (140, 47, 0),
				new Color (255, 162, 0),
				new Color (155, 0, 0),
				new Color (31, 0, 120),
				new Color (120, 0, 120),
				new Color (0, 0, 0),
				new Color (30, 30, 30),
				new Color (120, 120, 120),
				new Color (155, 155, 155),

				new Color (0, 16, 26),
				new Color (25, 2, 30),
				new Color (11, 0, 32)
		};
		public static readonly string[] CAR_COLOR_NAMES = {
				string.Empty,
				"lblue",
				"blue",
				"violet",
				"lgray",
				"gray",
				"red",
				"yellow",
				"orange",
				"pink",
				"lgreen",
				"green",
				"black",
				"Dark Blue",
				"Light Blue",
				"Electric Blue",
				"Boss Blue",
				"Dark Green",
				"Light Green",
				"Lime Green",
				"Boss Green",
				"Orange1",
				"Orange2",
				"Gold",
				"Red",
				"Purple",
				"Pink",
				"Black",
				"Gray",
				"Silver",
				"PearlWhite",
				"boss1",
				"boss2",
				"boss3"
		};

		/// <summary>
		/// These are plain static, not readonly, so any code can reassign them at runtime.
		/// NULL_COLOR_NUMBER 0 is the first entry of both colour arrays, and the enemy range 1 to
		/// 30 stays inside their 34 entries.
		/// </summary>
		public static int DEFAULT_CAR_COLOR_NUMBER = 1;
		public static int NULL_COLOR_NUMBER = 0;
		public static int MIN_ENEMYS_CAR_COLOR_NUMBER = 1;
		public static int MAX_ENEMYS_CAR_COLOR_NUMBER = 30;

		public static readonly int MARKS_QUANTITY = 5;

		public static readonly string LANGUAGE_PATH = "Languages";
		public static readonly string CURVES_PATH = "Cars/Curves";

		/// <summary>
		/// The trailing slash matters because CustomizeDecalMenu appends the decal name directly to
		/// this path; the other paths have no trailing slash.
		/// </summary>
		public static readonly string DECALS_PATH = "Decals/";

		/// <summary>
		/// This is a mutable array with three entries, so only indices 0 to 2 are valid, and its
		/// contents can change at runtime.
		/// </summary>
		public static int[] IMPORT_COST_BYTIER = {100, 200, 300};  

		public static readonly float GRIP_MODIFIER = 1000;
		public static readonly float GEARBOX_MODIFIER = 1000;
		public static readonly float RPM_MODIFIER_FOR_UPDATES_VALUES = 10f;

		public static readonly float carSpawnZoffset = 9;

		/// <summary>
		/// Members take implicit values 0 to 16 in declaration order, so inserting or reordering
		/// one shifts the number of every later member.
		/// </summary>
		public enum TRAIN_DECALS {
				flames,
				skull,
				tribal_blanco,
				tribal,
				stripes01_white,
				stripes01_black,
				stripes02,
				paint_splash,
				gradient_tribal,
				flower,
				tiger,
				zombies,
				onidragon,
				surf,
				dino,
				shark,
				wave
		}

}
