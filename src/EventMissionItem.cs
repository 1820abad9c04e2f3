using System;
using UnityEngine;

/// <summary>
/// One milestone of the butterfly event's ladder: the fairy fragments it asks, its reward's icon and amount, and its
/// claim button; shown as not reached, ready to claim or claimed. Its reward icon opens a mini pop-up naming the reward.
/// </summary>
public class EventMissionItem : MonoBehaviour
{
    private const string AMOUNT_FORMAT = "x{0}";

    public tk2dTextMesh targetText;
    public MinipopupBasicButton rewardButton;
    public tk2dSprite rewardIconSprite;
    public tk2dTextMesh rewardAmountText;
    public SpriteButton claimButton;
    public GameObject claimedObject;

    public event Action<EventMissionItem> OnClaimButtonClicked;

    private int rewardIndex;

    public int RewardIndex
    {
        get { return rewardIndex; }
    }

    public void Init(RewardItemData reward, int target, int index)
    {
        claimButton.OnClick += ClaimButtonClickHandler;
        UpdateData(reward, target, index);
    }

    /// <summary>Shows the milestone of that index: its target and its reward.</summary>
    public void UpdateData(RewardItemData reward, int target, int index)
    {
        rewardIndex = index;
        targetText.SetText(target.ToString());
        rewardIconSprite.SetSprite(reward.iconSpriteData);
        rewardAmountText.SetText(string.Format(AMOUNT_FORMAT, reward.GetRewardAmount()));
        rewardButton.popupTitle = Evmevan.Language.Get("ui_text_reward_" + reward.type.ToString().ToLowerInvariant(), "Game");
        rewardButton.popupDesc = string.Format(AMOUNT_FORMAT, reward.GetRewardAmount());
        rewardButton.miniPopup.SetTitle(rewardButton.popupTitle);
        rewardButton.miniPopup.SetDesc(rewardButton.popupDesc);
    }

    /// <summary>The reward icon's mini pop-up opens through the controller, which closes it with the others.</summary>
    public void SetMinipopup(BasicMiniPopupController miniPopupController)
    {
        rewardButton.miniPopupController = miniPopupController;
        rewardButton.Init();
    }

    public void SetStateNotAvailable()
    {
        claimButton.gameObject.SetActiveWithCheck(false);
        claimedObject.SetActiveWithCheck(false);
    }

    public void SetStateAvailable()
    {
        claimButton.gameObject.SetActiveWithCheck(true);
        claimedObject.SetActiveWithCheck(false);
    }

    public void SetStateClaimed()
    {
        claimButton.gameObject.SetActiveWithCheck(false);
        claimedObject.SetActiveWithCheck(true);
    }

    private void ClaimButtonClickHandler()
    {
        if (OnClaimButtonClicked != null)
        {
            OnClaimButtonClicked(this);
        }
    }
}
