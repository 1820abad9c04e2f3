using UnityEngine;

/// <summary>
/// A cell of the collection tab: a set's creature, name and rarity, how many of each of its parts the player has and
/// how many whole sets they make, its selection frame and its new alert.
/// </summary>
public class CollectionItemUI : MonoBehaviour
{
    public SpriteButton button;
    public GameObject selectedUIContainer;
    public CustomCreatureUI creatureUI;
    public tk2dTextMesh titleText;
    public tk2dBaseSprite rarityIconSprite;
    public tk2dTextMesh coreAmountText;
    public tk2dTextMesh leftAmountText;
    public tk2dTextMesh rightAmountText;
    public tk2dTextMesh legsAmountText;
    public tk2dTextMesh setAmountText;
    public Color enabledColor = Color.white;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public AlertIcon itemAlertIcon;

    /// <summary>Starts unselected and with no alert.</summary>
    public void Init()
    {
        selectedUIContainer.SetActiveWithCheck(false);
        itemAlertIcon.SetActive(false);
    }
}
