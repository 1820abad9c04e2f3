// Trial only: empty placeholders for the classes not written yet; each goes when its class is written.
public class AlphaLoopTween : UnityEngine.MonoBehaviour {}
public class AncientJadeLootbox : UnityEngine.MonoBehaviour {}
public class AttributesUI : UnityEngine.MonoBehaviour {}
public class BingoItemUI : UnityEngine.MonoBehaviour {}
public class BoostedRuneLineGlowEffect : UnityEngine.MonoBehaviour {}
public class CustomCreatureUI : UnityEngine.MonoBehaviour {}
public class Fairy : UnityEngine.MonoBehaviour { public enum Type { Normal, Premium, Offer, Event } public enum Bonus { Player, Skill, Modifier, StatBoost } public enum Offer { Gem, IAP } }
public class FairyBonusData : UnityEngine.MonoBehaviour {}
public class FairyOfferData : UnityEngine.MonoBehaviour {}
public class FairySettings : UnityEngine.MonoBehaviour {}
public class IdolEventMission : UnityEngine.MonoBehaviour {}
public class IdolQuestManager : MonoSingleton<IdolQuestManager> { public enum IdolQuests { None, MiniCrabIdol, GoldenRayIdol, BurrowerCrabIdol } }
public class MiniPopup : UnityEngine.MonoBehaviour {}
public class MiniPopupButton : UnityEngine.MonoBehaviour {}
public class MiniPopupConfig : UnityEngine.MonoBehaviour {}
public class MissionData : UnityEngine.MonoBehaviour {}
public class MissionSaveData : UnityEngine.MonoBehaviour {}
public class MonthlySkillManager : MonoSingleton<MonthlySkillManager> { public class MonthlySkill {} }
public class MonthlySkillSettings : UnityEngine.MonoBehaviour { public enum ColorType { Blue, Gold, Green, Legendary, Purple, Red } }
public class ParticleExplosionEffect : UnityEngine.MonoBehaviour {}
public class RewardItemData : UnityEngine.MonoBehaviour {}
public class RotatingGlowEffect : UnityEngine.MonoBehaviour {}
public class TournamentLeaderboardItem : UnityEngine.MonoBehaviour {}
public class TournamentPrizeItem : UnityEngine.MonoBehaviour {}
public class UpgradeBingoItemUI : UnityEngine.MonoBehaviour {}
public class TournamentManager : MonoSingleton<TournamentManager> {}
public class KingMountManager : MonoSingleton<KingMountManager> {}
public class MonthlyLevelManager : MonoSingleton<MonthlyLevelManager> {}
public class EventBugManager : MonoSingleton<EventBugManager> {}
public class CoopGameManager : MonoSingleton<CoopGameManager> {}
public class RewardManager : MonoSingleton<RewardManager> {}
public class MemoryPopup : UnityEngine.MonoBehaviour {}
public class EventBug : UnityEngine.MonoBehaviour {}
public class LoopAudio : UnityEngine.MonoBehaviour {}
public class TweenBarValueWidth : UnityEngine.MonoBehaviour {}
public class SetBarValueWidth : UnityEngine.MonoBehaviour {}
public class BingoLineCompleteEffect : UnityEngine.MonoBehaviour {}
public class BingoChestRewardItemEffect : UnityEngine.MonoBehaviour {}
public class BingoChestParticleFlyEffect : UnityEngine.MonoBehaviour {}
public class TournamentMissionData : UnityEngine.MonoBehaviour {}
public class FairyManagerSaveData : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData_v19 : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData_v20 : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData_v43 : UnityEngine.MonoBehaviour {}
public class TimedMissionSaveData : UnityEngine.MonoBehaviour {}
public class IdolQuestSaveData : UnityEngine.MonoBehaviour {}
public class BingoCard<T> { public class BingoLine {} }
