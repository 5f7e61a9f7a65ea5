/*
 * Routes server commands into game state and UI for a Unity client, through one lazily created
 * shared controller. Each reply arrives with a command name and a data dictionary. A nonzero "ec"
 * value is turned into a message box by OnServerError. Any other reply updates GameModel,
 * GameConfig and other service singletons, then hands a small object array to the caller's
 * completion callback. The controller also holds the current UI action and scene state, the
 * tutorial flags, and event hooks that views subscribe to. It finds its message, notify and
 * loading views in the scene by tag the first time each is needed. Logout and reconnect reset
 * every service and drop the shared instance before reloading the "Loading" level, so the next Api
 * access builds a fresh controller.
 */
using System;
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;

public class GameController
{

    /// <summary>
    /// Backing field for Api. Reset sets it to null, so the next Api access creates a new
    /// controller with a new UiAction and SceneState.
    /// </summary>
    private static GameController _api;
    /// <summary>
    /// Filled by InitMessageBox on the first message box request and reused after that.
    /// </summary>
    private MessageBoxView _messageBox;
    /// <summary>
    /// Filled by InitNotifyMessage, which looks the view up only while GameConfig.IsShowNotify is
    /// true.
    /// </summary>
    private MessageNotifyView _messageNotifyBox;

    //Ui
    public UiAction MUiAction;

    //Scene
    public SceneState MSceneState;

    /// <summary>
    /// Becomes true when a command fails, when NOTIFY_READY arrives, and just before any onComplete
    /// callback runs. Nothing in this class sets it back to false.
    /// </summary>
    public bool IsReady;

    //tutorial
    public bool IsOpenEvent7DayLater;

    public bool tutorialSpinAllowSpin;
    /// <summary>
    /// The eight isRunTutorial flags below are the ones isTutorialRunning checks;
    /// tutorialSpinAllowSpin is not among them.
    /// </summary>
    public bool isRunTutorialSpin;
    public bool isRunTutorialGotoMyIsland;
    public bool isRunTutorialShowShop;
    public bool isRunTutorialBuild;
    public bool isRunTutorialGotoPetManager;
    public bool isRunTutorialPetManager;
    public bool isRunTutorialBackToSpin;
    public bool isRunTutorialGacha;

    /// <summary>
    /// A UI action held for after a scene change. This class applies it itself only when
    /// SetSceneState is called with isCallFirst, or when the requested scene is already current. It
    /// is reset to None each time it is applied here, and each time a scene is set without one.
    /// </summary>
    public UiActionName UiShowLate;

    //Event
    public Action<object[]> OnWorkerChange;
    public Action<Boolean> OnTrialVipChange;
    public Action OnSpecialItemChange;
    public Action OnShopChange;
    public Action OnFirstGiftReceive;
    public Action OnBuyItemPackage;
    public Action HandleGetInfoComplete;

    /// <summary>
    /// Api calls this on first access, and again after Reset has cleared _api.
    /// </summary>
    public GameController()
    {
        MUiAction = new UiAction();
        MSceneState = new SceneState();
    }

    /// <summary>
    /// Returns the shared controller, creating one whenever _api is null. That happens on first use
    /// and again after Logout or OnReconnect runs Reset.
    /// </summary>
    public static GameController Api
    {
        get { return _api ?? (_api = new GameController()); }
    }

    /// <summary>
    /// True as soon as any of the eight isRunTutorial flags is set. ShowSystemMessageBox checks it
    /// to suppress system boxes while a tutorial is running.
    /// </summary>
    public bool isTutorialRunning
    {
        get
        {
            if (isRunTutorialSpin)
            {
                return true;
            }
            if (isRunTutorialGotoMyIsland)
            {
                return true;
            }
            if (isRunTutorialShowShop)
            {
                return true;
            }
            if (isRunTutorialBuild)
            {
                return true;
            }
            if (isRunTutorialGotoPetManager)
            {
                return true;
            }
            if (isRunTutorialPetManager)
            {
                return true;
            }
            if (isRunTutorialBackToSpin)
            {
                return true;
            }
            if (isRunTutorialGacha)
            {
                return true;
            }
            return false;
        }
    }

    private void OnMaintenance()
    {
        Application.Quit();
    }

    /// <summary>
    /// Shows the disconnect box with OnReconnect as its action, so confirming the box resets all
    /// services and reloads the Loading level.
    /// </summary>
    public void OnServerDisconnect()
    {
        ShowMessageBox(MessageBoxType.Disconnect, OnReconnect);
    }

    /// <summary>
    /// The order matters. The spin timer is stopped, and the Facebook session and server connection
    /// are closed, before Reset clears service state and drops this instance. Only then is the
    /// Loading level loaded, and any later Api access gets a new controller.
    /// </summary>
    public void Logout()
    {
        Timer.Api.Stop("SpinTimer");
        NativeToolkit.FacebookLogout();
        SmartfoxServerClient.Api.Disconnect();
        Reset();
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// Unlike Logout, this does not stop the spin timer by name, log out of Facebook or call
    /// Disconnect before Reset runs.
    /// </summary>
    private void OnReconnect()
    {
        Reset();
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// Resets each service singleton and then clears _api. This instance still finishes the current
    /// call, but Api no longer returns it.
    /// </summary>
    private void Reset()
    {
        WebService.Api.Reset();
        GameService.Api.Reset();
        GameResource.Api.Reset();
        SmartfoxServerClient.Api.Reset();
        Timer.Api.Reset();
        GameModel.Api.Reset();
        _api = null;
    }

    /// <summary>
    /// Handles one server reply or push. First it hides the loading box for a few commands. A
    /// nonzero "ec" goes to OnServerError, which returns without calling onComplete. Otherwise the
    /// matching case updates the model and may build callbackData. If onComplete is given, it
    /// receives that array, or null when the case builds none. Commands with no case fall to
    /// default and pass the raw data dictionary as the only element.
    /// </summary>
    public void OnServerComand(string cmd, Dictionary<string, object> data, Action<object[]> onComplete)
    {
        //Process hide box loading here
        ProcessHideLoadingWhenReceiveServerCommand(cmd);

        // For a nonzero error code, IsReady is still set, but onComplete is never called. A caller
        // waiting on the callback gets no reply for a failed command.
        int errorCode = Utils.Get<int>(data, "ec");
        if (errorCode != 0)
        {
            IsReady = true;
            OnServerError(cmd, errorCode, data);
            return;
        }
        // Stays null for commands whose case builds no array, such as SBSTEAL or UPDATE_SPIN.
        // onComplete is still called, with null.
        object[] callbackData = null;
        switch (cmd)
        {
            case "GPI":
            {
                // GPI fills the player from the whole data dictionary, then fills news and cash
                // king data from their nested entries.
                GameModel.Api.Me.Parse(data);

                var cashkingData = Utils.Get<Dictionary<string, object>>(data, "cash_king");
                GameModel.Api.ParseNews(Utils.Get<List<object>>(data, "news"));
                GameModel.Api.Cashking = new CashkingData(cashkingData);
                // This only starts the spin shop request. HandleGetInfoComplete on the next line
                // runs before that reply reaches ParseShopSpin.
                GameService.Api.RequestGetShopSpin(GameModel.Api.ParseShopSpin);

                HandleGetInfoComplete();
                break;
            }
            case "GSPIN":
            {
                int spinType = Utils.Get<int>(data, "spintyp"); //Loại spin
                int current_spin = Utils.Get<int>(data, "current_spin"); //Số spin hiện tại

                // Any nonzero firstSpinAttack or firstSpinSteal value sets its flag to true; 0
                // clears it.
                if (Utils.Get<int>(data, "firstSpinAttack") == 0)
                {
                    GameModel.Api.Me.isFirstSpinAttack = false;
                }
                else
                {
                    GameModel.Api.Me.isFirstSpinAttack = true;
                }

                if (Utils.Get<int>(data, "firstSpinSteal") == 0)
                {
                    GameModel.Api.Me.isFirstSpinSteal = false;
                }
                else
                {
                    GameModel.Api.Me.isFirstSpinSteal = true;
                }


                // Spin types not listed here change no model state, but spinType is still passed to
                // the callback.
                switch ((SpinValue) spinType)
                {
                    // All six money results take gold from "gold" and the spin count from
                    // "current_spin".
                    case SpinValue.Money100K:
                    case SpinValue.Money1K:
                    case SpinValue.Money25K:
                    case SpinValue.Money5K:
                    case SpinValue.Money50K:
                    case SpinValue.Money10K:
                    {
                        GameModel.Api.Me.SetGold(Utils.Get<long>(data, "gold"));
                        GameModel.Api.Me.SetSpin(current_spin);
                        break;
                    }
                    // A steal result builds a new PlayerSteal from the whole reply. The x2 flag is
                    // true only when "x2" is exactly 1, so a value of 2 leaves it false.
                    case SpinValue.Steal:
                    {
                        GameModel.Api.StealPlayer = new PlayerSteal(data);
                        GameModel.Api.StealPlayer.IsX2 = Utils.Get<int>(data, "x2") == 1;
                        GameModel.Api.Me.SetSpin(current_spin);
                        break;
                    }
                    // Free spins write CurrentSpin directly, passing false as the second argument,
                    // instead of going through SetSpin as the other cases do.
                    case SpinValue.Spins:
                    {
                        //spin free
                        GameModel.Api.Me.CurrentSpin.SetData(current_spin, false);
                        break;
                    }
                    // The shield is set before IsPlusShield is read and cached on the model, so
                    // the cached value reflects the new shield.
                    case SpinValue.Defend:
                    {
                        GameModel.Api.Me.SetSpin(current_spin);
                        GameModel.Api.Me.Shield.SetData(Utils.Get<int>(data, "shield"), false);
                        GameModel.Api.IsPlusShield = GameModel.Api.Me.IsPlusShield();
                        break;
                    }
                    // Attack builds PlayerAttack from the nested "plbase" dictionary and turns its
                    // Enemy into a new EnemyData stored as RandomEnemy. GET_NEXT_ATTACK repeats
                    // the same steps without touching spins.
                    case SpinValue.Attack:
                    {
                        GameModel.Api.Me.SetSpin(current_spin);
                        GameModel.Api.AttackPlayer =
                            new PlayerAttack(Utils.Get<Dictionary<string, object>>(data, "plbase"));
                        GameModel.Api.AttackPlayer.IsX2 = Utils.Get<int>(data, "x2") == 1;
                        var defenderData = GameModel.Api.AttackPlayer.Enemy;
                        GameModel.Api.RandomEnemy = new EnemyData(defenderData);
                        break;
                    }
                }
                // The callback always gets the spin type as an int, including types that no case
                // above handled.
                callbackData = new object[]
                {
                    spinType
                };
                break;
            }
            case "SBSTEAL":
            {
                // The model applies the steal result; onComplete receives null.
                GameModel.Api.UpdateFinishSteal(data);

                break;
            }
            case "GMYISLANDINFO":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "CLAIM_GOLD":
            {
                GameModel.Api.Me.SetGold(Utils.Get<long>(data, "gold"));

                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "ADD_WORKER":
            {
                // Gold is set before OnWorkerChange fires, so its listeners read the new value.
                // OnWorkerChange and onComplete receive the same one-element array, and the gold
                // change notice goes out after the worker listeners.
                GameModel.Api.Me.SetGold(Utils.Get<long>(data, "gold"));

                callbackData = new object[]
                {
                    data
                };
                if (OnWorkerChange != null)
                {
                    OnWorkerChange(callbackData);
                }
                GameModel.Api.NotifyGoldChange();
                break;
            }
            case "SBATTACK":
            {
                // Expects AttackPlayer to be set already by an earlier GSPIN Attack, GATTACK or
                // GET_NEXT_ATTACK reply, because the result is parsed into that object.
                GameModel.Api.Me.SetGold(Utils.Get<long>(data, "gold"));
                GameModel.Api.AttackPlayer.ParseResultAttack(data);
                break;
            }
            case "BUILD":
            {
                // BUILD sets gold and star first and stores the reply's MessageNotify text on the
                // model, then applies the build to the island. The callback gets item type and
                // level as ints; for example, itemtyp 3 and itemlvl 2 yield {3, 2}.
                GameModel.Api.Me.SetGold(Utils.Get<long>(data, "gold"));
                GameModel.Api.Me.SetStar(Utils.Get<int>(data, "star"));

                var itemType = Utils.Get<int>(data, "itemtyp");
                var itemLevel = Utils.Get<int>(data, "itemlvl");
                var islandId = Utils.Get<int>(data, "islid");
                var buildStatus = Utils.Get<int>(data, "status");
                GameModel.Api.MessageNotify = Utils.Get<string>(data, "MessageNotify");

                GameModel.Api.BuildIsland((ItemType) itemType, itemLevel, islandId, buildStatus);

                callbackData = new object[]
                {
                    itemType,
                    itemLevel
                };
                GameModel.Api.NotifyGoldChange();
                break;
            }
            case "GET_FRIEND_LIST":
                GameModel.Api.Me.ParseFriend(Utils.Get<List<object>>(data, "list_friend"));
                break;
            case "GET_ENEMY":
                GameModel.Api.Me.ParseRevenge(Utils.Get<List<object>>(data, "list_enemy"));
                break;
            case "GATTACK":
            {
                // GATTACK replaces AttackPlayer but carries over the previous x2 flag, because
                // this reply's "x2" is not read. It therefore needs an AttackPlayer to exist
                // beforehand.
                var isX2 = GameModel.Api.AttackPlayer.IsX2;
                GameModel.Api.AttackPlayer = new PlayerAttack(Utils.Get<Dictionary<string, object>>(data, "plbase"));
                GameModel.Api.AttackPlayer.IsX2 = isX2;
                break;
            }
            case "UINF":
            {
                GameModel.Api.UpdateInfoAttack(data);
                GameModel.Api.NotifyNotifyChange();
                break;
            }

            case "OPEN_SPIN_HAVE_TICKET":
            {
                // The global ticket flag is set before the model opens the ticket spin.
                GameConfig.IsHaveTicket = true;
                GameModel.Api.OpenSpinHaveTicket();

                break;
            }
            case "ON_NOTIFY_MAIL":
            {
                GameModel.Api.HaveNotifyMail();
                break;
            }
            case "UPDATE_GOLD": //Thay đổi vàng
            {
                var goldValue = Utils.Get<long>(data, "gold"); //Số vàng
                // Listeners are notified only when IsCanSetGold returns true for the new amount.
                // UPDATE_TICKET follows the same pattern with IsCanSetTicket.
                bool isValueChange = GameModel.Api.Me.IsCanSetGold(goldValue);
                if (isValueChange)
                {
                    GameModel.Api.NotifyGoldChange();
                }

                break;
            }
            case "UPDATE_TICKET":
            {
                var ticketValue = Utils.Get<int>(data, "ticket"); //Số ticket
                bool isValueChange = GameModel.Api.Me.IsCanSetTicket(ticketValue);
                if (isValueChange)
                {
                    GameModel.Api.NotifyTickeChange();
                }
                break;
            }
            case "UPDATE_SPIN": //Thay đổi spin
            {
                GameModel.Api.Me.SetSpin(Utils.Get<int>(data, "current_spin"));
                break;
            }
            case "UPDATE_TIME_ADS":
            {
                int time = Utils.Get<int>(data, "time");
                int timeAdsShow = Utils.Get<int>(data, "timeAdsShow");
                int timeAdsShowMax = Utils.Get<int>(data, "timeAdsShowMax");
                // InfoTimeAd is created the first time it is needed. A time of 0 only marks an ad
                // as open and leaves the stored counters and the current TimeCounter as they are.
                // Any other time overwrites the three counters and assigns a new TimeCounter,
                // built with 1 and true, that calls HandleUpdateTime.
                if (GameConfig.InfoTimeAd == null)
                {
                    GameConfig.InfoTimeAd = new InfoTimeAd();
                }
                if (time == 0)
                {
                    //OpenAds
                    GameConfig.InfoTimeAd.IsOpenAd = true;
                }
                else
                {
                    var infoTimeAd = GameConfig.InfoTimeAd;
                    infoTimeAd.CurTime = time;
                    infoTimeAd.TimeAdsShow = timeAdsShow;
                    infoTimeAd.TimeMaxShowAd = timeAdsShowMax;

                    //StartUpdate
                    infoTimeAd.TimeCounter = new TimeCounter().Init(1, infoTimeAd.HandleUpdateTime, true);
                }
                break;
            }
            case "GET_LEADER_BOARD_WORLD":
            {
                GameModel.Api.ParseWorldLeaderBoard(Utils.Get<List<object>>(data, "leaderboard"));
                break;
            }
            case "GET_LEADER_BOARD_FRIEND":
            {
                GameModel.Api.ParseFriendLeaderBoard(Utils.Get<List<object>>(data, "leaderboard"));
                break;
            }
            case "GET_NEWS":
            {
                GameModel.Api.ParseNews(Utils.Get<List<object>>(data, "news"));
                break;
            }
            case "UPDATE_NEWS":
            {
                GameModel.Api.UpdateNews(Utils.Get<Dictionary<string, object>>(data, "news"));
                break;
            }
            case "BUY_SHOP_ITEM":
            {
                GameModel.Api.UpdateByShop(data);
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "LOAD_SHOP_ITEM":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "GET_USER_NEAR_BY":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            // Sets the local reflection status to 1 without reading anything from data.
            case "VIP_ACTIVE_REFLECTION":
            {
                GameModel.Api.Me.ActiveFlectStatus = 1;
                break;
            }
            case "VIP_REMOVE_ISLAND_FOR_STEAL":
            {
                GameModel.Api.StealPlayer.UpdateUseLucky(data);
                break;
            }
            case "UPDATE_ACTIVE_REFLECTION":
            {
                GameModel.Api.UpdateFlect(data);
                break;
            }
            case "UPDATE_GEM":
            {
                GameModel.Api.Me.SetGem(Utils.Get<long>(data, "gem"));

                // UPDATE_GEM, UPDATE_VIP, UPDATE_SHIELD, UPDATE_ITEM and
                // UPDATE_FREE_MINI_GAME_CARD each show the optional "desc" text, and only when it
                // is non-empty.
                var message = Utils.Get<string>(data, "desc");
                if (!string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(message);
                }

                // OnGemChange on the model fires after any message box has been opened, and only
                // when a listener is attached.
                if (GameModel.Api.OnGemChange != null)
                {
                    GameModel.Api.OnGemChange();
                }
                break;
            }
            case "UPDATE_VIP":
            {
                GameModel.Api.Me.UpdateByVip(data);
                GameModel.Api.NotifyVipChange();
                var message = Utils.Get<string>(data, "desc");
                if (!string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(message);
                }
                break;
            }
            case "SET_USER_FLAG":
            {
                GameModel.Api.UpdateFlag(data);
                break;
            }
            case "CHANGE_NICK":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "QUEST_TRIAL_VIP":
            {
                // Passes true when the player's QuestTrialVip is nonzero. This reads the current
                // model value, not this reply's data.
                OnTrialVipChange(GameModel.Api.Me.QuestTrialVip != 0);
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "RECEIVE_TRIAL_VIP":
            {
                // Receiving the trial always reports false to listeners.
                OnTrialVipChange(false);
                break;
            }
            case "GET_FIRST_CHARGE_REWARD_INFO":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "UPDATE_SHIELD":
            {
                //So shield hien tai
                int current_shield = Utils.Get<int>(data, "shield");
                int max_shield = Utils.Get<int>(data, "max_shield");
                GameModel.Api.Me.UpdateShield(current_shield, max_shield);
                //status earn, loss
                var message = Utils.Get<string>(data, "desc");
                if (!string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(message);
                }
                break;
            }
            case "UPDATE_ITEM":
            {
                GameModel.Api.Me.ParseItem(data);
                if (OnSpecialItemChange != null)
                {
                    OnSpecialItemChange();
                }
                var message = Utils.Get<string>(data, "desc");
                if (!string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(message);
                }
                break;
            }
            case "GET_NEXT_ATTACK":
                {
                    GameModel.Api.AttackPlayer = new PlayerAttack(Utils.Get<Dictionary<string, object>>(data, "plbase"));
                    GameModel.Api.AttackPlayer.IsX2 = Utils.Get<int>(data, "x2") == 1;
                    var defenderData = GameModel.Api.AttackPlayer.Enemy;
                    GameModel.Api.RandomEnemy = new EnemyData(defenderData);
                    break;
                }
            case "GET_NEXT_STEAL":
                {
                    GameModel.Api.StealPlayer = new PlayerSteal(data);
                    GameModel.Api.StealPlayer.IsX2 = Utils.Get<int>(data, "x2") == 1;
                    break;
                }
            case "CONFIRM_RECEIVE_FIRST_CHARGE":
                {
                    // Closing the cash shop is set before ShowFirstGift, so the current UI action
                    // ends as ShowFirstGift, which IsShowUi counts as showing.
                    SetUiAction(UiActionName.CloseCashShop);
                    SetUiAction(UiActionName.ShowFirstGift);

                    if (OnFirstGiftReceive != null)
                        OnFirstGiftReceive();
                    break;
                }

            case "UPDATE_FREE_MINI_GAME_CARD":
            {
                GameModel.Api.Me.FreeDailyBonus.Data = Utils.Get<int>(data, "fmgcr");

                var message = Utils.Get<string>(data, "desc");
                if (!string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(message);
                }

                break;
            }

            // The farm commands make no model update here; each one passes its raw data to
            // onComplete.
            case "GET_USER_SEED":
            case "GET_USER_FIELD":
            case "LOAD_SHOP_SEED":
            case "PLANT_SEED":
            case "BUY_SEED":
            case "ACTION_ON_FIELD":
            case "SPEED_UP_FIELD":
            case "BUY_FIELD":
            {
                callbackData = new object[]
                {
                    data
                };

                break;
            }

            // After IsReady is set, onComplete, if given, is called with null.
            case "NOTIFY_READY":
            {
                IsReady = true;
                break;
            }

            case "GET_USER_PET":
            {
                callbackData = new object[]
                {
                    data
                };

                break;
            }
            case "GET_PET_DETAIL":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "BREAK_EGG":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "ACTIVE_PET":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "FEED_PET":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "BOSS_EVENT":
            {
                // The event data is parsed before the start-time change is raised, so listeners
                // see the new values.
                GameModel.Api.hunterBossEventInfo.ParseData(data);
                GameModel.Api.TimeEventBossStartChange();
                break;
            }
            case "BOSS_TIME_OVER":
            {
                // Boss timeout and boss death go straight to SanBossController instead of
                // GameModel.
                SanBossController.Api.EndEvent();
                break;
            }
            case "JoinBossEvent":
            {
                GameModel.Api.hunterBossEventInfo.ParseDataJoinBoss(data);
                break;
            }
            case "ShootBoss":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }

            case "BOSS_SHIELD":
            {
                GameModel.Api.hunterBossEventInfo.ParseDataShield(data);
                GameModel.Api.TimeShieldBossChange();
                break;
            }

            case "BOSS_LEADER_BOARD":
            {
                // The same array is parsed into the model, passed to OpenHunterLeaderBoard, and
                // then given to onComplete if one is present.
                callbackData = new object[]
                {
                    data
                };
                GameModel.Api.ParseBossLeaderBoard(data);
                GameModel.Api.OpenHunterLeaderBoard(callbackData);
                break;
            }

            case "UPDATE_BOSS_HP":
            {
                GameModel.Api.UpdateBossLife(data);
                break;
            }

            case "BOSS_DIE":
            {
                SanBossController.Api.BossDie();
                break;
            }

            case "GET_USER_BOSS_REWARD":
            {
                GameModel.Api.OpenRewardHunterList(data);
                break;
            }

            case "GET_LIST_REWARD_TOP_LIST":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            // Changes nothing and leaves callbackData null.
            case "CLAIM_REWARD_TOP_LIST":
            {
                break;
            }
            case "ALERT_HAS_BOSS_REWARD":
            {
                GameModel.Api.ArlertHasRewardBoss();
                break;
            }

            case "MESSAGE_BOX":
            {
                // Wraps data in a one-element array to match the responseData form
                // ShowSystemMessageBox reads. Nothing is shown while a tutorial is running.
                ShowSystemMessageBox(new object[] {data});
                break;
            }

            case "push_notify_meassage":
            {
                // The text is shown only while GameConfig.IsShowNotify is true; see
                // InitNotifyMessage.
                string mess = Utils.Get<string>(data, "desc");
                ShowNotifyMessage(mess);
                break;
            }

            case "BREAK_SHIELD":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }

            case "OPEN_DAILY_REWARD":
            {
                GameModel.Api.OnOpenDailyReward(data);
                break;
            }

            case "ARLERT_DAILY_REWARD":
            {
                GameModel.Api.ArlertHasDailyReward();
                break;
            }

            case "SUBMIT_PET_LEVEL_UP":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }

            case "OPEN_GACHA":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "OPEN_SHIELD_IN_SUPER_VIP":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
            case "GET_SKY_BOX":
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }


            // Unlisted commands still reach onComplete, with the raw data as the only element.
            default:
            {
                callbackData = new object[]
                {
                    data
                };
                break;
            }
        }
        // IsReady is set here only when a callback exists. Without onComplete it changes only in
        // the error path and in NOTIFY_READY.
        if (onComplete != null)
        {
            IsReady = true;
            onComplete(callbackData);
        }
    }

    /// <summary>
    /// Hides the loading box for six commands. It runs before the error check in OnServerComand, so
    /// failed replies for these commands hide the box too. Every other command leaves the box as it
    /// is.
    /// </summary>
    public void ProcessHideLoadingWhenReceiveServerCommand(string cmd)
    {
        switch (cmd)
        {
            case "BUY_FIELD":
            case "SPEED_UP_FIELD":
            case "BUY_SEED":
            case "BUY_SHOP_ITEM":
            case "FEED_PET":
            case "SUBMIT_PET_LEVEL_UP":
            {
                Api.HideLoadingBox();
                break;
            }
        }
    }
    /// <summary>
    /// Maps an error code to a message box for each command. The server text is read from the key
    /// "erorrString", spelled exactly so. Commands without their own case show that text. For
    /// example, BUY_SHOP_ITEM with code 1005 matches no listed code and falls to default, which
    /// shows the unknown-code key with "1005" as its token.
    /// </summary>
    private void OnServerError(String cmd, int errorCode, Dictionary<string, object> data)
    {
        String errorString = Utils.Get<string>(data, "erorrString");
        switch (cmd)
        {
            // Every listed BUY_SHOP_ITEM code except 1002 shows the server text; 1002 opens the
            // CashGem box instead.
            case "BUY_SHOP_ITEM":
            {
                switch (errorCode)
                {
                    case 1000:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }
                    case 1001:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }
                    case 1002: //Không đủ gem
                    {
                        ShowMessageBox(MessageBoxType.CashGem);

                        break;
                    }
                    case 1003:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }
                    case 1004:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }
                    case 1006:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }
                    case 1007:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }

                    default:
                    {
                        // The code goes in as a one-element token array for the (content, token)
                        // overload.
                        ShowMessageBox("ID_WARNING_MA_LOI_KHONG_XAC_DINH", new string[] { errorCode.ToString() });
                        break;
                    }
                }
                break;
            }
            // LOAD_SHOP_ITEM, CLAIM_GOLD and ADD_WORKER share one mapping. 1000 shows nothing,
            // 1001 and 1003 show fixed keys, 1002 opens CashGem, 1004 opens CashGold, and any
            // other code shows the unknown-code key.
            case "LOAD_SHOP_ITEM":
            {
                switch (errorCode)
                {
                    case 1000:
                    {

                        break;
                    }
                    case 1001: //Dữ liệu gửi
                    {
                        ShowMessageBox("ID_WARNING_LOI_DU_LIEU_GUI");
                        break;
                    }
                    case 1002: //Không đủ gold
                    {
                        ShowMessageBox(MessageBoxType.CashGem);
                        break;
                    }
                    case 1003:
                    {
                        ShowMessageBox("ID_WARNING_DU_LIEU_KHONG_HOP_LE");
                        break;
                    }
                    case 1004:
                    {
                        ShowMessageBox(MessageBoxType.CashGold);
                        break;
                    }
                    default:
                    {
                        ShowMessageBox("ID_WARNING_MA_LOI_KHONG_XAC_DINH", new string[] { errorCode.ToString() });
                        break;
                    }
                }
                break;
            }
            case "CLAIM_GOLD":
            {
                switch (errorCode)
                {
                    case 1000:
                    {
                        break;
                    }
                    case 1001: //Dữ liệu gửi
                    {
                        ShowMessageBox("ID_WARNING_LOI_DU_LIEU_GUI");
                        break;
                    }
                    case 1002: //Không đủ gold
                    {
                        ShowMessageBox(MessageBoxType.CashGem);
                        break;
                    }
                    case 1003:
                    {
                        ShowMessageBox("ID_WARNING_DU_LIEU_KHONG_HOP_LE");
                        break;
                    }
                    case 1004:
                    {
                        ShowMessageBox(MessageBoxType.CashGold);
                        break;
                    }
                    default:
                    {
                        ShowMessageBox("ID_WARNING_MA_LOI_KHONG_XAC_DINH", new string[] { errorCode.ToString() });
                        break;
                    }
                }
                break;
            }
            case "ADD_WORKER":
            {
                switch (errorCode)
                {
                    case 1000:
                    {
                        break;
                    }
                    case 1001: //Dữ liệu gửi
                    {
                        ShowMessageBox("ID_WARNING_LOI_DU_LIEU_GUI");
                        break;
                    }
                    case 1002: //Không đủ gold
                    {
                        ShowMessageBox(MessageBoxType.CashGem);
                        break;
                    }
                    case 1003:
                    {
                        ShowMessageBox("ID_WARNING_DU_LIEU_KHONG_HOP_LE");
                        break;
                    }
                    case 1004:
                    {
                        ShowMessageBox(MessageBoxType.CashGold);
                        break;
                    }
                    default:
                    {
                        ShowMessageBox("ID_WARNING_MA_LOI_KHONG_XAC_DINH", new string[] { errorCode.ToString() });
                        break;
                    }
                }
                break;
            }
            // There is no default, so any CHANGE_NICK code other than 1001 to 1003 shows no box at
            // all.
            case "CHANGE_NICK":
            {
                switch (errorCode)
                {
                    case 1001:
                    {
                        ShowMessageBox("ID_WARNING_TEN_KHONG_HOP_LE");
                        break;
                    }
                    case 1002:
                    {
                        ShowMessageBox("ID_WARNING_TEN_TON_TAI");
                        break;
                    }
                    case 1003:
                    {
                        ShowMessageBox("ID_WARNING_DOI_TEN_1_LAN");
                        break;
                    }
                }
                break;
            }
            // FEED_PET opens the Banana box only for 1003; every other code shows the server text.
            case "FEED_PET":
            {
                switch (errorCode)
                {
                    case 1003:
                    {
                        ShowMessageBox(MessageBoxType.Banana);
                        break;
                    }
                    default:
                    {
                        ShowMessageBox(errorString);
                        break;
                    }
                }
                break;
            }

            default:
            {
                ShowMessageBox(errorString);
                break;
            }
        }
    }

    #region MessageBox

    /// <summary>
    /// Every ShowMessageBox variant first makes sure the view is cached and returns without showing
    /// anything if none is available. This one differs from the next overload only by passing true
    /// as the last ShowText argument.
    /// </summary>
    public void ShowMessageBoxWithoutCloseButton(string title, string content, string buttonTitle,
        Action onProcess)
    {
        if (!InitMessageBox())
        {
            return;
        }
        _messageBox.ShowText(title, content, buttonTitle, onProcess, true);
    }

    public void ShowMessageBox(string title, string content, string buttonTitle,
        Action onProcess)
    {
        if (!InitMessageBox())
        {
            return;
        }
        _messageBox.ShowText(title, content, buttonTitle, onProcess);
    }

    public void ShowMessageBox(string title, string content)
    {
        if (!InitMessageBox())
        {
            return;
        }
        _messageBox.ShowText(title, content);
    }

    /// <summary>
    /// Passes null for title, button and callback, along with the token array. OnServerError uses
    /// it to insert the error code.
    /// </summary>
    public void ShowMessageBox(string content, string[] token)
    {
        if (!InitMessageBox())
        {
            return;
        }
        _messageBox.ShowText(null, content, null, token, null);
    }

    public void ShowMessageBox(string content)
    {
        if (!InitMessageBox())
        {
            return;
        }

        _messageBox.ShowText(null, content);
    }

    /// <summary>
    /// Shows one of the predefined box types. onProcess is optional and defaults to null, as in the
    /// CashGem and CashGold error boxes.
    /// </summary>
    public void ShowMessageBox(MessageBoxType mType, Action onProcess = null)
    {
        if (!InitMessageBox())
        {
            return;
        }
        _messageBox.ShowOther(mType, onProcess);
    }

    public void ShowConfirmMessageBox(string content, Action onProcess, Action onClose = null)
    {
        if (!InitMessageBox())
        {
            return;
        }

        _messageBox.ShowConfirmBox(content, onProcess, onClose);
    }

    /// <summary>
    /// Finds the view under the "messagebox" tag and its MessageBox child only while the cache is
    /// null; later calls reuse it. The result tells callers whether a view is available.
    /// </summary>
    private bool InitMessageBox()
    {
        if (_messageBox == null)
        {
            _messageBox = GameObject.FindWithTag("messagebox").transform.Find("MessageBox").GetComponent<MessageBoxView>();
        }
        return _messageBox != null;
    }

    public void ShowNotifyMessage(string content)
    {
        if (!InitNotifyMessage())
        {
            return;
        }
        _messageNotifyBox.ShowNotify(content);
    }

    /// <summary>
    /// Returns false whenever GameConfig.IsShowNotify is off, which turns ShowNotifyMessage into a
    /// no-op. The view under the "2dui" tag is looked up only once notifications are enabled.
    /// </summary>
    private bool InitNotifyMessage()
    {
        if (!GameConfig.IsShowNotify)
        {
            return false;
        }
        if (_messageNotifyBox == null)
        {
            _messageNotifyBox =
                GameObject.FindWithTag("2dui").transform.Find("MessageNotify").GetComponent<MessageNotifyView>();
        }
        return _messageNotifyBox != null;
    }

    #endregion

    public void ShowInfoReddot()
    {
        if (!InitMessageBox())
        {
            return;
        }

        // Uses the same cached message box view as the ShowMessageBox overloads.
        _messageBox.ShowOther(MessageBoxType.InfoReddot);
    }

    #region Ui Action

    /// <summary>
    /// Set action
    /// </summary>
    /// <param name="actionName"></param>
    public void SetUiAction(UiActionName actionName)
    {
        MUiAction.SetAction(actionName);
    }

    /// <summary>
    /// Checking ui is showing
    /// </summary>
    /// <returns></returns>
    public bool IsShowUi()
    {
        // Only the listed actions count as UI showing. HideAllUi is among them, so this also
        // returns true after all UI has been hidden.
        UiActionName actionName = GetUiAction();
        return actionName == UiActionName.ShowMenu ||
               actionName == UiActionName.ShowContentMenu ||
               actionName == UiActionName.ShowShop ||
               actionName == UiActionName.HideAllUi ||
               actionName == UiActionName.ShowIslands ||
               actionName == UiActionName.ShowLeaderBoard ||
               actionName == UiActionName.ShowNews ||
               actionName == UiActionName.ShowCashShopGold ||
               actionName == UiActionName.ShowCashShopGem ||
               actionName == UiActionName.ShowCashShopSpin ||
               actionName == UiActionName.ShowCashShopVip ||
               actionName == UiActionName.ShowCashShopItem ||
               actionName == UiActionName.ShowInviteFriend ||
               actionName == UiActionName.ShowMission ||
               actionName == UiActionName.ShowVipInfo ||
               actionName == UiActionName.ShowFirstGift ||
               actionName == UiActionName.ShowFarm ||
               actionName == UiActionName.ShowTopHunterBoss;
    }

    /// <summary>
    /// Checking state iland not drag
    /// </summary>
    /// <returns></returns>
    public bool IsStateNotDrag()
    {
        SceneName sceneName = GetSceneState();
        return sceneName == SceneName.Steal
               || sceneName == SceneName.Attack
               || sceneName == SceneName.ViewSpace;
    }

    /// <summary>
    /// Get action
    /// </summary>
    /// <returns></returns>
    public UiActionName GetUiAction()
    {
        return MUiAction.Current;
    }

    /// <summary>
    /// Add Listener Change Ui Action
    /// </summary>
    /// <param name="listener"></param>
    public void AddUiActionListener(Action<UiActionName> listener)
    {
        MUiAction.AddListener(listener);
    }

    #endregion

    #region Scene Action

    /// <summary>
    /// Set scene state
    /// </summary>
    /// <param name="stateName"></param>
    public void SetSceneState(SceneName stateName)
    {
        // Clears any pending UiShowLate, so an action stored for an earlier scene change is not
        // applied after this one.
        UiShowLate = UiActionName.None;
        MSceneState.SetAction(stateName);
    }

    /// <summary>
    /// With isCallFirst, the UI action is applied at once and not kept. Without it, the action is
    /// applied at once only if the scene is already stateName. Otherwise it stays in UiShowLate
    /// while the scene changes; for example, moving from Steal to Attack with isCallFirst false
    /// leaves UiShowLate holding the action after SetAction runs.
    /// </summary>
    public void SetSceneState(SceneName stateName, UiActionName uiShowLate, bool isCallFirst = false)
    {
        UiShowLate = uiShowLate;
        if (isCallFirst)
        {
            SetUiAction(UiShowLate);
            UiShowLate = UiActionName.None;
        }
        // An unchanged scene does not call SetAction again.
        if (MSceneState.Current != stateName)
        {
            MSceneState.SetAction(stateName);
        }
        else 
        {
            if (!isCallFirst)
            {
                SetUiAction(UiShowLate);
                UiShowLate = UiActionName.None;
            }
        }
    }

    /// <summary>
    /// Get scene state
    /// </summary>
    /// <returns></returns>
    public SceneName GetSceneState()
    {
        return MSceneState.Current;
    }

    public void AddSceneStateListener(Action<SceneName> listener)
    {
        MSceneState.AddListener(listener);
    }

    #endregion

    /// <summary>
    /// Process go to new island
    /// </summary>
    public void ProcessNewIsland()
    {
        // Set data
        GameModel.Api.NextIsland();
    }

    public void GetMyIslandDataAfterGoToNextIsLand()
    {
        // The reply goes to the handler below, which expects the island data dictionary as its
        // first element.
        GameService.Api.RequestMyIslandData(OnRequestMyIslandDataAfterGoToNextIsLandConplete);
    }

    public void OnRequestMyIslandDataAfterGoToNextIsLandConplete(object[] responseData)
    {
        // The cast assumes responseData has at least one element and that it is a
        // Dictionary<string, object>.
        var data = (Dictionary<string, object>) responseData[0];
        GameModel.Api.Islands.ParseMyIslandData(data);
    }

    public Sprite GetFlagSprite(int flag)
    {
        // A new BundleData is created on every call.
        BundleData bundleData = new BundleData();
        return bundleData.GetFlagSprite(flag);
    }

    /// <summary>
    /// Share facebook func
    /// </summary>
    /// <param name="description"></param>
    public void ShareFacebook(string description)
    {
        // GetTitleShare supplies both of the first two arguments, and the configured share URL
        // comes from GameModel's config. OnPostToWallCompleted reports the share when the post
        // finishes.
        NativeToolkit.FacebookPostToWall(GameUtils.GetTitleShare(this),
            GameUtils.GetTitleShare(this),
            description,
            string.Empty,
            GameModel.Api.Config.UrlFacebookShare,
            OnPostToWallCompleted);

        //Call Api
        if (Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            WebService.Api.ShareFacebook(OnShareFacebookCompleted);
        }
    }

    /// <summary>
    /// Reports the share unless the result contains a "cancelled" key. Any exception, including one
    /// from null data, is caught and ignored.
    /// </summary>
    private void OnPostToWallCompleted(Dictionary<string, object> data)
    {
        try
        {
            if (data.ContainsKey("cancelled"))
            {
                return;
            }
            WebService.Api.ShareFacebook(OnShareFacebookCompleted);
        }
        catch (Exception e)
        {
        }
    }

    private void OnShareFacebookCompleted(Dictionary<string, object> data)
    {
    }

    /// <summary>
    /// Like facebook func
    /// </summary>
    public void LikeFacebook()
    {
        // Web players open the like page in a new browser tab through JavaScript; other platforms
        // use OpenURL. The like is then reported to WebService whether or not the user acts on the
        // page, and exceptions from that call are ignored.
        if (Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            Application.ExternalEval("window.open('" + GameModel.Api.Config.facebookLikeUrl + "','_blank')");
        }
        else
        {
            Application.OpenURL(GameModel.Api.Config.facebookLikeUrl);
        }
        try
        {
            WebService.Api.LikeFacebook(OnFacebookLikeCompleted);
        }
        catch (Exception e)
        {
        }
    }

    private void OnFacebookLikeCompleted(Dictionary<string, object> data)
    {

    }

    // for loading bundle.
    // noc version parameter tren URL se dan den truong hop chinh sua file bundle khong hien thitrong browser.
    public static string CreateVersionForClearWebPlayerCache()
    {
        // Uses local time to build a 14-digit string of year, month, day, hour, minute and second,
        // so two calls within the same second return the same value.
        return DateTime.Now.ToString("yyyyMMddHHmmss");
    }

    /// <summary>
    /// Skipped entirely while a tutorial runs. responseData[0] must be a dictionary with an "items"
    /// list, each item parsed as a PetRewardInfo, and a "title".
    /// </summary>
    public void ShowSystemMessageBox(object[] responseData)
    {
        // Kiem tra neu dang dien ra Tutorial thi return luon
        if (Api.isTutorialRunning)
        {
            return;
        }

        // Throws before anything is created if no object carries the "2dui" tag.
        RectTransform parentRectTransform = GameObject.FindWithTag("2dui").GetComponent<RectTransform>();

        var data = (Dictionary<string, object>) responseData[0];
        var datasData = Utils.Get<List<object>>(data, "items");

        var title = Utils.Get<string>(data, "title");

        List<PetRewardInfo> datas = new List<PetRewardInfo>();
        // An items entry that is not a dictionary becomes null through the as cast before
        // ParseData is called on it.
        for (int i = 0; i < datasData.Count; i++)
        {
            var itemData = datasData[i] as Dictionary<string, object>;
            PetRewardInfo rewardInfo = new PetRewardInfo();
            rewardInfo.ParseData(itemData);
            datas.Add(rewardInfo);
        }

        BundleData bundleData = new BundleData();
        GameObject prefabSystemMessageBox = bundleData.GetPrefabSystemMessageBox();
        // Each call creates a new instance of the bundle's prefab, so repeated MESSAGE_BOX
        // commands stack several boxes.
        GameObject gameObjectSystemMessageBox = MonoBehaviour.Instantiate(prefabSystemMessageBox);

        SystemMessageBoxManager scriptSystemmessageManager =
            gameObjectSystemMessageBox.GetComponent<SystemMessageBoxManager>();

        scriptSystemmessageManager.InitMessage(datas, title);

        // Passing false for worldPositionStays keeps the prefab's local layout under the new
        // parent. Moving it to last sibling makes it draw above the other UI children.
        scriptSystemmessageManager.rectTransform.SetParent(parentRectTransform,false);
        scriptSystemmessageManager.rectTransform.SetAsLastSibling();
    }

    /// <summary>
    /// Found on the first Show or Hide call as the LoadingBox child under the "2dui" tag, then
    /// reused.
    /// </summary>
    private RectTransform _rtLoadingBox;

    public void ShowLoadingBox()
    {
        if (_rtLoadingBox == null)
        {
            _rtLoadingBox = GameObject.FindWithTag("2dui").transform.FindChild("LoadingBox").GetComponent<RectTransform>();
        }
        _rtLoadingBox.gameObject.SetActive(true);
        // Moving the box to last sibling puts it above the other UI under the same parent, so it
        // covers screens opened earlier.
        _rtLoadingBox.SetAsLastSibling();
    }

    public void HideLoadingBox()
    {
        if (_rtLoadingBox == null)
        {
            _rtLoadingBox = GameObject.FindWithTag("2dui").transform.FindChild("LoadingBox").GetComponent<RectTransform>();
        }
        _rtLoadingBox.gameObject.SetActive(false);
        _rtLoadingBox.SetAsLastSibling();
    }

    /// <summary>
    /// Returns on null and unloads with false, which in Unity keeps objects already loaded from the
    /// bundle alive. Exceptions are logged, not rethrown.
    /// </summary>
    public static void SafeUnloadBundle(AssetBundle bundle)
    {
        try
        {
            if (bundle == null)
            {
                return;
            }

            bundle.Unload(false);
        }
        catch (Exception exception)
        {
            Debug.LogError("Unload bundle error:" +exception); 
        }
    }
}
