// Starts the game as the host does: a fresh data folder, the game's static state as at load,
// the engine stand-in reset and the host's scene loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Localization;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class GameSession
	{
		static Dictionary<FieldInfo, object> initialStatics;
		static readonly FieldInfo quadPen = typeof(TextRenderer).GetField("quadPen", BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>Starts the game with a new data folder (or the given one) and runs the boot frames.</summary>
		public static string Start(string dataPath = null, int frames = 5)
		{
			dataPath ??= Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
			Environment.SetEnvironmentVariable("RANDOM_SEED", "1");
			RestoreStatics();
			Runtime.Reset();
			Runtime.LoadScene(Path.Combine(AppContext.BaseDirectory, "Main.scene.json"));
			Runtime.Frames(frames);
			return dataPath;
		}

		/// <summary>Taps the active object with that name or path; fails the test if there is none.</summary>
		public static void Click(string nameOrPath)
		{
			GameObject target = Runtime.Find(nameOrPath);
			Assert.True(target != null, "no active object " + nameOrPath);
			Assert.True(Runtime.Click(target), nameOrPath + " has no enabled collider");
		}

		public static T Find<T>(string nameOrPath) where T : Component
		{
			GameObject target = Runtime.Find(nameOrPath, false);
			Assert.True(target != null, "no object " + nameOrPath);
			return target.GetComponent<T>();
		}

		/// <summary>The strings of the active TextRenderers that have drawn something, as the host's show lists them.</summary>
		public static List<string> ShownTexts() => Runtime.Objects.Select(go => go.GetComponent<TextRenderer>())
			.Where(t => t != null && t.enabled && Runtime.IsActive(t.gameObject) && (int)quadPen.GetValue(t) > 0)
			.Select(t => LocalizationManager.Instance.GetLocalizedString(t.ThisRenderersText) + t.additionalText).ToList();

		static void RestoreStatics()
		{
			IEnumerable<FieldInfo> fields = typeof(GameManager).Assembly.GetTypes()
				.Where(type => !type.IsGenericTypeDefinition)
				.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(field => !field.IsLiteral && !field.IsInitOnly);
			if (initialStatics == null)
				initialStatics = fields.ToDictionary(field => field, field => field.GetValue(null));
			foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
				entry.Key.SetValue(null, entry.Value);
		}
	}
}
