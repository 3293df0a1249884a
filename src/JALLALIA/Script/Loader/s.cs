/*
 * Writes a message to the Unity console with its log type as a prefix, for example "[Server] msg";
 * err writes it as an error.
 */
using UnityEngine;

// 게임 로그
public class s
{
    public enum LogType { File, Server }

    public static void dbg(LogType type, string msg)
    {
        Debug.Log("[" + type + "] " + msg);
    }

    public static void err(LogType type, string msg)
    {
        Debug.LogError("[" + type + "] " + msg);
    }
}
