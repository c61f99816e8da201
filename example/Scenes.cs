// The host's part: builds each scene's objects with the inspector values the scripts read, the way the
// engine loads a scene, under an inactive root that is then activated.
using System.Collections.Generic;
using System.Reflection;
using GARDEREL.Tech.GPSControl;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder creates an inactive root, sets every inspector field, and only then activates the
/// root. Components therefore see their fields filled when they wake: TutorialPanel's Awake walks
/// its pages list, and that list is assigned before the Game root is switched on. The Prefabs root
/// is never activated, so the templates placed under it stay inactive.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The game's origin, where the static map is centred.
    /// </summary>
    public const float OriginLatitude = 52.0907f;
    /// <summary>
    /// AddWorld copies both constants into GameWorldManager and LocationTracker, so the map centre
    /// and the tracked position start at the same point.
    /// </summary>
    public const float OriginLongitude = 5.1214f;

    /// <summary>
    /// Program treats a null result as a usage error. The switch compares strings exactly and is
    /// case-sensitive, so "Game" builds nothing.
    /// </summary>
    public static GameObject Load(string scene)
    {
        switch (scene)
        {
            case "game": return Game();
            case "admin": return Admin();
            case "screens": return Screens();
            default: return null;
        }
    }

    /// <summary>
    /// The player app is built in four steps: a GameLoop object carrying the data and world
    /// components, a few standalone manager objects, a Map screen on layer 0, and overlay screens
    /// on layer 1 with a dialog on layer 2. Some fields point at objects made further down, so they
    /// are filled in once those objects exist.
    /// </summary>
    public static GameObject Game()
    {
        // Templates go under this root, and it is never activated.
        GameObject prefabs = Root("Prefabs");
        GameObject root = Root("Game");

        // Most game-wide components share this one object.
        GameObject loop = Make("GameLoop", root);
        loop.AddComponent<GameLoop>();
        loop.AddComponent<UserDataHandler>();
        loop.AddComponent<GameSettingsHandler>();
        GameRoundHandler round = loop.AddComponent<GameRoundHandler>();
        AddWorld(loop);
        GPSTracker gps = loop.AddComponent<GPSTracker>();
        OtherPlayersManager others = loop.AddComponent<OtherPlayersManager>();
        // Admin sets only PlayerMoveSpeed, to 50, and leaves the lerp speed at its default.
        others.PlayerLerpSpeed = 2;
        others.PlayerMoveSpeed = 5;
        loop.AddComponent<ContactRadiusChecker>();
        AreaPlayerManager areaPlayers = loop.AddComponent<AreaPlayerManager>();
        // Admin uses the same scale of 1, so both views place area players with the same spacing.
        areaPlayers.UnitsPerMeter = 1;
        // false leaves out the role buttons, which only the Admin template carries.
        areaPlayers.AreaPlayerPrefab = AreaPlayerPrefab(prefabs, false);
        loop.AddComponent<UserStatisticHandler>();
        // The connection check is given a single address to try.
        loop.AddComponent<CheckConnection>().urls.Add("https://game-api.example/");
        // Its notifier is assigned further down, once the messages button exists.
        MessageList messageList = loop.AddComponent<MessageList>();

        Make("DataGetter", root).AddComponent<DataGetter>();
        // The handler's poiParent is filled in below, after the map background has been created.
        POIHandler poiHandler = AddPOIHandler(root, prefabs);
        UserPlayer userPlayer = Make("UserPlayer", root).AddComponent<UserPlayer>();
        userPlayer.ColorLerpSpeed = 5;
        // All three role lists and the sprite lists follow one order, the same as the role names
        // in AreaPlayerPrefab, whose buttons pass the indexes 0, 1 and 2. For example, index 1 is
        // "Zombie" with the colour (0.4, 0.8, 0.2). Keep the lists the same length and in the same
        // order.
        userPlayer.RoleColors = new List<Color> { new Color(0.2f, 0.6f, 1f), new Color(0.4f, 0.8f, 0.2f), new Color(0.9f, 0.5f, 0.1f) };
        userPlayer.RoleColorsBright = new List<Color> { new Color(0.6f, 0.8f, 1f), new Color(0.7f, 1f, 0.5f), new Color(1f, 0.8f, 0.5f) };
        userPlayer.RoleNames = new List<string> { "Human", "Zombie", "Infected" };
        // The player icon handler takes this alert as its ZombieCheckHandler.
        ZombieInRangeAlert zombieAlert = Make("ZombieInRangeAlert", root).AddComponent<ZombieInRangeAlert>();
        Make("NotifyRoleChanges", root).AddComponent<NotifyRoleChanges>();
        Make("OneSignalManager", root).AddComponent<OneSignalManager>();

        // A 1080 by 1920 portrait area. Every screen made by MakeScreen fills it.
        GameObject ui = Make("UI", root, 0, 0, 1080, 1920);
        ui.AddComponent<ScreenSwitchControl>();
        // Its openScreens list is filled only after every screen exists.
        ScreenOpenOnStart openOnStart = ui.AddComponent<ScreenOpenOnStart>();

        // Map: the world turns under the user, with the map background, POIs and players.
        ScreenBase map = MakeScreen("Map", ui, 0);
        // The map area is square, while the background under it is larger, at 1280 by 1280.
        GameObject world = Make("World", map, 0, 0, 1080, 1080);
        GameRotationScroll rotation = world.AddComponent<GameRotationScroll>();
        // The camera sits on its own object under the root, outside the UI tree.
        rotation.CheckTouchCamera = Make("Camera", root).AddComponent<Camera>();
        // Only World turns. PlayerIcon and RadiusCircle are children of the map, not of World, so
        // they stay in place while the players and POIs turn with World.
        rotation.RotateTarget = world.transform;
        rotation.RotateSensitivity = 0.2f;
        rotation.RotateLerpSpeed = 5;
        rotation.RotateMoveSpeed = 30;
        GameObject background = Make("Background", world, 0, 0, 1280, 1280);
        background.AddComponent<AreaMapBackground>().mapImage = background.AddComponent<RawImage>();
        // The POIs hang under the background, so they follow the background's placement as well as
        // World's rotation.
        poiHandler.poiParent = Make("POIs", background).transform;
        areaPlayers.PlayerHolder = Make("Players", world).transform;

        // The sprite lists are in role order, and the image starts with the first male sprite.
        GameObject icon = Make("PlayerIcon", map, 0, 0, 64, 64);
        Image iconImage = icon.AddComponent<Image>();
        PlayerIconHandler iconHandler = icon.AddComponent<PlayerIconHandler>();
        iconHandler.ZombieCheckHandler = zombieAlert;
        iconHandler.MaleSprites = Sprites("male_human", "male_zombie", "male_infected");
        iconHandler.FemaleSprites = Sprites("female_human", "female_zombie", "female_infected");
        iconHandler.OtherSprites = Sprites("other_human", "other_zombie", "other_infected");
        iconImage.sprite = iconHandler.MaleSprites[0];
        // The overlay is a child of the icon with the same size, and it starts disabled.
        iconHandler.ZombifyingImage = Make("Zombifying", icon, 0, 0, 64, 64).AddComponent<Image>();
        iconHandler.ZombifyingImage.sprite = Sprite("zombifying");
        iconHandler.ZombifyingImage.enabled = false;
        // UserRadiusCircle and an Image share one object, and the Image is given the circle
        // sprite. No size is passed, so the object is 0 by 0.
        Make("RadiusCircle", map).AddComponent<UserRadiusCircle>().gameObject.AddComponent<Image>().sprite = Sprite("circle");

        GameObject infectingBar = Make("InfectingBar", map, 0, 700, 800, 60);
        InfectingProgressBar bar = infectingBar.AddComponent<InfectingProgressBar>();
        // The warning text sits 40 above the bar. Both are children of InfectingObject, so they
        // can be shown or hidden together.
        bar.InfectingObject = Make("Infecting", infectingBar, 0, 0, 800, 60);
        Label("Warning", bar.InfectingObject, "Being infected", 0, 40);
        // The script gets the bar's Transform rather than its Image.
        bar.InfectionProgressBar = Make("Bar", bar.InfectingObject, 0, 0, 800, 40).transform;
        bar.InfectionProgressBar.gameObject.AddComponent<Image>().sprite = Sprite("bar");

        GameObject roleBanner = Make("RoleBanner", map, 0, 880, 1080, 160);
        roleBanner.AddComponent<Image>();
        // No colour type is set here, unlike the messages button, which asks for the bright one.
        roleBanner.AddComponent<RoleColorImage>();
        // The role name text starts empty.
        Label("RoleName", roleBanner, string.Empty, 0, 0).gameObject.AddComponent<RoleNameText>();
        round.TimerTextField = Label("RoundTimer", map, string.Empty, 0, 820);

        // The three bottom buttons sit at x = -400, 0 and 400, 860 below the anchor.
        GameObject messagesButton = MakeButton("MessagesButton", map, "Messages", -400, -860);
        Image messagesImage = messagesButton.AddComponent<Image>();
        RoleColorImage messagesColor = messagesButton.AddComponent<RoleColorImage>();
        messagesColor.RoleColorType = RoleColorImage.ColorType.bright;
        MessageNotification notification = messagesButton.AddComponent<MessageNotification>();
        notification.target = messagesImage;
        notification.ColorMessage = new Color(1f, 0.9f, 0.1f);
        notification.colorChanger = messagesColor;
        // A click runs two things: this listener clears the notification, and the navigation
        // response added further down opens Messages. GetComponent<Button> works because
        // MakeButton's object carries the engine's Button.
        messagesButton.GetComponent<Button>().onClick.AddListener(() => notification.SetState(false));
        messageList.notifier = notification;
        GameObject devMenuButton = MakeButton("DevMenuButton", map, "Dev", 0, -860);
        GameObject gpsTestButton = MakeButton("GPSTestButton", map, "GPS", 400, -860);
        // The hotspot has a Button but no Image. Every click goes to HandleClick, with a threshold
        // of 5 and a ClearPlayerPrefs on the same object.
        GameObject resetSpot = Make("ResetSpot", map, 480, 900, 100, 100);
        ShowOnClick showOnClick = resetSpot.AddComponent<ShowOnClick>();
        showOnClick.clearPrefs = resetSpot.AddComponent<ClearPlayerPrefs>();
        showOnClick.threshold = 5;
        resetSpot.AddComponent<Button>().onClick.AddListener(showOnClick.HandleClick);

        // Layer 1 screens cover the map. CallToAction is one of the two screens open at start.
        ScreenBase callToAction = MakeScreen("CallToAction", ui, 1);
        Label("Title", callToAction.gameObject, "Survive the outbreak", 0, 300);
        CallToActionButton play = MakeButton("PlayButton", callToAction, "Play", 0, -300).AddComponent<CallToActionButton>();
        // The Play button gets both screens, the one it lives on and the tutorial.
        play.CallToActionScreen = callToAction;

        ScreenBase tutorial = MakeScreen("Tutorial", ui, 1);
        play.TutorialScreen = tutorial;
        TutorialPanel pages = tutorial.gameObject.AddComponent<TutorialPanel>();
        // All three pages share one position. TutorialPanel keeps only the current page active.
        pages.pages = new List<GameObject>
        {
            Label("Page1", tutorial.gameObject, "Walk around to play", 0, 200).gameObject,
            Label("Page2", tutorial.gameObject, "Zombies infect humans who stay close", 0, 200).gameObject,
            Label("Page3", tutorial.gameObject, "Keep your distance and survive", 0, 200).gameObject
        };
        tutorial.gameObject.AddComponent<MenuSwiper>().panel = pages;

        ScreenBase agreement = MakeScreen("Agreement", ui, 1);
        // Continue on the tutorial opens the agreement.
        NavigateTo(MakeButton("ContinueButton", tutorial, "Continue", 0, -700), agreement);
        AgreementPanel agreementPanel = agreement.gameObject.AddComponent<AgreementPanel>();
        agreementPanel.summaryObject = Label("Summary", agreement.gameObject, "We keep your name and location for the game", 0, 300).gameObject;
        // Summary and full text overlap. ToggleSummary, wired to the more-info button below,
        // switches between them.
        agreementPanel.fullInfoObject = Label("FullText", agreement.gameObject, "Your name and location are sent to the game server/nand shown to other players during a round", 0, 300).gameObject;
        agreementPanel.moreInfoButtonText = "More info";
        agreementPanel.moreInfoButtonReturnText = "Back";
        GameObject moreInfo = Make("MoreInfoButton", agreement, 0, 0, 300, 100);
        moreInfo.AddComponent<Button>().onClick.AddListener(agreementPanel.ToggleSummary);
        // This label starts with the same text as moreInfoButtonText.
        agreementPanel.moreInfoButton = Label("Label", moreInfo, "More info", 0, 0);
        agreementPanel.agreeToggle = Make("AgreeToggle", agreement, 0, -300, 100, 100).AddComponent<Toggle>();
        agreementPanel.agreeToggle.onValueChanged.AddListener(agreementPanel.ToggleValueChanged);
        GameObject agreementContinue = MakeButton("ContinueButton", agreement, "Continue", 0, -700);
        agreementPanel.continueButton = agreementContinue.GetComponent<Button>();
        // Continue starts disabled. In this scene, only the toggle's ToggleValueChanged listener
        // is wired to the agreement's state.
        agreementPanel.continueButton.interactable = false;

        ScreenBase register = MakeScreen("Register", ui, 1);
        NavigateTo(agreementContinue, register);
        RegisterNameButton registerButton = MakeButton("RegisterButton", register, "Register", 0, -700).AddComponent<RegisterNameButton>();
        registerButton.NameField = Make("NameField", register, 0, 300, 600, 100).AddComponent<InputField>();
        registerButton.ToggleFemale = Make("FemaleToggle", register, -200, 0, 100, 100).AddComponent<Toggle>();
        // AddListener's second argument binds this toggle's gender value for SetUserGender. The
        // other toggle does the same below.
        registerButton.ToggleFemale.onValueChanged.AddListener(registerButton.SetUserGender, (int)Gender.female);
        registerButton.ToggleOther = Make("OtherToggle", register, 200, 0, 100, 100).AddComponent<Toggle>();
        registerButton.ToggleOther.onValueChanged.AddListener(registerButton.SetUserGender, (int)Gender.other);
        registerButton.iconHandler = iconHandler;
        // TargetScreen is the register screen itself.
        registerButton.TargetScreen = register;

        ScreenBase messages = MakeScreen("Messages", ui, 1);
        NavigateTo(messagesButton, messages);
        MessagePanel messagePanel = messages.gameObject.AddComponent<MessagePanel>();
        GameObject scroll = Make("Scroll", messages, 0, 0, 1000, 1500);
        messagePanel.scrollRect = scroll.AddComponent<ScrollRect>();
        // The content starts with zero height.
        messagePanel.contentTarget = Make("Content", scroll, 0, 0, 1000, 0).transform;
        // The message template lives under the inactive Prefabs root.
        messagePanel.messagePrefab = Make("MessageObject", prefabs, 0, 0, 1000, 257);
        MessageObject messageObject = messagePanel.messagePrefab.AddComponent<MessageObject>();
        messageObject.txtTitle = Label("Title", messagePanel.messagePrefab, string.Empty, 0, 80);
        messageObject.txtMessage = Label("Text", messagePanel.messagePrefab, string.Empty, 0, -20);
        // Close adds a button that closes the screen it sits on.
        Close(messages);

        ScreenBase devMenu = MakeScreen("DevMenu", ui, 1);
        NavigateTo(devMenuButton, devMenu);
        AddPOIButton addPOI = MakeButton("AddPOIButton", devMenu, "Add POI", 0, -300).AddComponent<AddPOIButton>();
        addPOI.NameField = Make("NameField", devMenu, 0, 300, 600, 100).AddComponent<InputField>();
        addPOI.ImageNameField = Make("ImageNameField", devMenu, 0, 100, 600, 100).AddComponent<InputField>();
        // Dev menu and GPS test are also layer 1 overlays, each reached from a map button and each
        // with a close button.
        Close(devMenu);

        ScreenBase gpsTest = MakeScreen("GPSTest", ui, 1);
        NavigateTo(gpsTestButton, gpsTest);
        GPSTester tester = MakeButton("PollButton", gpsTest, "Poll GPS", 0, -300).AddComponent<GPSTester>();
        tester.GPSStatus = Label("Status", gpsTest.gameObject, string.Empty, 0, 500);
        tester.TextLatitude = Label("Latitude", gpsTest.gameObject, string.Empty, 0, 300);
        // Each label starts empty.
        tester.TextLongtitude = Label("Longitude", gpsTest.gameObject, string.Empty, 0, 200);
        tester.TextTimestamp = Label("Timestamp", gpsTest.gameObject, string.Empty, 0, 100);
        Close(gpsTest);

        // The dialog is on layer 2, above the layer 1 overlays.
        AddDialog(ui);
        // The map on layer 0 and the call to action on layer 1 above it are the only screens
        // opened at start.
        openOnStart.openScreens = new List<ScreenBase> { map, callToAction };

        // Activation comes after all wiring is done.
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The admin view has no UI screens. A camera with CameraController looks at a world holding
    /// every area player, with role buttons, and the POIs. RunAnyway is set on the player manager,
    /// and data comes from DataGetterServer, whose time is set to 2.
    /// </summary>
    public static GameObject Admin()
    {
        GameObject prefabs = Root("Prefabs");
        GameObject root = Root("Admin");

        GameObject loop = Make("GameLoop", root);
        loop.AddComponent<GameLoop>();
        loop.AddComponent<UserDataHandler>();
        loop.AddComponent<GameSettingsHandler>();
        AddWorld(loop);
        loop.AddComponent<GPSTracker>();
        loop.AddComponent<OtherPlayersManager>().PlayerMoveSpeed = 50;
        AreaPlayerManager areaPlayers = loop.AddComponent<AreaPlayerManager>();
        areaPlayers.UnitsPerMeter = 1;
        areaPlayers.RunAnyway = true;
        areaPlayers.AreaPlayerPrefab = AreaPlayerPrefab(prefabs, true);
        loop.AddComponent<CheckConnection>().urls.Add("http://game-server.example:3003/");
        POIHandler poiHandler = AddPOIHandler(root, prefabs);
        loop.AddComponent<DataGetterServer>().time = 2;

        GameObject camera = Make("Camera", root);
        camera.AddComponent<Camera>();
        loop.AddComponent<CameraController>().cameraTransform = camera.transform;
        // World is a child of the camera object, with the full portrait size.
        GameObject world = Make("World", camera, 0, 0, 1080, 1920);
        areaPlayers.PlayerHolder = Make("Players", world).transform;
        poiHandler.poiParent = Make("POIs", world).transform;

        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The screen library's own example: navigation of every type, a fading screen, linked screens, a
    /// filled list, quit and URL buttons.
    /// </summary>
    public static GameObject Screens()
    {
        GameObject prefabs = Root("Prefabs");
        GameObject root = Root("Screens");

        GameObject ui = Make("UI", root, 0, 0, 1080, 1920);
        ui.AddComponent<ScreenSwitchControl>();
        ScreenOpenOnStart openOnStart = ui.AddComponent<ScreenOpenOnStart>();

        ScreenBase home = MakeScreen("Home", ui, 0);
        ScreenBase second = MakeScreen("Second", ui, 0);
        ScreenBase faded = MakeScreen("Faded", ui, 0);
        faded.gameObject.AddComponent<ScreenA_Fade>().MoveSpeed = 2;
        ScreenBase list = MakeScreen("List", ui, 0);
        ScreenBase locked = MakeScreen("Locked", ui, 0);
        // The Locked screen gets no buttons of its own.
        locked.LockedOpening = true;
        ScreenBase panel = MakeScreen("Panel", ui, 1);
        ScreenBase hint = MakeScreen("Hint", ui, 2);
        Link(hint, 1, ScreenLinkType.linkedToAllAutoOpen);
        ScreenBase footer = MakeScreen("Footer", ui, 3);
        Link(footer, 1, ScreenLinkType.linkedToAll);
        ScreenBase note = MakeScreen("Note", ui, 4);
        Link(note, 0, ScreenLinkType.linkedToAny);

        // No button opens Second by target. Here and for previous and close, the target stays null
        // and the navigation type decides the move.
        Navigate(MakeButton("NextButton", home, "Next", 0, 600), NavigationType.next, null);
        NavigateTo(MakeButton("FadeButton", home, "Fade", 0, 450), faded);
        NavigateTo(MakeButton("ListButton", home, "List", 0, 300), list);
        NavigateTo(MakeButton("LockedButton", home, "Locked", 0, 150), locked);
        NavigateTo(MakeButton("PanelButton", home, "Panel", 0, 0), panel);
        NavigateTo(MakeButton("NoteButton", home, "Note", 0, -150), note);
        MakeButton("URLButton", home, "Website", 0, -300).AddComponent<ScreenButtonR_URL>().URL = "https://example.com/";
        MakeButton("QuitButton", home, "Quit", 0, -450).AddComponent<ScreenButtonR_Quit>();
        Navigate(MakeButton("PreviousButton", second, "Previous", 0, 0), NavigationType.previous, null);
        Navigate(MakeButton("BackButton", faded, "Back", 0, 0), NavigationType.previous, null);
        GameObject skip = Make("SkipButton", faded, 0, -200, 300, 100);
        // The skip button uses the engine Button directly, not MakeButton, so a click calls
        // SkipCurrentTransition with no screen button response in between.
        skip.AddComponent<Button>().onClick.AddListener(faded.SkipCurrentTransition);
        Label("Label", skip, "Skip", 0, 0);
        Navigate(MakeButton("BackButton", list, "Back", 0, -800), NavigationType.previous, null);
        NavigateTo(MakeButton("FooterButton", panel, "Footer", 0, 0), footer);
        // Panel and Footer can each be closed. The Footer is opened from the Panel.
        Close(panel);
        Close(footer);

        DemoListFiller filler = list.gameObject.AddComponent<DemoListFiller>();
        GameObject scroll = Make("Scroll", list, 0, 0, 1000, 1400);
        ScreenList screenList = Make("Content", scroll, 0, 0, 1000, 0).AddComponent<ScreenList>();
        // The list's contents are the Content object itself.
        screenList.ScrollViewContents = screenList.transform;
        // The two item templates differ only in height, 100 and 150.
        filler.prefabA = DemoItemPrefab("ItemA", prefabs, 100);
        filler.prefabB = DemoItemPrefab("ItemB", prefabs, 150);
        filler.dataItems = new List<DemoListItemData>
        {
            new DemoListItemData { icon = Sprite("star"), name = "Ann", score = 120 },
            new DemoListItemData { icon = Sprite("moon"), name = "Bob", score = 80, useB = true },
            new DemoListItemData { icon = Sprite("sun"), name = "Cid", score = 45 }
        };

        // Only Home is open at start.
        openOnStart.openScreens = new List<ScreenBase> { home };
        root.SetActive(true);
        return root;
    }

    private static void AddWorld(GameObject loop)
    {
        // The game world and the tracker both start at the origin. The tracker's lerp speed of 2
        // and move speed of 5 match those given to OtherPlayersManager in Game.
        GameWorldManager world = loop.AddComponent<GameWorldManager>();
        world.GameLatitude = OriginLatitude;
        world.GameLongitude = OriginLongitude;
        LocationTracker tracker = loop.AddComponent<LocationTracker>();
        tracker.Latitude = OriginLatitude;
        tracker.Longitude = OriginLongitude;
        tracker.UserLerpSpeed = 2;
        tracker.UserMoveSpeed = 5;
    }

    /// <summary>
    /// The POI template's fields are non-public, so they are filled through Set. Each string must
    /// name a field of POIItem exactly. The shadow label sits 2 right and 2 down from the name
    /// label.
    /// </summary>
    private static POIHandler AddPOIHandler(GameObject parent, GameObject prefabs)
    {
        POIHandler handler = Make("POIHandler", parent).AddComponent<POIHandler>();
        // One named sprite, and a default sprite beside it.
        handler.poiSprites = Sprites("church");
        handler.defaultSprite = Sprite("poi");
        handler.poiPrefab = Make("POIItem", prefabs);
        POIItem item = handler.poiPrefab.AddComponent<POIItem>();
        GameObject image = Make("Image", handler.poiPrefab);
        Set(item, "img", image.AddComponent<Image>());
        Set(item, "imgTransform", image.transform);
        Set(item, "rotationImage", image.AddComponent<KeepRotation>());
        GameObject label = Make("Label", image, 0, -30, 200, 30);
        Set(item, "objText", label);
        Set(item, "rotationText", label.AddComponent<KeepRotation>());
        Set(item, "txtName", Label("Name", label, string.Empty, 0, 0));
        Set(item, "txtName1", Label("Shadow", label, string.Empty, 2, -2));
        return handler;
    }

    /// <summary>
    /// The template is 48 by 48, with a name tag 40 above it. When withRoleButtons is true, a click
    /// on the player toggles three hidden role buttons.
    /// </summary>
    private static AreaPlayer AreaPlayerPrefab(GameObject prefabs, bool withRoleButtons)
    {
        GameObject go = Make("AreaPlayer", prefabs, 0, 0, 48, 48);
        AreaPlayer player = go.AddComponent<AreaPlayer>();
        player.PlayerImage = Make("Image", go, 0, 0, 48, 48).AddComponent<Image>();
        player.MaleSprites = Sprites("male_human", "male_zombie", "male_infected");
        player.FemaleSprites = Sprites("female_human", "female_zombie", "female_infected");
        player.PlayerNameContainer = Make("NameTag", go, 0, 40, 0, 30).transform;
        player.PlayerNameContainer.gameObject.AddComponent<KeepRotation>();
        player.PlayerNameText = Label("Name", player.PlayerNameContainer.gameObject, string.Empty, 0, 0);
        player.Padding = 8;
        if (withRoleButtons)
        {
            AreaPlayerUIController controller = go.AddComponent<AreaPlayerUIController>();
            go.AddComponent<Button>().onClick.AddListener(controller.ToggleButtons);
            List<GameObject> buttons = new List<GameObject>();
            string[] roles = { "Human", "Zombie", "Infected" };
            for (int role = 0; role < roles.Length; role++)
            {
                // x = -80 + role * 80 gives -80, 0 and 80. At 70 wide, that leaves a gap of 10
                // between buttons.
                GameObject button = Make(roles[role] + "Button", go, -80 + role * 80, -50, 70, 40);
                // Each button's listener is bound to its role index: 0 Human, 1 Zombie, 2
                // Infected.
                button.AddComponent<Button>().onClick.AddListener(controller.HandleClickSetRole, role);
                Label("Label", button, roles[role], 0, 0);
                button.SetActive(false);
                buttons.Add(button);
            }
            // The controller's fields are private. They are set only after the buttons list is
            // complete.
            Set(controller, "areaPlayer", player);
            Set(controller, "buttons", buttons);
        }
        return player;
    }

    /// <summary>
    /// A full-width item with an icon on the left, a name and a score. A click anywhere on it calls
    /// ToggleExpand.
    /// </summary>
    private static DemoListItem DemoItemPrefab(string name, GameObject prefabs, float height)
    {
        GameObject go = Make(name, prefabs, 0, 0, 1000, height);
        DemoListItem item = go.AddComponent<DemoListItem>();
        item.IconImage = Make("Icon", go, -400, 0, 80, 80).AddComponent<Image>();
        item.NameText = Label("Name", go, string.Empty, -100, 0);
        item.ScoreText = Label("Score", go, string.Empty, 300, 0);
        go.AddComponent<Button>().onClick.AddListener(item.ToggleExpand);
        return item;
    }

    private static void AddDialog(GameObject ui)
    {
        ScreenBase screen = MakeScreen("Dialog", ui, 2);
        ScreenDialog dialog = screen.gameObject.AddComponent<ScreenDialog>();
        dialog.TitleText = Label("Title", screen.gameObject, string.Empty, 0, 300);
        dialog.MessageText = Label("Message", screen.gameObject, string.Empty, 0, 100);
        dialog.OptionButtons = new List<GameObject>();
        // There are two options, at x = -200 and 200, so OpenDialog can show at most two. Each is
        // labelled "OK", and ScreenDialog keeps the first label for a call with no options. Each
        // option's close response shuts the dialog.
        for (int i = 0; i < 2; i++)
        {
            GameObject option = MakeButton("Option" + (i + 1), screen, "OK", -200 + i * 400, -300);
            Navigate(option, NavigationType.close, null);
            dialog.OptionButtons.Add(option);
        }
    }

    private static GameObject Root(string name)
    {
        // New roots start inactive, so nothing under them wakes until the root is activated.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the position and size set next are relative to the
        // parent. Left at the defaults, the object is 0 by 0 at the anchor origin.
        go.transform.SetParent(parent.transform, false);
        go.transform.anchoredPosition = new Vector2(x, y);
        go.transform.sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// This overload lets a screen or another component stand in for its GameObject.
    /// </summary>
    private static GameObject Make(string name, Component parent, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        return Make(name, parent.gameObject, x, y, width, height);
    }

    private static ScreenBase MakeScreen(string name, GameObject ui, int layer)
    {
        // Every screen covers the whole 1080 by 1920 area. Only Layer sets them apart.
        ScreenBase screen = Make(name, ui, 0, 0, 1080, 1920).AddComponent<ScreenBase>();
        screen.Layer = layer;
        return screen;
    }

    private static Text Label(string name, GameObject parent, string text, float x, float y)
    {
        // The label has zero size. An empty text means a script fills it later.
        Text label = Make(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Text Label(string name, Component parent, string text, float x, float y)
    {
        return Label(name, parent.gameObject, text, x, y);
    }

    /// <summary>
    /// A button of the screen library: the engine's Button, its pointer events passed on to the screen's responses.
    /// </summary>
    private static GameObject MakeButton(string name, Component screen, string text, float x, float y)
    {
        // Every screen button is 300 by 100, with its label as a child.
        GameObject go = Make(name, screen, x, y, 300, 100);
        go.AddComponent<ScreenButton_UnityUI>();
        Label("Label", go, text, 0, 0);
        return go;
    }

    private static void Navigate(GameObject button, NavigationType navigation, ScreenBase target)
    {
        // The navigation response sits on the same object as the screen button.
        ScreenButtonR_Navigation response = button.AddComponent<ScreenButtonR_Navigation>();
        response.Navigation = navigation;
        response.Target = target;
    }

    private static void NavigateTo(GameObject button, ScreenBase target)
    {
        // openTarget is the only type used with a target.
        Navigate(button, NavigationType.openTarget, target);
    }

    private static void Close(ScreenBase screen)
    {
        // The close button goes 850 below the anchor.
        Navigate(MakeButton("CloseButton", screen, "Close", 0, -850), NavigationType.close, null);
    }

    private static void Link(ScreenBase screen, int layer, ScreenLinkType type)
    {
        ScreenLinker linker = screen.gameObject.AddComponent<ScreenLinker>();
        linker.LinkToLayer = layer;
        linker.LinkType = type;
    }

    private static Sprite Sprite(string name)
    {
        // The sprite carries only a name, no image data.
        return new Sprite { name = name };
    }

    private static List<Sprite> Sprites(params string[] names)
    {
        // ConvertAll keeps the order of the names, which is the role order the callers rely on.
        return new List<string>(names).ConvertAll(Sprite);
    }

    private static void Set(object target, string field, object value)
    {
        // GetField with Instance and NonPublic finds only fields declared on the object's own
        // runtime type. A misspelt name makes GetField return null, and SetValue then throws
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
