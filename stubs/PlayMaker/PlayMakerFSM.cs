// Stand-in for PlayMaker's FSM: the active state's name (no FSM runs here, so none is entered).
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public string ActiveStateName { get; private set; } = "";
}
