// Trial only: empty placeholders for the classes not written yet; each goes when its class is written.
public class AlphaLoopTween : UnityEngine.MonoBehaviour {}
public class AncientJadeLootbox : UnityEngine.MonoBehaviour {}
public class AttributesUI : UnityEngine.MonoBehaviour {}
public class BingoItemUI : UnityEngine.MonoBehaviour {}
public class BoostedRuneLineGlowEffect : UnityEngine.MonoBehaviour {}
public class MiniPopup : UnityEngine.MonoBehaviour {}
public class MiniPopupButton : UnityEngine.MonoBehaviour {}
public class MiniPopupConfig : UnityEngine.MonoBehaviour {}
public class MonthlySkillManager : MonoSingleton<MonthlySkillManager> { public class MonthlySkill {} }
public class MonthlySkillSettings : UnityEngine.MonoBehaviour { public enum ColorType { Blue, Gold, Green, Legendary, Purple, Red } }
public class RotatingGlowEffect : UnityEngine.MonoBehaviour {}
public class UpgradeBingoItemUI : UnityEngine.MonoBehaviour {}
public class WaitForTapEffect : UnityEngine.MonoBehaviour {}
public class KingMountManager : MonoSingleton<KingMountManager> {}
public class MonthlyLevelManager : MonoSingleton<MonthlyLevelManager> {}
public class DailyDungeonManager : MonoSingleton<DailyDungeonManager> {}
public class SlidingMessage : UnityEngine.MonoBehaviour {}
public class ShopMenuList : UnityEngine.MonoBehaviour {}
public class ShopMenuListItemWithDesc : UnityEngine.MonoBehaviour {}
public class MemoryPopup : UnityEngine.MonoBehaviour {}
public class TweenBarValueWidth : UnityEngine.MonoBehaviour {}
public class SetBarValueWidth : UnityEngine.MonoBehaviour {}
public class BingoLineCompleteEffect : UnityEngine.MonoBehaviour {}
public class BingoChestRewardItemEffect : UnityEngine.MonoBehaviour {}
public class BingoChestParticleFlyEffect : UnityEngine.MonoBehaviour {}
public class TutorialManagerSaveData : UnityEngine.MonoBehaviour {}
public class BingoCard<T> { public class BingoLine {} }
