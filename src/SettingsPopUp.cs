/*
 * Runs the settings pop-up. Two volume sliders feed AudioManager, and account buttons log in, link
 * or switch accounts through CloudSaveManager. Labels show the version, player name and user ID,
 * with a button that copies the ID to the clipboard. Init attaches every handler once, and
 * PrepareBeforeShowPopUp re-reads all state each time the pop-up is about to show. Each account
 * request shows the processing overlay and its callback hides it, then either refreshes the
 * buttons and ID or opens a RESTART, INTERNET_REQUIRED or ERROR pop-up.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class SettingsPopUp : PopUp
{
	public tk2dUIScrollbar bgmVolumeSlider;
	public tk2dUIScrollbar sfxVolumeSlider;

    /// <summary>
    /// All buttons in this array share one click handler, and UpdateButtons always gives them the
    /// same enabled state and text.
    /// </summary>
    public LoginButton[] gameServiceLoginButtons;
    public LoginButton facebookLoginButton;

    public tk2dTextMesh versionLabel;
	public tk2dTextMesh userIdText;

	public UnityEngine.UI.Text playerNameText;
	public SpriteButton changePlayerNameButton;
	public ThreeModeSpriteButton copyUserIdButton;

	public NotificationUI notificationUI;
	public PowerSavingUI powerSavingUI;

	/// <summary>
	/// Handlers are attached only when base Init succeeds, and its result is returned unchanged.
	/// UpdateSlider runs before OnScroll is subscribed, so loading the stored volumes never reaches
	/// the volume handlers.
	/// </summary>
	public override bool Init()
	{
		if(base .Init())
		{
			UpdateSlider();
			bgmVolumeSlider.OnScroll += BgmVolumeSliderChanged;
			sfxVolumeSlider.OnScroll += SfxVolumeSliderChanged;
			// Releasing either the thumb or the bar of either slider persists the settings.
			// Dragging changes volume live through OnScroll, while SaveSetting runs once per
			// release.
			bgmVolumeSlider.thumbBtn.OnRelease += SliderReleased;
			bgmVolumeSlider.barUIItem.OnRelease += SliderReleased;
			sfxVolumeSlider.thumbBtn.OnRelease += SliderReleased;
			sfxVolumeSlider.barUIItem.OnRelease += SliderReleased;

            for (int i = 0; i < gameServiceLoginButtons.Length; i++)
            {
                gameServiceLoginButtons[i].OnClick += GameServiceLoginButtonClickHandler;
            }
            facebookLoginButton.OnClick += FacebookLoginButtonClickHandler;
			changePlayerNameButton.OnClick += ChangePlayerNameButtonClickHandler;
			copyUserIdButton.OnClick += CopyUserIdButtonClickHandler;

			notificationUI.Init();
			powerSavingUI.Init();

			// Keeps the name label in step with renames made while the pop-up exists, not only at
			// show time.
			PlayerSystem.Instance.OnNameChanged += PlayerSystemNameChangedHandler;

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// A press in Enabled mode switches the button to AlternateEnabled and then copies. A press in
	/// AlternateEnabled stays in that mode and copies again. A press in Disabled copies nothing.
	/// UpdateUserID later sets the mode back to Enabled or Disabled. When no user is logged in at
	/// the moment of the press, an empty string goes to the clipboard instead of an ID.
	/// </summary>
	void CopyUserIdButtonClickHandler()
	{
		if (copyUserIdButton.ButtonMode == ThreeModeSprite.Mode.Enabled)
		{
			copyUserIdButton.ButtonMode = ThreeModeSprite.Mode.AlternateEnabled;
		}

		if (copyUserIdButton.ButtonMode != ThreeModeSprite.Mode.Disabled)
		{
			if (CloudSaveManager.Instance.IsUserLoggedIn)
			{
				UniPasteBoard.SetClipBoardString(CloudSaveManager.Instance.UserId);
			}
			else
			{
				UniPasteBoard.SetClipBoardString(string.Empty);
			}
		}
	}

	void ChangePlayerNameButtonClickHandler()
	{
		// Opens the name pop-up on top of this one; the name label is refreshed by
		// PlayerSystemNameChangedHandler, not here.
		PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.CHANGE_NAME, false);
	}

	void PlayerSystemNameChangedHandler()
	{
		UpdatePlayerName();
	}

    void GameServiceLoginButtonClickHandler()
    {
        GameServiceLoginButtonClicked();
    }

    /// <summary>
    /// Picks an action from two states: whether the cloud account has a game-service link, and
    /// whether GameAgent is signed in. With no link, it logs in with the game service if no cloud
    /// user exists, and otherwise links the current user. With a link and GameAgent signed in, it
    /// compares GameAgent's account ID with the stored game-service ID. With a link but GameAgent
    /// signed out, it links again. Both link paths finish in GameServiceLinkCompleteCallback and
    /// the login path in LoginCompleteCallback.
    /// </summary>
    void GameServiceLoginButtonClicked()
    {
        if (!CloudSaveManager.Instance.IsUserGameServiceLinked)
        {
            if (!CloudSaveManager.Instance.IsUserLoggedIn)
            {
                UIManager.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LoginWithGameService(LoginCompleteCallback);
            }
            else
            {
                //Link account
                UIManager.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LinkWithGameService(GameServiceLinkCompleteCallback);
            }
        }
        else
        {
            if (GameAgent.Instance.isLogined())
            {
                //Already Linked with Game Service
                if (GameAgent.Instance.getAccountId() == CloudSaveManager.Instance.UserGameServiceId)
                {
                    //same account
                    if(string.IsNullOrEmpty(PlayerSystem.Instance.CloudSaveId))
                    {
                        // Only back-fills CloudSaveId with the cloud username when it is empty; no
                        // overlay, request or UI refresh happens in this case.
                        PlayerSystem.Instance.CloudSaveId = CloudSaveManager.Instance.Username;
                    }
                }

                else
                {
                    //Game Service Account mismatch
                    CloudSaveManager.Instance.IsCloudSaveEnabled = false;//turn off save
                    UIManager.Instance.ShowProcessingOverlay();
                    // The overlay stays up across both requests and is hidden in every final
                    // branch. A failed logout ends with INTERNET_REQUIRED or ERROR and cloud save
                    // stays off. A successful logout leads to a fresh game-service login.
                    CloudSaveManager.Instance.Logout((logoutResult) =>
                    {
                        if (logoutResult == CloudSaveManager.CloudResult.SUCCESS)
                        {
                            CloudSaveManager.Instance.LoginWithGameService((CloudSaveManager.CloudResult loginResult) =>
                            {
                                if (loginResult == CloudSaveManager.CloudResult.SUCCESS || loginResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
                                {
                                    // SUCCESS and REQUIRE_RESTART both end in a restart. Local
                                    // saving is switched off before the data is cleared, and the
                                    // RESTART pop-up is then shown.
                                    SaveGameSystem.Instance.IsSaveEnabled = false;
                                    SaveGameSystem.Instance.ClearSaveData();

                                    UIManager.Instance.HideProcessingOverlay();

                                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART, false);
                                }
                                else if (loginResult == CloudSaveManager.CloudResult.NO_INTERNET)
                                {
                                    UIManager.Instance.HideProcessingOverlay();
                                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
                                }
                                else
                                {
                                    UIManager.Instance.HideProcessingOverlay();
                                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
                                }
                            });
                        }
                        else if (logoutResult == CloudSaveManager.CloudResult.NO_INTERNET)
                        {
                            UIManager.Instance.HideProcessingOverlay();
                            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
                        }
                        else
                        {
                            UIManager.Instance.HideProcessingOverlay();
                            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
                        }
                    });
                }
            }
            else
            {
                //link exception: new device
                UIManager.Instance.ShowProcessingOverlay();
                CloudSaveManager.Instance.LinkWithGameService(GameServiceLinkCompleteCallback);
            }
        }
    }

	/// <summary>
	/// When not logged in, this runs a Facebook login finished by LoginCompleteCallback. When
	/// logged in without a Facebook link, it links using the inline callback below. When logged in
	/// and already linked, nothing happens, which matches UpdateButtons disabling the button in
	/// that state.
	/// </summary>
	void FacebookLoginButtonClickHandler()
	{
		if (!CloudSaveManager.Instance.IsUserLoggedIn)
		{
			UIManager.Instance.ShowProcessingOverlay();
			CloudSaveManager.Instance.LoginWithFacebook(LoginCompleteCallback);
		}
		else if (!CloudSaveManager.Instance.IsUserFacebookLinked)
		{
			UIManager.Instance.ShowProcessingOverlay();
			CloudSaveManager.Instance.LinkWithFacebook
			(
				(CloudSaveManager.CloudResult linkResult) =>
				{
					// Hidden first for every outcome; the ACCOUNT_ALREADY_LINKED branch shows it
					// again for its logout and login sequence.
					UIManager.Instance.HideProcessingOverlay();

					if (linkResult == CloudSaveManager.CloudResult.SUCCESS)
					{
						UpdateButtons();
						UpdateUserID();
					}
					else if (linkResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
					{
						PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART, false);
					}
					else if (linkResult == CloudSaveManager.CloudResult.ACCOUNT_ALREADY_LINKED)
					{
                        // This Facebook account already belongs to another cloud user. If
                        // GameAgent is signed in with a non-empty account ID, the switch is
                        // refused with LOGIN_EXIST_ERROR. Otherwise cloud save is turned off and
                        // the same logout, re-login, clear-and-restart sequence as the
                        // game-service mismatch runs, logging back in with Facebook.
                        if (GameAgent.Instance.isLogined() && GameAgent.Instance.getAccountId() != string.Empty)
                        {
                            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.LOGIN_EXIST_ERROR, false);
                            return;
                        }

						UIManager.Instance.ShowProcessingOverlay();
                        CloudSaveManager.Instance.IsCloudSaveEnabled = false;
                        CloudSaveManager.Instance.Logout
						(
							(CloudSaveManager.CloudResult logoutResult) =>
							{
								if (logoutResult == CloudSaveManager.CloudResult.SUCCESS)
								{
									CloudSaveManager.Instance.LoginWithFacebook
									(
										(CloudSaveManager.CloudResult loginResult) =>
										{
											if (loginResult == CloudSaveManager.CloudResult.SUCCESS || loginResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
											{
												SaveGameSystem.Instance.IsSaveEnabled = false;
												SaveGameSystem.Instance.ClearSaveData();

												UIManager.Instance.HideProcessingOverlay();

												PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART, false);
											}
											else if (loginResult == CloudSaveManager.CloudResult.NO_INTERNET)
											{
												UIManager.Instance.HideProcessingOverlay();
												PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
											}
											else
											{
												UIManager.Instance.HideProcessingOverlay();
												PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
											}
										}
									);
								}
								else if (logoutResult == CloudSaveManager.CloudResult.NO_INTERNET)
								{
									UIManager.Instance.HideProcessingOverlay();
									PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
								}
								else
								{
									UIManager.Instance.HideProcessingOverlay();
									PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
								}
							}
						);
					}
					else if (linkResult == CloudSaveManager.CloudResult.NO_INTERNET)
					{
						PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
					}
					else
					{
						PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
					}
				}
			);
		}
	}

	void BgmVolumeSliderChanged(tk2dUIScrollbar slider)
	{
		// Applies the volume on every scroll step; saving waits for SliderReleased.
		AudioManager.Instance.SetBGMVolume(slider.Value);
	}

	void SfxVolumeSliderChanged(tk2dUIScrollbar slider)
	{
		AudioManager.Instance.SetSFXVolume(slider.Value);
	}

	void SliderReleased()
	{
		AudioManager.Instance.SaveSetting();
	}

	void UpdateSlider()
	{
		// Copies AudioManager's current volume fields into the sliders; called from Init before
		// the scroll handlers are attached.
		bgmVolumeSlider.Value = AudioManager.Instance.m_bgmVolume;
		sfxVolumeSlider.Value = AudioManager.Instance.m_sfxVolume;
	}

	public override void HidePopUp(bool isSilent = false)
	{
		// Passes false to the base whatever isSilent is, so hiding through this override is never
		// silent.
		base .HidePopUp(false);
	}

	/// <summary>
	/// Runs before each show, so the buttons, version, name, ID and the two sub-panels reflect any
	/// state that changed while the pop-up was hidden.
	/// </summary>
	protected override void PrepareBeforeShowPopUp()
	{
		base .PrepareBeforeShowPopUp();

        UpdateButtons();

        versionLabel.SetText(GameVersion.Instance.GetVersionString());

        UpdatePlayerName();
		UpdateUserID();

		if (notificationUI != null)
		{
			notificationUI.UpdateUI();
		}

		if (powerSavingUI != null)
		{
			powerSavingUI.UpdateUI();
		}
	}

	public void UpdateUserID()
	{
		// Also sets the copy button's mode: Enabled when a user is logged in, Disabled otherwise.
		// This undoes the AlternateEnabled mode left by an earlier copy. The localized format
		// receives the user ID, or "-" when logged out.
		if (CloudSaveManager.Instance.IsUserLoggedIn)
		{
			userIdText.SetText(string.Format(Evmevan.Language.Get("ui_textformat_userid", "Game"), CloudSaveManager.Instance.UserId));
			copyUserIdButton.ButtonMode = ThreeModeSprite.Mode.Enabled;
		}
		else
		{
			userIdText.SetText(string.Format(Evmevan.Language.Get("ui_textformat_userid", "Game"), "-"));
			copyUserIdButton.ButtonMode = ThreeModeSprite.Mode.Disabled;
		}
	}

    public void UpdateButtons()
    {
        // When logged out, every button reads login and is enabled. When logged in, the Facebook
        // button shows logged-in and is disabled if linked; otherwise it shows link and is
        // enabled. Game-service buttons count as logged in only when the link exists, GameAgent is
        // signed in, and its non-empty account ID equals the stored one. For example, a linked
        // user whose GameAgent is signed out sees enabled link buttons, and a click takes the
        // new-device branch.
        if (CloudSaveManager.Instance.IsUserLoggedIn)
        {
            if (CloudSaveManager.Instance.IsUserFacebookLinked)
            {
                facebookLoginButton.IsEnabled = false;
                facebookLoginButton.UpdateText(Evmevan.Language.Get("ui_text_loggedin", "Game"));
            }
            else
            {
                facebookLoginButton.IsEnabled = true;
                facebookLoginButton.UpdateText(Evmevan.Language.Get("ui_text_link", "Game"));
            }

            if (CloudSaveManager.Instance.IsUserGameServiceLinked && GameAgent.Instance.isLogined() 
                && GameAgent.Instance.getAccountId() == CloudSaveManager.Instance.UserGameServiceId
                && GameAgent.Instance.getAccountId() != string.Empty)
            {
                for (int i = 0; i <gameServiceLoginButtons.Length; i++)
                {
                    gameServiceLoginButtons[i].IsEnabled = false;
                    gameServiceLoginButtons[i].UpdateText(Evmevan.Language.Get("ui_text_loggedin", "Game"));
                }
            }
            else
            {
                for (int i = 0; i < gameServiceLoginButtons.Length; i++)
                {
                    gameServiceLoginButtons[i].IsEnabled = true;
                    gameServiceLoginButtons[i].UpdateText(Evmevan.Language.Get("ui_text_link", "Game"));
                }
            }
        }
        else
        {
            facebookLoginButton.IsEnabled = true;
            facebookLoginButton.UpdateText(Evmevan.Language.Get("ui_text_login", "Game"));
            for (int i = 0; i < gameServiceLoginButtons.Length; i++)
            {
                gameServiceLoginButtons[i].IsEnabled = true;
                gameServiceLoginButtons[i].UpdateText(Evmevan.Language.Get("ui_text_login", "Game"));
            }
        }
    }

    void LoginCompleteCallback(CloudSaveManager.CloudResult result)
    {
        // Shared completion for both the game-service and the Facebook login. SUCCESS and
        // REQUIRE_RESTART both refresh the buttons and ID and turn cloud save on; REQUIRE_RESTART
        // then also opens RESTART.
        UIManager.Instance.HideProcessingOverlay();

        if (result == CloudSaveManager.CloudResult.SUCCESS || result == CloudSaveManager.CloudResult.REQUIRE_RESTART)
        {
            UpdateButtons();
            UpdateUserID();

            CloudSaveManager.Instance.IsCloudSaveEnabled = true;

            if (result == CloudSaveManager.CloudResult.REQUIRE_RESTART)
            {
                PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART, false);
            }
        }
        else if (result == CloudSaveManager.CloudResult.NO_INTERNET)
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
        }
        else
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
        }
    }

    void GameServiceLinkCompleteCallback(CloudSaveManager.CloudResult linkResult)
    {
        // Completion for both game-service link calls. REQUIRE_RESTART opens RESTART without
        // refreshing the buttons. Unlike the Facebook flow, ACCOUNT_ALREADY_LINKED goes straight
        // to the account switch without checking GameAgent first.
        UIManager.Instance.HideProcessingOverlay();

        if (linkResult == CloudSaveManager.CloudResult.SUCCESS)
        {
            UpdateButtons();
            UpdateUserID();
        }
        else if (linkResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART, false);
        }
        else if (linkResult == CloudSaveManager.CloudResult.ACCOUNT_ALREADY_LINKED)
        {
            // Shown again because it was hidden at the top for every result; each final branch of
            // the nested callbacks hides it once more.
            UIManager.Instance.ShowProcessingOverlay();
            CloudSaveManager.Instance.IsCloudSaveEnabled = false;
            CloudSaveManager.Instance.Logout
            (
                (CloudSaveManager.CloudResult logoutResult) =>
                {
                    if (logoutResult == CloudSaveManager.CloudResult.SUCCESS)
                    {
                        CloudSaveManager.Instance.LoginWithGameService
                        (
                            (CloudSaveManager.CloudResult loginResult) =>
                            {
                                if (loginResult == CloudSaveManager.CloudResult.SUCCESS || loginResult == CloudSaveManager.CloudResult.REQUIRE_RESTART)
                                {
                                    SaveGameSystem.Instance.IsSaveEnabled = false;
                                    SaveGameSystem.Instance.ClearSaveData();

                                    UIManager.Instance.HideProcessingOverlay();

                                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RESTART, false);
                                }
                                else if (loginResult == CloudSaveManager.CloudResult.NO_INTERNET)
                                {
                                    UIManager.Instance.HideProcessingOverlay();
                                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
                                }
                                else
                                {
                                    UIManager.Instance.HideProcessingOverlay();
                                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
                                }
                            }
                        );
                    }
                    else if (logoutResult == CloudSaveManager.CloudResult.NO_INTERNET)
                    {
                        UIManager.Instance.HideProcessingOverlay();
                        PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
                    }
                    else
                    {
                        UIManager.Instance.HideProcessingOverlay();
                        PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
                    }
                }
            );
        }
        else if (linkResult == CloudSaveManager.CloudResult.NO_INTERNET)
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false);
        }
        else
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR, false);
        }
    }

	public void UpdatePlayerName()
	{
		// Reads the name straight from PlayerSystem; runs at show time and on every name-change
		// event.
		playerNameText.text = PlayerSystem.Instance.Name;
	}
}
