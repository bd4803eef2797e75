// Stand-in for EasyJoystick, a bought touch-joystick component; nothing calls its members.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
}
