// Stand-in for the Unity engine's Social API: a plain local stand-in for the sign-in/achievements service.
// Progress is kept in a file under Application.persistentDataPath, as the service keeps what a player
// reported; every report succeeds. Reports and loads are logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double progress;
            public bool completed => progress >= 100.0;
        }

        static List<Achievement> achievements;

        static string FilePath => Path.Combine(Application.persistentDataPath, "Achievements.txt");

        // Read from the file on first use, one "id=progress" a line.
        static List<Achievement> Achievements
        {
            get
            {
                if (achievements != null) return achievements;
                achievements = new List<Achievement>();
                foreach (var (id, value) in PlayerPrefs.ReadLines(FilePath))
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v))
                        achievements.Add(new Achievement { id = id, progress = v });
                return achievements;
            }
        }

        internal static void Reset() => achievements = null;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var a = Achievements.FirstOrDefault(x => x.id == achievementID);
            if (a == null) Achievements.Add(a = new Achievement { id = achievementID });
            // The progress the service already holds changes nothing: no report is shown.
            else if (a.progress == progress) { callback?.Invoke(true); return; }
            a.progress = progress;
            File.WriteAllLines(FilePath, Achievements.Select(x => x.id + "=" + x.progress.ToString(CultureInfo.InvariantCulture)));
            StandIn.Runtime.Log("social: reported " + achievementID + " " + progress + "%");
            callback?.Invoke(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            StandIn.Runtime.Log("social: loaded " + Achievements.Count + " achievements");
            callback?.Invoke(Achievements.ToArray<IAchievement>());
        }
    }
}
