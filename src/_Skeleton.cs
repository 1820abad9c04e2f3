// Trial only: empty placeholders for the classes not written yet; each goes when its class is written.
public class WaitForTapEffect : UnityEngine.MonoBehaviour {}
public class DailyDungeonManager : MonoSingleton<DailyDungeonManager> {}
public class SlidingMessage : UnityEngine.MonoBehaviour {}
public class ShopMenuList : UnityEngine.MonoBehaviour {}
public class ShopMenuListItemWithDesc : UnityEngine.MonoBehaviour {}
public class TutorialManagerSaveData : UnityEngine.MonoBehaviour {}
