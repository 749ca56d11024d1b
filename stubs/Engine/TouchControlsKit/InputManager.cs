// Stand-in for the Touch Controls Kit plug-in: its on-screen buttons answer from the engine
// stand-in's input.
using UnityEngine;

namespace TouchControlsKit
{
    public static class InputManager
    {
        /// <summary>True in the frame that a press began on the active game object of that name.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            foreach (Vector3 point in Input.Presses())
            {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(point), Vector2.zero);
                if (hit && hit.transform.gameObject.name == buttonName)
                    return true;
            }
            return false;
        }
    }
}
