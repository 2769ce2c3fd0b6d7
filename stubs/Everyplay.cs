// Plain stand-in for the Everyplay gameplay-recording service: keeps the recording state and prints
// what it does; nothing is recorded or shared.
using UnityEngine;

public static class Everyplay
{
    public static bool isRecording;

    public static void StartRecording()
    {
        isRecording = true;
        Debug.Log("[everyplay] recording started");
    }

    public static void StopRecording()
    {
        isRecording = false;
        Debug.Log("[everyplay] recording stopped");
    }

    public static void ShowSharingModal()
    {
        Debug.Log("[everyplay] sharing dialog");
    }
}
