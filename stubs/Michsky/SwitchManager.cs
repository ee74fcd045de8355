// Stand-in for Michsky's Modern UI switch: a component that holds its on/off state.
using UnityEngine;

namespace Michsky.UI.ModernUIPack
{
    public class SwitchManager : MonoBehaviour
    {
        public bool isOn = true;
    }
}
