// Stand-in for the Unity engine's Social API: a plain local stand-in for the sign-in/achievements service.
// Progress is kept in memory; every report succeeds. Reports and loads are logged.
using System;
using System.Collections.Generic;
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

        static readonly List<Achievement> achievements = new List<Achievement>();

        internal static void Reset() => achievements.Clear();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var a = achievements.FirstOrDefault(x => x.id == achievementID);
            if (a == null) achievements.Add(a = new Achievement { id = achievementID });
            a.progress = progress;
            StandIn.Runtime.Log("social: reported " + achievementID + " " + progress + "%");
            callback?.Invoke(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            StandIn.Runtime.Log("social: loaded " + achievements.Count + " achievements");
            callback?.Invoke(achievements.ToArray<IAchievement>());
        }
    }
}
