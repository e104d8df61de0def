// Stand-in for the standard mouse-look camera script (outside code, not the script itself): GameMgr
// only turns it on and off; the start program turns the player by hand.
using UnityEngine;

public class MouseLook : MonoBehaviour { }
