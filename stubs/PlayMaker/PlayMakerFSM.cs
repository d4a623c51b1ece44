// Stand-in for PlayMaker's FSM: the active state's name, set by tests.
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public string ActiveStateName { get; private set; } = "";

    public void SetState(string stateName) => ActiveStateName = stateName;

    // PlayMaker's Reset On Disable.
    void OnDisable() => ActiveStateName = "";
}
