// Stand-in for Unity's platform services: Social (the leaderboard service and its sign-in) and the
// Android bridge (AndroidJavaClass, AndroidJavaObject). Each call prints itself; sign-in and score
// reports answer false, and a Java method that returns a value answers its default (no video ad).
using System;

namespace UnityEngine
{
    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("[Social] Authenticate");
            callback(false);
        }
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[Social] ReportScore " + score + " " + board);
            callback(false);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[Social] ShowLeaderboardUI");
        }
    }

    public class AndroidJavaObject
    {
        protected string _name;

        public AndroidJavaObject(string name)
        {
            _name = name;
        }

        public void Call(string methodName)
        {
            Console.WriteLine("[Android] " + _name + " " + methodName);
        }

        public T Call<T>(string methodName)
        {
            Call(methodName);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(_name + "." + fieldName);
        }
    }
}
