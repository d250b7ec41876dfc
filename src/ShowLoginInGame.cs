/*
 * Runs the in-game login menu for the platform game-services account and for Facebook. Logging in
 * authenticates with the provider, records the login locally, and asks the lobby server to
 * associate it with the current user. When the login already belongs to another player, the user
 * must confirm twice before the association is forced and the client switches into that player's
 * world. Switching worlds is a callback chain: enter the world, log in with the new cookie,
 * reload, then reset feed and message state once the new world state has loaded. Logging out
 * clears the local flag and removes the server association when one was recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static class ShowLoginInGame
{
    /// <summary>
    /// Raised after every successful association reply, including forced replacements.
    /// </summary>
    public static UnityEvent OnUserLoggedIn = new UnityEvent();

    public static void ShowLogin()
    {
        // The four handlers are passed to the menu builder, which decides which login or logout
        // entries appear.
        SceneSingleton<ActionMenu>.main.Build("Login", LoginMenuActions.GetLoginActions(
            HandleNativeLoginRequested,
            HandleNativeLogoutRequested,
            HandleFacebookLoginRequested,
            HandleFacebookLogoutRequested
            ), UIResourcesHelper.GetLoginIcon()).Show();
    }

    static void HandleFacebookLogoutRequested()
    {
        var tokenType = ExternalLogin.LoginTokenType.Facebook;
        // The local flag is cleared first, so the client counts as logged out even if the server
        // call below fails.
        ExternalLogin.LoginPersistentData.SetLoggedInFalse(tokenType);

        // The Facebook user ID is available only after a successful login call, and that ID is
        // needed to remove the server association. So the code logs in, reads the ID, and then
        // logs out.
        FaceBookHelper.Login((success) =>
            {
                if (success)
                {
                    var fbId = FaceBookHelper.UserID;
                    FaceBookHelper.Logout();

                    // The server is contacted only when this login was recorded as associated with
                    // the current user. Otherwise a local logout is enough.
                    if (ExternalLogin.LoginPersistentData.IsAssociatedToCurrentUser(tokenType))
                    {
                        Network.LobbyClientContainer.instance.client.RemoveAssociatedLogin(fbId, (int)tokenType, (removeAssociationSuccess, error) =>
                            {
                                if (removeAssociationSuccess)
                                {
                                    ExternalLogin.LoginPersistentData.SetAssociatedToCurrentUser(tokenType, false);
                                    ShowLoggedOutSuccessfully();
                                }
                                else
                                {
                                    NewConfirmationDialogBuilder.ShowError("Error", error, "OK");
                                }
                            });
                    }
                    else
                    {
                        ShowLoggedOutSuccessfully();
                    }
                }
                else
                {
                    NewConfirmationDialogBuilder.ShowError("Error", "Not logged in to facebook", "OK");
                }
            });
    }

    static void HandleNativeLogoutRequested()
    {
        var tokenType = Prinovio.Platform.PlatformHelper.GameServicesPlatform;
        ExternalLogin.LoginPersistentData.SetLoggedInFalse(tokenType);
        // The user ID is read before LogOut because it is still needed for RemoveAssociatedLogin
        // afterwards.
        var userId = SocialService.instance.UserId;
        SocialService.instance.LogOut();

        if (ExternalLogin.LoginPersistentData.IsAssociatedToCurrentUser(tokenType))
        {
            Network.LobbyClientContainer.instance.client.RemoveAssociatedLogin(userId, (int)tokenType, (success, error) =>
                {
                    if (success)
                    {
                        ExternalLogin.LoginPersistentData.SetAssociatedToCurrentUser(tokenType, false);
                        ShowLoggedOutSuccessfully();
                    }
                    else
                    {
                        NewConfirmationDialogBuilder.ShowError("Error", error, "OK");
                    }
                });
        }
        else
        {
            ShowLoggedOutSuccessfully();
        }
    }

    static void ShowLoggedOutSuccessfully()
    {
        ToastManager.ShowInfoToast(ToastType.LoggedOut, "Logged out successfully");
    }

    /// <summary>
    /// On success, the login is recorded and association is requested without forcing (false).
    /// Conflicts are therefore reported back rather than overwriting another player.
    /// </summary>
    public static void HandleNativeLoginRequested()
    {
        SocialService.instance.Authenticate(success =>
            {
                if (success)
                {
                    ExternalLogin.LoginPersistentData.SetLoggedInTrue(Prinovio.Platform.PlatformHelper.GameServicesPlatform, SocialService.instance.UserId);
                    Network.LobbyClientContainer.instance.client.AssociateLogin(SocialService.instance.UserId, (int)Prinovio.Platform.PlatformHelper.GameServicesPlatform, false, HandleNativeAssociation);
                }
                else
                {
                    ExternalLogin.LoginPersistentData.SetLoggedInFalse(Prinovio.Platform.PlatformHelper.GameServicesPlatform);
                    NewConfirmationDialogBuilder.ShowError("Error", "NativeLogin failed", "OK");
                }
            });
    }

    /// <summary>
    /// This passes the native token type and user ID through to the shared association handler.
    /// </summary>
    private static void HandleNativeAssociation(bool success, string error, bool created, LoginData loginData)
    {
        HandleAssociation(success, error, created, loginData, Prinovio.Platform.PlatformHelper.GameServicesPlatform, SocialService.instance.UserId);
    }

    public static void HandleFacebookLoginRequested()
    {
        FaceBookHelper.Login((success) =>
            {
                if (success)
                {
                    ExternalLogin.LoginPersistentData.SetLoggedInTrue(ExternalLogin.LoginTokenType.Facebook, FaceBookHelper.UserID);
                    Network.LobbyClientContainer.instance.client.AssociateLogin(FaceBookHelper.UserID, (int)ExternalLogin.LoginTokenType.Facebook, false, HandleFacebookAssociation);
                }
                else
                {
                    // A failed Facebook login only clears the local flag; unlike the native path,
                    // no error dialog is shown.
                    ExternalLogin.LoginPersistentData.SetLoggedInFalse(ExternalLogin.LoginTokenType.Facebook);
                }
            });
    }

    private static void HandleFacebookAssociation(bool success, string error, bool created, LoginData loginData)
    {
        HandleAssociation(success, error, created, loginData, ExternalLogin.LoginTokenType.Facebook, FaceBookHelper.UserID);
    }

    /// <summary>
    /// Shared handler for every AssociateLogin reply. The skipApprove flag is true only on the
    /// forced retry from HandleReplacePlayer, so the confirmations are not shown twice.
    /// </summary>
    static void HandleAssociation(bool success, string error, bool created, LoginData loginData, ExternalLogin.LoginTokenType loginTokenType, string loginID, bool skipApprove = false)
    {
        // The analytics event is sent for every reply, whether it succeeded or failed.
        Analytics.AnalyticsEventsHelper.SendExternalLoginEvent();
        if (success)
        {
            // Call so UI can update if needed
            OnUserLoggedIn.Invoke();
            // The login already points at this client only when both the lobby user ID and the
            // world ID match.
            bool isCurrentUser = (Network.WorldClientContainer.instance.userID == loginData.userID && Network.WorldClientContainer.instance.worldID == loginData.worldID);
            // A newly created association, or one that already points at this user and world,
            // needs no switch.
            if (created || isCurrentUser)
            {
                ToastManager.ShowInfoToast(ToastType.LoggedIn, "Logged in successfully");
                ExternalLogin.LoginPersistentData.SetAssociatedToCurrentUser(loginTokenType, true);
            }
            else
            {
                // The login belongs to a different user or world, so the user must choose between
                // the two players.
                HandleTwoPlayersExists(loginData, loginTokenType, loginID, skipApprove);
            }
        }
        else
        {
            ExternalLogin.LoginPersistentData.SetAssociatedToCurrentUser(loginTokenType, false);
            NewConfirmationDialogBuilder.ShowError("Error", "Error Associating account: " + error, "OK");
            Debug.LogError(error);
        }
    }

    /// <summary>
    /// Decides whether to switch straight into the other account or to ask first. Asking is skipped
    /// when the local world has no player, since nothing would be lost.
    /// </summary>
    private static void HandleTwoPlayersExists(LoginData loginData,
        ExternalLogin.LoginTokenType loginTokenType,
        string loginID,
        bool skipApprove)
    {
        if (skipApprove || !GameLogic.GameLogicLookupHelpers.HasPlayer(GameLogic.WorldState.main))
        {
            ExternalLogin.LoginPersistentData.SetAssociatedToCurrentUser(loginTokenType, true);
            EnterWorld();
        }
        else
        {
            // The other account exists but has no world to switch to. After the error closes, the
            // user is logged out of that provider again.
            if (!loginData.hasWorld)
            {
                NewConfirmationDialogBuilder.ShowError("Error", "Error replacing account - account already exists but without a player", "OK")
                    .SetOnWindowClose(() => OnUserAborted("this account", "other account", loginTokenType));
                Debug.LogError("Unable to replace account");
                Debug.LogError(loginData.player);
                Debug.LogError(loginData.userID);
                Debug.LogError(loginData.worldID);
                Debug.LogError(loginData.serverUrl);
                Debug.LogError(loginData.hasWorld);
                Debug.LogError(loginTokenType);
                Debug.LogError(loginID);
            }
            else
            {
                var otherPlayerName = loginData.player.name;
                var level = (int)loginData.player.xpLevel;
                otherPlayerName += string.Format(" (Tech level: {0})", level);
                var currentPlayerName = GameLogic.PlayerTextSource.GetLongDisplayName(GameLogic.WorldState.main.profile.player, false);
                // The second dialog is built first so the first dialog's approve handler can show
                // it. Dismissing either dialog aborts the switch and logs out.
                var secondConfirm = new NewConfirmationDialogBuilder("OK")
                    .SetMessageTopText("This will <color=red>delete</color> " + currentPlayerName)
                    .SetOnApprove(() => HandleReplacePlayer(loginTokenType, loginID))
                    .SetOnDismiss(() => OnUserAborted(currentPlayerName, otherPlayerName, loginTokenType));

                // The first dialog asks to switch permanently, the second warns about deletion,
                // and only approving both calls HandleReplacePlayer.
                var dialog = new NewConfirmationDialogBuilder("OK")
                    .SetMessageTopText("Switch Permanently to " + otherPlayerName)
                    .SetOnApprove(() => secondConfirm.Show(null))
                    .SetOnDismiss(() => OnUserAborted(currentPlayerName, otherPlayerName, loginTokenType));

                dialog.Show(null);
            }
        }
    }

    static void HandleReplacePlayer(ExternalLogin.LoginTokenType loginTokenType, string loginID)
    {
        // The force flag is true this time, and the reply is routed back through HandleAssociation
        // with skipApprove true. A conflicting reply then leads directly to EnterWorld.
        Network.LobbyClientContainer.instance.client.AssociateLogin(loginID, (int)loginTokenType, true,
            (success, error, created, loginData) => HandleAssociation(success, error, created, loginData, loginTokenType, loginID, true));
    }

    /// <summary>
    /// Explains how to keep the current player, then undoes the provider login that caused the
    /// conflict. A token type matching neither branch only shows the message.
    /// </summary>
    static void OnUserAborted(string currentPlayerName, string otherPlayerName, ExternalLogin.LoginTokenType loginTokenType)
    {
        new NewConfirmationDialogBuilder("OK")
            .SetMessageTopText(string.Format("If you want to save {0}, Log out from {1} first", currentPlayerName, otherPlayerName))
            .Show(null);

        if (loginTokenType == Prinovio.Platform.PlatformHelper.GameServicesPlatform)
        {
            HandleNativeLogoutRequested();
        }
        else if (loginTokenType == ExternalLogin.LoginTokenType.Facebook)
        {
            HandleFacebookLogoutRequested();
        }
    }

    static void EnterWorld()
    {
        // The world client is switched in HandleEnterWorld after the lobby replies.
        Network.LobbyClientContainer.instance.client.EnterWorld(null, HandleEnterWorld);
    }

    static void HandleEnterWorld(bool success, string error, LoginData loginData)
    {
        if (success)
        {
            // This must come before the login below. It subscribes HandleUserChanged before the
            // reload, so the handler catches the next FinishedLoadingWorldState event.
            HandleAboutToChangeUser();
            AlphaLobbyController.HandleNewLoginData(loginData);
            // This uses the cookie from the new login data, so the world session belongs to the
            // switched account.
            Network.WorldClientContainer.instance.client.Login(loginData.worldCookie, HandleLogin);
        }
        else
        {
            NewConfirmationDialogBuilder.ShowError("Error", "Unable to enter world: " + error, "OK");
        }
    }

    static void HandleAboutToChangeUser()
    {
        // The cached communications of the old user are dropped before the new world loads.
        SceneSingleton<CommunicationSynchronizer>.main.GetLogic().DeleteCache();

        // Wait for world state change then actually change user
        GameLogic.WorldState.main.FinishedLoadingWorldState += HandleUserChanged;
    }

    static void HandleLogin(bool success, string error)
    {
        if (success)
        {
            // The reload eventually raises FinishedLoadingWorldState, which runs
            // HandleUserChanged.
            SceneSingleton<UI.ReloadWorldController>.main.ReloadWorld();
        }
        else
        {
            // No reload follows, so the handler waiting for it is removed.
            GameLogic.WorldState.main.FinishedLoadingWorldState -= HandleUserChanged;
            NewConfirmationDialogBuilder.ShowError("Error", "Unable to change world: " + error, "OK");
        }
    }

    /// <summary>
    /// Runs once after the reloaded world state is ready and finishes the user switch.
    /// </summary>
    static void HandleUserChanged(GameLogic.WorldState worldState)
    {
        // The handler unsubscribes itself first, so any later world reload does not repeat the
        // switch.
        GameLogic.WorldState.main.FinishedLoadingWorldState -= HandleUserChanged;
        SceneSingleton<CommunicationSynchronizer>.main.GetLogic().DeleteCache();
        // Feed items and messages of the previous player are cleared before polling fetches the
        // new player's communications.
        GameLogic.WorldState.main.feedItems.Clear();
        GameLogic.WorldState.main.messages.Clear();
        SceneSingleton<CommunicationSynchronizer>.main.PollForCommunications();
        var player = worldState.profile.player;

        // This reads the home colony from the world state passed to the event, which is the
        // freshly loaded one.
        var colony = GameLogic.GameLogicLookupHelpers.GetHomeColony(player, worldState);

        // The map highlights the new player's home colony, so the user sees where they now are.
        SceneSingleton<GameTabsViewController>.main.mapViewController.HighlightWorldObject(new GameLogic.WorldObjectID(GameLogic.WorldObjectType.Colony, colony.colonyID), true);
        ToastManager.ShowInfoToast(ToastType.LoggedIn,
            string.Format("{0}\r\n{1}", "Logged in successfully.", "You are " + GameLogic.PlayerTextSource.GetLongDisplayName(player, false)));
    }
}
