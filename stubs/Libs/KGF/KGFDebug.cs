// Replacement for KGFDebug (an asset-store logging library): one line per message on the console, e.g. "[Info][Photon] message".
using System;

public static class KGFDebug
{
    public static void LogDebug(string message)
    {
        Write("Debug", null, message);
    }

    public static void LogDebug(string message, string category)
    {
        Write("Debug", category, message);
    }

    public static void LogInfo(string message)
    {
        Write("Info", null, message);
    }

    public static void LogInfo(string message, string category)
    {
        Write("Info", category, message);
    }

    public static void LogWarning(string message, string category)
    {
        Write("Warning", category, message);
    }

    public static void LogError(string message, string category)
    {
        Write("Error", category, message);
    }

    private static void Write(string level, string category, string message)
    {
        Console.Out.WriteLine(category == null ? string.Format("[{0}] {1}", level, message) : string.Format("[{0}][{1}] {2}", level, category, message));
    }
}
