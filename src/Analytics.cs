/*
 * Forwards game events to two analytics SDKs: GameAnalytics progression events, which map a local
 * status enum onto the SDK's own, and Adbrix first-time-experience and retention events, whose
 * stage-based names combine difficulty, stage number and action type.
 */
using System;
using IgaworksUnityAOS;
using KoganeUnityLib;

public class Analytics {


	public class GameAnalytics {
		public enum Status {
			Start,
			Complete,
			Fail,
			Undefined
		}

		public static void Init() {
			GameAnalyticsSDK.GameAnalytics.Initialize();
		}

		/// <summary>
		/// Any status other than Start, Complete and Fail, including Undefined, is sent as the
		/// SDK's Undefined status.
		/// </summary>
		public static void NewProgressionEvent(Status status, string message1, string message2, string message3) {
			GameAnalyticsSDK.GAProgressionStatus progressionStatus;
			switch (status) {
				case Status.Start:
					progressionStatus = GameAnalyticsSDK.GAProgressionStatus.Start;
					break;

				case Status.Complete:
					progressionStatus = GameAnalyticsSDK.GAProgressionStatus.Complete;
					break;

				case Status.Fail:
					progressionStatus = GameAnalyticsSDK.GAProgressionStatus.Fail;
					break;

				default:
					progressionStatus = GameAnalyticsSDK.GAProgressionStatus.Undefined;
					break;
			}
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, message1,
				message2, message3);
		}
	}

	public  class Adbrix {
		/// <summary>
		/// The numeric value of each member becomes the last segment of the Adbrix event name, so
		/// renumbering a member changes what is reported.
		/// </summary>
		public enum Type {
			Select  = 0,
			Hint1   = 1,
			Hint2   = 2,
			Hint3   = 3,
			Hint4   = 4,
			Hint5   = 5,
			Hint6   = 6,
			Hint7   = 7,
			Retry   = 8,
			Clear   = 9,
		}


		/// <summary>
		/// The name joins AdbrixLevelNum(level), the zero-filled stage number and the type number
		/// with dashes; for NORMAL and Hint2 it starts with 5 and ends with -2. DEBUG stages send
		/// nothing.
		/// </summary>
		public static void FirstTimeExperience(Type type, UnityGame.App.Scene.Stage.Level level, int no) {
			if (level == UnityGame.App.Scene.Stage.Level.DEBUG) {
				return;
			}
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience($"{UnityGame.App.Scene.Stage.AdbrixLevelNum(level)}-{no.ZeroFill(3)}-{(int) type}");
		}

		public static void Retention(Type type, UnityGame.App.Scene.Stage.Level level, int no) {
			if (level == UnityGame.App.Scene.Stage.Level.DEBUG) {
				return;
			}
			IgaworksUnityPluginAOS.Adbrix.retention($"{UnityGame.App.Scene.Stage.AdbrixLevelNum(level)}-{no.ZeroFill(3)}-{(int) type}");
		}

		public static void FirstTimeExperience(string name) {
			IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name);
		}

		public static void Retention(string name) {
			IgaworksUnityPluginAOS.Adbrix.retention(name);
		}

	}








}
