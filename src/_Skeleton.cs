// Trial only: empty placeholders for the classes not written yet; each goes when its class is written.
public class CustomCreatureUI : UnityEngine.MonoBehaviour {}
public class Fairy : UnityEngine.MonoBehaviour { public enum Type { Normal, Premium, Offer, Event } public enum Bonus { Player, Skill, Modifier, StatBoost } public enum Offer { Gem, IAP } }
public class FairyBonusData : UnityEngine.MonoBehaviour {}
public class FairyOfferData : UnityEngine.MonoBehaviour {}
public class FairySettings : UnityEngine.MonoBehaviour {}
public class IdolEventMission : UnityEngine.MonoBehaviour {}
public class IdolQuestManager : MonoSingleton<IdolQuestManager> { public enum IdolQuests { None, MiniCrabIdol, GoldenRayIdol, BurrowerCrabIdol } }
public class MissionData : UnityEngine.MonoBehaviour {}
public class MissionSaveData : UnityEngine.MonoBehaviour {}
public class ParticleExplosionEffect : UnityEngine.MonoBehaviour {}
public class RewardItemData : UnityEngine.MonoBehaviour {}
public class TournamentLeaderboardItem : UnityEngine.MonoBehaviour {}
public class TournamentPrizeItem : UnityEngine.MonoBehaviour {}
public class WaitForTapEffect : UnityEngine.MonoBehaviour {}
public class TournamentManager : MonoSingleton<TournamentManager> {}
public class EventBugManager : MonoSingleton<EventBugManager> {}
public class CoopGameManager : MonoSingleton<CoopGameManager> {}
public class DailyDungeonManager : MonoSingleton<DailyDungeonManager> {}
public class RewardManager : MonoSingleton<RewardManager> {}
public class SlidingMessage : UnityEngine.MonoBehaviour {}
public class ShopMenuList : UnityEngine.MonoBehaviour {}
public class ShopMenuListItemWithDesc : UnityEngine.MonoBehaviour {}
public class EventBug : UnityEngine.MonoBehaviour {}
public class LoopAudio : UnityEngine.MonoBehaviour {}
public class TournamentMissionData : UnityEngine.MonoBehaviour {}
public class TutorialManagerSaveData : UnityEngine.MonoBehaviour {}
public class FairyManagerSaveData : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData_v19 : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData_v20 : UnityEngine.MonoBehaviour {}
public class MissionManagerSaveData_v43 : UnityEngine.MonoBehaviour {}
public class TimedMissionSaveData : UnityEngine.MonoBehaviour {}
public class IdolQuestSaveData : UnityEngine.MonoBehaviour {}
