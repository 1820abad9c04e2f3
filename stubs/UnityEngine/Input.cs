// Stand-in for Unity's Input: the mouse state that the player's touch command sets for one frame; no keyboard.
namespace UnityEngine
{
    public static class Input
    {
        internal static int touchFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>Presses the screen at that point for the next frame.</summary>
        public static void Touch(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0f);
            touchFrame = Time.frameCount + 1;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Time.frameCount == touchFrame;
        }

        /// <summary>The player has no keyboard: no key ever goes down.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
