/*
 * Holds connection defaults plus static helpers that read player preferences, using RemoteSettings
 * values as defaults, and apply them. Render quality and sound are applied straight to Unity's
 * QualitySettings and AudioListener. View distance and camera sensitivity are applied by invoking
 * static Action hooks that other code subscribes to. GetMaxFar and GetCameraSens turn the stored
 * preference numbers into values those subscribers can use.
 */
using System;
using UnityEngine;

using MMO.Client.Unity;
using UnityEngine.Events;

namespace Core
{
	public class GameSettings : NetSettings
	{
		public static readonly string PlayerPrefs_Region = "Op2.Region";
		public static readonly string PlayerPrefs_RenderQuality = "Op2.RenderQuality";
		public static readonly string PlayerPrefs_ControlId = "Op2.ControlId";
		public static readonly string PlayerPrefs_Sound = "Op2.Sound";
		public static readonly string PlayerPrefs_AutoAttack = "Op2.AutoAttack";
		public static readonly string PlayerPrefs_MaxDist = "Op2.MaxDist";
		public static readonly string PlayerPrefs_Sens = "Op2.Sens";

		public static Action onChangeMaxDist;
		public static Action onChangeCameraSens;


		public GameSettings()
		{
			ApplicationName = "MMO";
			ServerAddress = "23:5040";
			WorldName = "Start";
		}

		public static int GetDefaultRenderQuality()
		{
			// The remote default is 1, but screens 1280 pixels wide or narrower use the low-device
			// value, which defaults to 2.
			int defaultQuality = RemoteSettings.GetInt("DefaultQuality", 1);

			if (UnityEngine.Screen.width <= 1280)
				defaultQuality = RemoteSettings.GetInt("DefaultQuality_LowDevices", 2);

			return defaultQuality;
		}

		public static float GetCameraSens()
		{
			// Stored sensitivity 0–100 maps linearly onto 16–60. The default 30 gives 16 + 44*0.3
			// = 29.2.
			int sens = PlayerPrefs.GetInt(PlayerPrefs_Sens, (int)RemoteSettings.GetFloat("DefaultCameraSens", 30));
			float coof = sens / 100f;
			return 16 + 44 * coof;
		}

		public static float GetMaxFar()
		{
			float maxFar = 150.0f;
			// Stored 0 or any unknown value gives 150; 1 gives 130; 2 gives 100.
			int maxDist = PlayerPrefs.GetInt(PlayerPrefs_MaxDist, 0);
			if (maxDist == 1) maxFar = 130.0f;
			else if (maxDist == 2) maxFar = 100.0f;

			return maxFar;
		}

		public static void ApplyMaxDist()
		{
			if (onChangeMaxDist != null) onChangeMaxDist();
		}

		public static void ApplyCameraSens()
		{
			if (onChangeCameraSens != null) onChangeCameraSens();
		}

		public static void ApplyRenderQuality()
		{
			int quality = PlayerPrefs.GetInt(PlayerPrefs_RenderQuality, GetDefaultRenderQuality());
			QualitySettings.SetQualityLevel(quality);
		}

		public static void ApplySound()
		{
			int soundOff = PlayerPrefs.GetInt(PlayerPrefs_Sound, 0);
			// Any nonzero stored value both mutes and pauses audio.
			if (soundOff == 0)
			{
				AudioListener.volume = 1.0f;
				AudioListener.pause = false;
			}
			else
			{
				AudioListener.volume = 0.0f;
				AudioListener.pause = true;
			}
		}
	}
}
