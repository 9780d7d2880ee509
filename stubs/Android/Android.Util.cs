// Stands in for Android.Util.Log of Mono.Android: each entry is one line on the console (the device log).
namespace Android.Util
{
    public static class Log
    {
        public static void Debug(string tag, string msg)
        {
            System.Console.Out.WriteLine("D/" + tag + ": " + msg);
        }

        public static void Warn(string tag, string msg)
        {
            System.Console.Out.WriteLine("W/" + tag + ": " + msg);
        }

        public static void Error(string tag, string msg)
        {
            System.Console.Out.WriteLine("E/" + tag + ": " + msg);
        }
    }
}
