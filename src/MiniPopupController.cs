/*
 * Opens a small info popup next to a tapped button and keeps it within bounds. Buttons register to
 * have their clicks routed here. A click closes any open popups and, unless it is a second tap on
 * the same button, takes a popup from one of several object pools, then positions, titles and
 * colours it and enables it. Init must run first: it reads the bounds from two editor transforms,
 * can replace the x bounds with the UI camera anchors, and wires the overlay that closes popups.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniPopupController : MonoBehaviour
{
    #region Attributes

    [Header("Boundary")]
    [Tooltip("Set the boundaries for mini popup to appear in")]
    public Transform topLeftBoundTrans;

    [Tooltip("Set the boundaries for mini popup to appear in")]
    public Transform bottomRightBoundTrans;

    [Tooltip("The overlay item to closepopup")]
    public tk2dUIItem blackOverlayUiItem;


    [Space(5)]
    public Transform popupContainer;
    public List<MiniPopup> activePopupList;
    public MiniPopupConfig config;

    /// <summary>
    /// Keyed by the button component's instance ID, so registering the same button twice adds
    /// neither a second entry nor a second click handler.
    /// </summary>
    private Dictionary<int, MiniPopupButton> popupDict = new Dictionary<int, MiniPopupButton>();

    public System.Action OnAnyMinipopupButtonClick;
    public System.Action OnMiniPopupTriggered;


    public string popupPoolName = "AncientMiniPopup";

    [Space(5)]
    public bool overrideWithCameraAnchors = true;
    private float minX, maxX, minY, maxY;
    private bool isInit;

    /// <summary>
    /// Holds the GameObject ID of the button whose popup is open; a second tap on it closes instead
    /// of reopening, which makes each button a toggle.
    /// </summary>
    private int? lastClickObjectId = null;
    private bool hasCustomConfig;

    public bool IsMiniPopupAllowed { get; set; }

    #endregion

    #region Properties

    private ObjectPool _miniPopupPool;
    /// <summary>
    /// Fetched from the manager on first access and then cached.
    /// </summary>
    private ObjectPool MiniPopupPool
    {
        get
        {
            if (_miniPopupPool == null)
            {
                _miniPopupPool = MonoSingleton<ObjectPoolManager>.Instance.GetPool(popupPoolName);

            }

            return _miniPopupPool;
        }
    }

    private ObjectPool _memoryMiniPopupPool;
    private ObjectPool MemoryMiniPopupPool
    {
        get
        {
            if (_memoryMiniPopupPool == null)
            {
                _memoryMiniPopupPool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("MemoryMinipopup");

            }

            return _memoryMiniPopupPool;
        }
    }


    #endregion 
    

    /// <summary>
    /// Only x is replaced; y still comes from the editor transforms.
    /// </summary>
    private void ReadjustBoundsBasedOnAnchor()
    {
        //adjust minX and maxX of popup boundary based on the anchor on top left and top right of the screen
        minX = MonoSingleton<UIManager>.Instance.leftCameraAnchor.transform.position.x;
        maxX = MonoSingleton<UIManager>.Instance.rightCameraAnchor.transform.position.x;
    }

    public virtual void Init()
    {
        if (!isInit)
        {
            //setting the boundaries based on setup on editor
            var topLeftPos = topLeftBoundTrans.position;
            var bottomRightPos = bottomRightBoundTrans.position;
            // The top-left transform gives minX and maxY, and the bottom-right one gives maxX and
            // minY.
            minX = topLeftPos.x;
            maxX = bottomRightPos.x;
            minY = bottomRightPos.y;
            maxY = topLeftPos.y;

            if (blackOverlayUiItem != null)
            {
                blackOverlayUiItem.OnClick += OverlayClickHandler;
            }

            MiniPopupPool.poolContainer = popupContainer;

            if (overrideWithCameraAnchors)
            {
                ReadjustBoundsBasedOnAnchor();
            }
            hasCustomConfig = config != null; 

            isInit = true;
        }
    }

    protected virtual void OverlayClickHandler()
    {
        ClosePopups();

        lastClickObjectId = null;
    }

    public void CloseAllPopup()
    {
        ClosePopups();
        lastClickObjectId = null;
    }

    /// <summary>
    /// Popups are disabled rather than destroyed; the list is emptied, so none are tracked until
    /// the next open.
    /// </summary>
    private void ClosePopups()
    {
        if (activePopupList.Count > 0)
        {
            foreach (MiniPopup popup in activePopupList)
            {
                popup.IsEnabled = false;
            }

            activePopupList.Clear();
        }
    }

    #region PopupButtonHandlers

    private void OnClickPopupButtonHandler(tk2dUIItem uIItem)
    {
        // Fires before the allow and init checks, so listeners hear every registered click even
        // when no popup will open.
        if (OnAnyMinipopupButtonClick != null)
        {
            OnAnyMinipopupButtonClick();
        }
        
        if (!IsMiniPopupAllowed || !isInit) return;

        MiniPopupButton clickedButton = uIItem.GetComponent<MiniPopupButton>();
        ShowMiniPopup(clickedButton);
    }

    #endregion

    #region MiniPopupInit

    public void RegisterPopupButton(MiniPopupButton button)
    {
        if (popupDict.ContainsKey(button.GetInstanceID()) == false)
        {
            popupDict.Add(button.GetInstanceID(), button);
            button.OnClickUIItem += OnClickPopupButtonHandler;
        }

    }

    public void RemovePopupButton(MiniPopupButton button)
    {
        if (popupDict.ContainsKey(button.GetInstanceID()) == true)
        {
            popupDict.Remove(button.GetInstanceID());
            button.OnClickUIItem -= OnClickPopupButtonHandler;
        }
    }

    public void ShowMiniPopup(MiniPopupButton button)
    {
        ClosePopups();
        if (lastClickObjectId != null && button.gameObject.GetInstanceID() == lastClickObjectId.Value)
        {
            lastClickObjectId = null;
            return;
        }
        OpenPopupPos(button);

        // Stored as the GameObject's ID, not the component ID used in popupDict; only when the
        // button's popup opened, so that the next tap on a button whose popup was disabled opens it.
        lastClickObjectId = button.IsMyPopupEnabled ? button.gameObject.GetInstanceID() : (int?)null;

        if (OnMiniPopupTriggered != null)
        {
            OnMiniPopupTriggered();
        }
    }

    /// <summary>
    /// There are three sources: INDEPENTDENT buttons use the memory pool and its MemoryPopup,
    /// buttons naming a pool use that pool, and the rest use popupPoolName.
    /// </summary>
    private void OpenPopupPos(MiniPopupButton button)
    {
        if (!button.IsMyPopupEnabled)
            return;

        Vector3 btnPos = button.transform.position;

        MiniPopup popup = null;

        if (button.miniPopupType == MiniPopup.PopupTypes.INDEPENTDENT)
        {
            popup = MemoryMiniPopupPool.RequestObject().GetComponent<MemoryPopup>();
        }
        else if(!string.IsNullOrEmpty(button.customMiniPopupPool))
        {
            popup = MonoSingleton<ObjectPoolManager>.Instance.GetPool(button.customMiniPopupPool).RequestObject().GetComponent<MiniPopup>();

        }
        else
        {
            popup = MiniPopupPool.RequestObject().GetComponent<MiniPopup>();
        }

        popup.transform.SetParent(popupContainer);
        popup.InitClosePopupButton(this);

        // Pools can hand back an object already in the list, so it is added only once.
        if (activePopupList.Contains(popup) == false)
        {
            activePopupList.Add(popup);
        }

        if(popup.isAutoAdjust)
        {
            Vector3 adjustedPos;
            // The four borders are packed as x = left, y = right, z = top, w = bottom for the
            // popup placed at the button.
            Vector4 borders = popup.GetPreCalculatedBorders(btnPos);
            if (!CheckInBoundary(borders))
            {
                adjustedPos = ReadjustPopupPos(borders, btnPos);
            }
            else
            {
                // When it fits, the popup stays at the button and moves 1 unit toward negative z;
                // an adjusted position keeps the button's z.
                adjustedPos = button.transform.position;
                adjustedPos.z += -1;
            }

            popup.RelocatePopup(adjustedPos, button.transform.position, button.offsetY, button.miniPopupType);
            popup.SetTitle(button.popupTitle);
            popup.SetDesc(button.popupDesc);
            if(hasCustomConfig)
            {
                popup.UpdateUIBasedOnState(button.bingoRuneState);

                // States not listed below keep the active colours.
                MiniPopupConfig.ColorConfig targetConfig = config.activeConfig;
                switch (button.bingoRuneState)
                {
                    case MiniPopupButton.BingoRuneState.ACTIVE:
                        targetConfig = config.activeConfig;
                        break;

                    case MiniPopupButton.BingoRuneState.INACTIVE:
                        targetConfig = config.inactiveConfig;
                        break;

                    case MiniPopupButton.BingoRuneState.BOOSTEDACTIVE:
                        targetConfig = config.activeBoostedConfig;
                        break;
                }

                popup.SetColorBasedOnConfig(targetConfig);
            }
        }
        else
        {
            var memoryPopup = popup as MemoryPopup;
            // Sits 0.01 below the button's z and is filled from the first item of the monthly
            // bingo card.
            memoryPopup.transform.SetPositionZ(button.transform.position.z - .01f);
            memoryPopup.UpdateUI(MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetItem(0));
        }
        
        popup.IsEnabled = true;

    }

    private bool CheckInBoundary(Vector4 borders)
    {
        var left = borders.x;
        var right = borders.y;
        var top = borders.z;
        var bottom = borders.w;

        //left outer most point has overflown the border
        if (left < minX)
        {
            return false;
        }

        //right outer most point has overflown the border
        if (right > maxX)
        {
            return false;
        }

        //top outer most point has overflown the border
        if (top > maxY)
        {
            return false;
        }

        //bottom outer most point has overflown the border
        if (bottom < minY)
        {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Shifts the popup's centre so the overflowed edge lands on the bound, and assumes the popup
    /// is centred on pos. With minX -5 and borders from -6 to -2 (length 4), x becomes -5 + 2 = -3.
    /// Left wins over right, and top over bottom, when both overflow.
    /// </summary>
    private Vector3 ReadjustPopupPos(Vector4 borders, Vector3 pos)
    {
        var left = borders.x;
        var right = borders.y;
        var top = borders.z;
        var bottom = borders.w;

        float xLength = right - left;
        float yLength = top - bottom;
        Vector3 adjustedPos = pos;

        if (left < minX)
        {
            adjustedPos.x = minX + (xLength / 2);
        }
        else if (right > maxX)
        {
            adjustedPos.x = maxX - (xLength / 2);
        }

        if (top > maxY)
        {
            adjustedPos.y = maxY - (yLength / 2);
        }
        else if (bottom < minY)
        {
            adjustedPos.y = minY + (yLength / 2);
        }

        return adjustedPos;

    }

    #endregion

    private void Awake()
    {

    }
}
