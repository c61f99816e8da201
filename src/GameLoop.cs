using GARDEREL.Utility.Singletons;
using UnityEngine;

/// <summary>
/// Acts as the single access point to the scene's manager components. Each property finds its
/// component with FindObjectOfType on first use and caches it in the matching private field, so
/// later reads skip the scene search. Other scripts reach every handler through GameLoop.Instance.
/// </summary>
public class GameLoop : SingletonBehaviour<GameLoop>
{
    public UserDataHandler UserDataHandler
    {
        get
        {
            // Unity's overloaded null check also counts a destroyed component as null, so a
            // destroyed or missing handler triggers a fresh search. If none exists, null is
            // returned and the search repeats on every access.
            if (this.userDataHandler == null)
            {
                this.userDataHandler = FindObjectOfType<UserDataHandler>();
            }

            return this.userDataHandler;
        }
    }
    /// <summary>
    /// Same lazy find-and-cache pattern as UserDataHandler; the cached field stays null, and each
    /// read searches again, while no GameRoundHandler exists.
    /// </summary>
    public GameRoundHandler GameRoundHandler

    {
        get
        {
            if (this.gameRoundHandler == null)
            {
                this.gameRoundHandler = FindObjectOfType<GameRoundHandler>();
            }

            return this.gameRoundHandler;
        }
    }

    public GameSettingsHandler GameSettingsHandler
    {
        get
        {
            if (this.gameSettingsHandler == null)
            {
                this.gameSettingsHandler = FindObjectOfType<GameSettingsHandler>();
            }

            return this.gameSettingsHandler;
        }
    }
    public GameWorldManager GameWorldManager
    {
        get
        {
            if (this.gameWorldManager == null)
            {
                this.gameWorldManager = FindObjectOfType<GameWorldManager>();
            }

            return this.gameWorldManager;
        }
    }
    /// <summary>
    /// LocationTracker and UserData both read coordinates through this property, so it is reached
    /// from several places early in startup.
    /// </summary>
    public LocationTracker LocationTracker
    {
        get
        {
            if (this.locationTracker == null)
            {
                this.locationTracker = FindObjectOfType<LocationTracker>();
            }

            return this.locationTracker;
        }
    }
    public OtherPlayersManager OtherPlayersManager
    {
        get
        {
            if (this.otherPlayersManager == null)
            {
                this.otherPlayersManager = FindObjectOfType<OtherPlayersManager>();
            }

            return this.otherPlayersManager;
        }
    }
    public ContactRadiusChecker ContactRadiusChecker
    {
        get
        {
            if (this.contactRadiusChecker == null)
            {
                this.contactRadiusChecker = FindObjectOfType<ContactRadiusChecker>();
            }

            return this.contactRadiusChecker;
        }
    }
    public AreaPlayerManager AreaPlayerManager
    {
        get
        {
            if (this.areaPlayerManager == null)
            {
                this.areaPlayerManager = FindObjectOfType<AreaPlayerManager>();
            }

            return this.areaPlayerManager;
        }
    }
    /// <summary>
    /// Cached the same way; the first read pays for the scene search.
    /// </summary>
    public UserStatisticHandler UserStatisticHandler
    {
        get
        {
            if (this.userStatisticHandler == null)
            {
                this.userStatisticHandler = FindObjectOfType<UserStatisticHandler>();
            }

            return this.userStatisticHandler;
        }
    }
    public CheckConnection CheckConnectionHandler
    {
        get
        {
            if (this.checkConnectionHandler == null)
            {
                this.checkConnectionHandler = FindObjectOfType<CheckConnection>();
            }

            return this.checkConnectionHandler;
        }
    }
    /// <summary>
    /// Cached the same way; returns null while no MessageList is in the scene.
    /// </summary>
    public MessageList MessageList
    {
        get
        {
            if (this.messageList == null)
            {
                this.messageList = FindObjectOfType<MessageList>();
            }

            return this.messageList;
        }
    }


    /// <summary>
    /// Backing caches for the properties above; each starts null and is filled on first access.
    /// </summary>
    private UserDataHandler userDataHandler;
    private GameRoundHandler gameRoundHandler;
    private GameSettingsHandler gameSettingsHandler;
    private GameWorldManager gameWorldManager;
    private LocationTracker locationTracker;
    private OtherPlayersManager otherPlayersManager;
    private ContactRadiusChecker contactRadiusChecker;
    private AreaPlayerManager areaPlayerManager;
    private UserStatisticHandler userStatisticHandler;
    private CheckConnection checkConnectionHandler;
    private MessageList messageList;
}
