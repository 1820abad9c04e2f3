// Stand-in for CodeStage AntiCheat's ObscuredPrefs: the game stores nothing in it, so no alteration is ever detected.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static Action onAlterationDetected;
    }
}
