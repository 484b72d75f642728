/*
 * Runs the game's top level as a state machine over the screens in the static gameState. Each
 * Update first checks for a pause, then runs the branch for the current screen. That branch reads
 * player one's pad, moves a shared menu cursor, and either switches screens or starts a round. A
 * round starts by enabling, showing and flagging a field component, and the branch watches the
 * field classes' static gameStatus to return to a game-over screen. A save device chosen at
 * startup unlocks the start screen, and saved data travels as XML through an Achievements record
 * copied to and from the static Statistics class. Draw renders the matching screen inside a
 * title-safe rectangle and scale that the player can adjust.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using EasyStorage;


namespace PuzzleBlockEnrage
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Every screen the game can show. Update and Draw each switch on the current value. The
        /// three play states have no Draw case, and a state with no case simply does nothing in
        /// that method.
        /// </summary>
        public enum GameState
        {
            StartMenu,
            MainMenu,
            NormalGame,
            GameOver, 
            ClassicGame,
            Options,
            Options_HowToPlay,
            Options_Difficulty,
            Options_Statistics,
            Options_Awards,
            TwoPlayer_Menu,
            TwoPlayer_ScoreAttack,
            TwoPlayerGameOver,
            PauseMenu,
            Credits,
            Player2PressStart,
            Options_Audio,
            Options_ScreenSize,
            BuyMe,
            PurchaseError
        }

        /// <summary>
        /// Difficulty chosen on the difficulty screen and kept in a public static field. Each
        /// member has an explicit integer, so a cast to int gives 3 for Easy and 1 for Hard, not
        /// the declaration order.
        /// </summary>
        public enum NormalModeDifficulty
        {
            Easy = 3,
            Medium = 2,
            Hard = 1
            
        }

        /// <summary>
        /// Length choice for two-player score attack. Each member's value equals the number in its
        /// name, so a cast to int yields 5 or 10.
        /// </summary>
        public enum TwoPlayerMode
        {
            FiveMinute = 5,
            TenMinute = 10
        }

        /// <summary>
        /// Values stored in lastGamePlayed, so the game-over and pause menus can send the player
        /// back into the same mode.
        /// </summary>
        const int NORMAL = 0;
        const int CLASSIC = 1;
        const int TWOPLAYERSCOREATTACK = 2;
        const int TWOPLAYERTUGOFWAR = 3;

        /// <summary>
        /// Public static so other code can read the chosen difficulty. In this class it is written
        /// only when one of the three difficulty entries is confirmed.
        /// </summary>
        public static NormalModeDifficulty normalModeDifficulty = NormalModeDifficulty.Medium;
        /// <summary>
        /// The current screen. It is public and static, so code outside this class can read or
        /// change it. Every branch of Update and Draw keys on it.
        /// </summary>
        public static GameState gameState = GameState.StartMenu;
        /// <summary>
        /// True until the how-to-play screen is confirmed once. While it is true, leaving the start
        /// screen leads to how-to-play instead of the main menu, and that screen shows a continue
        /// image instead of back.
        /// </summary>
        public static bool firstPlay = true;

        /// <summary>
        /// Set by the two-player menu before the join screen. FiveMinute stays the value until the
        /// second entry of that menu is picked.
        /// </summary>
        public static TwoPlayerMode twoPlayerMode = TwoPlayerMode.FiveMinute;

        /// <summary>
        /// Rectangle inside which all menu overlays and numbers are placed. It starts as the
        /// viewport's title-safe area in LoadContent, and the screen-size screen can resize and
        /// move it.
        /// </summary>
        public static Rectangle titleSafeRectangle;
        /// <summary>
        /// Top-left corner of titleSafeRectangle as a vector, used as the draw position for
        /// full-screen overlays. It must be rebuilt whenever the rectangle's X or Y changes, as
        /// each move on the screen-size screen does.
        /// </summary>
        public static Vector2 titleSafeVector2;
        /// <summary>
        /// Scale applied to overlays and text: safe width divided by the 1280-pixel back buffer
        /// width. For example, a 1152-wide safe area gives 0.9, so a 1280-wide overlay image
        /// shrinks to fit the safe width.
        /// </summary>
        public static float titleSafeRatio;

        /// <summary>
        /// Mode started last, held as one of the constants above. The retry entries of both
        /// game-over menus and the resume entry of the pause menu read it to pick the play state to
        /// return to.
        /// </summary>
        int lastGamePlayed = NORMAL;

        /// <summary>
        /// Instance kept so pause and resume can switch its Enabled flag. The static AudioHandler
        /// calls elsewhere go through the class, not through this field.
        /// </summary>
        AudioHandler audioHandler;

        /// <summary>
        /// Previous-frame pad state of player one, shared by input, checkForPause, the start
        /// screen, the join screen and the screen-size screen. A button counts as newly pressed
        /// only when it is down now and up here, so every path that reads the pad writes this back.
        /// </summary>
        GamePadState oldGamePadState = new GamePadState();

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        AchievementHandler achievementHandler;

        /// <summary>
        /// Plays the rounds. It stays disabled and hidden on menus and is switched on, with
        /// isNewGame set, when a mode starts. Pausing clears only Enabled.
        /// </summary>
        FieldHandlerComponent fieldHandlerComponent;

        SpriteFont spriteFont;

        /// <summary>
        /// Cursor into the current menu. input moves and clamps it per state, Update acts on it
        /// when optionSelected is set, and Draw picks the highlight image from it. Most branches
        /// set it back to 0 after a selection, so the next screen opens on its first entry.
        /// </summary>
        int menuOptionSelect = 0;
        /// <summary>
        /// Set by input when A, or B as a back press, is newly pressed. Each menu branch in Update
        /// clears it after acting, so a selection fires once.
        /// </summary>
        bool optionSelected = false;

        /// <summary>
        /// Milliseconds of game time spent on the credits screen. It drives both the automatic exit
        /// and the scroll position of the credit lines in Draw.
        /// </summary>
        double creditTimer = 0;

        /// <summary>
        /// Storage device used by Save and Load. It is assigned in the constructor before any
        /// device is chosen, and again when the selection event fires.
        /// </summary>
        SharedSaveDevice SaveDevice;
        /// <summary>
        /// When true, Save and Load skip the device. It is set after a canceled selector, a closed
        /// reselect prompt, or any exception in Save or Load. In this class it is cleared only when
        /// a valid device is selected.
        /// </summary>
        bool savingDisabled = false;

        /// <summary>
        /// Pad that pressed Start or A on the start screen. All menu input and pause checks read
        /// this pad, so a player on pad three drives the menus from pad three.
        /// </summary>
        public static PlayerIndex globalPlayerOne = PlayerIndex.One;

        /// <summary>
        /// Pad of the second player. The join screen sets it to the first pad, other than player
        /// one's, that holds Start or A.
        /// </summary>
        public static PlayerIndex globalPlayerTwo = PlayerIndex.Two;

        /// <summary>
        /// Stays false until storage selection ends in one of the handlers in the constructor.
        /// Until then the start screen shows the loading image and ignores every pad.
        /// </summary>
        bool gameHasStarted = false;

        /// <summary>
        /// Values for purchaseState. Initialize sets TRIAL or PREBOUGHT from Guide.IsTrialMode, and
        /// input moves it to PREBOUGHT once trial mode ends.
        /// </summary>
        const int TRIAL = 0;
        const int PURCHASED = 1;
        const int PREBOUGHT = 2;

        /// <summary>
        /// Compared in input against PREBOUGHT so that a game leaving trial mode while running is
        /// saved once, on the first menu frame after the change.
        /// </summary>
        int purchaseState;

        /// <summary>
        /// Sets up graphics with multisampling, the gamer services component, and a shared save
        /// device whose events decide when the start screen becomes active. The device prompt is
        /// requested here, but its answer arrives through the handlers during later frames. That
        /// delay is why gameHasStarted gates the start screen.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferMultiSampling = true;
            Content.RootDirectory = "Content";
            // Registers gamer services; the Guide calls this class makes for trial mode, the
            // overlay check and the marketplace depend on it.
            Components.Add(new GamerServicesComponent(this));

            // The device is added as a game component, so it is updated along with the rest of the
            // game.
            SharedSaveDevice sharedSaveDevice = new SharedSaveDevice("Block Puzzle's Revenge");
            Components.Add(sharedSaveDevice);

            // Runs once a device is chosen. The sender becomes SaveDevice, saving is re-enabled
            // only if the device is valid, saved data is read, and the start screen unlocks. Load
            // runs before gameHasStarted is set, so the first menu already sees the loaded
            // Statistics.
            sharedSaveDevice.DeviceSelected += ((s, e) =>
            {
                SaveDevice = (SharedSaveDevice)s;
                if (sharedSaveDevice.HasValidStorageDevice)
                {
                    savingDisabled = false;
                }
                Load();
                gameHasStarted = true;
            });

            // Closing the reselect prompt leaves the game without storage: saving stays off but
            // play may begin.
            sharedSaveDevice.DeviceReselectPromptClosed += ((s, e) =>
            {
                savingDisabled = true;
                gameHasStarted = true;
            });

            // These events are marked as handled so the library shows no further prompt of its
            // own. A canceled selector starts the game with saving off, as a closed reselect
            // prompt does.
            sharedSaveDevice.DeviceSelectorCanceled += ((s, e) =>
                                                        {
                                                            e.Response =
                                                                SaveDeviceEventResponse.Handled;
                                                            savingDisabled = true;
                                                            gameHasStarted = true;
                                                        });
            // A disconnect is only marked handled. savingDisabled and gameHasStarted are left as
            // they were.
            sharedSaveDevice.DeviceDisconnected += ((s, e) =>
                                                        {
                                                            e.Response =
                                                                SaveDeviceEventResponse.Handled;

                                                        });

            // Opens device selection. Until one of the handlers above runs, gameHasStarted stays
            // false.
            sharedSaveDevice.PromptForDevice();

            // Gives Save and Load a device reference before any selection has arrived. Load also
            // checks it for null.
            SaveDevice = sharedSaveDevice;


        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Back buffer fixed at 1280 by 720. Every titleSafeRatio calculation in this class
            // divides by this width.
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;
            
            graphics.ApplyChanges();

            // The three components are created here and added to Components, so the
            // base.Initialize call below initializes them with the game.
            fieldHandlerComponent = new FieldHandlerComponent(this);
            achievementHandler = new AchievementHandler(this);
            audioHandler = new AudioHandler(this);
            Components.Add(fieldHandlerComponent);
            Components.Add(achievementHandler);
            Components.Add(audioHandler);

            // The achievement component updates and draws on every screen. The field component
            // stays off until a mode is chosen in Update.
            achievementHandler.Visible = true;
            achievementHandler.Enabled = true;
            fieldHandlerComponent.Enabled = false;
            fieldHandlerComponent.Visible = false;

            // Records whether the game began as a trial. input compares this with the live
            // Guide.IsTrialMode to notice a purchase made while running.
            if (Guide.IsTrialMode)
                purchaseState = TRIAL;
            else
                purchaseState = PREBOUGHT;



            
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Single font used for the statistics numbers, the credit lines and the screen-size
            // help text.
            spriteFont = Content.Load<SpriteFont>("Fonts/SpriteFont1");

            // The title-safe values depend on the graphics device, so they are computed here
            // rather than in the constructor. The screen-size screen's X button, and its cancel
            // when no stored size exists, repeat these same three lines.
            titleSafeRectangle = GraphicsDevice.Viewport.TitleSafeArea;
            titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
            // For example, a title-safe width of 1216 gives a ratio of 0.95.
            titleSafeRatio = (float)titleSafeRectangle.Width / 1280;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Pause is checked before the state switch, so a frame that pauses runs the PauseMenu
            // branch at once. checkForPause has already copied the current pad into
            // oldGamePadState, so that first input call sees no new press.
            checkForPause();

            //Game state depending updates
            switch (gameState)
            {
                // Start screen. Once storage is settled, the first of pads One to Four that holds
                // Start or A becomes player one, checked in that order. The test is on held
                // buttons, not new presses, so a pad holding a button on arrival is accepted
                // immediately.
                case GameState.StartMenu:

                    if (gameHasStarted)
                    {
                        // Menu music track 0 is requested on every frame of the start screen, and
                        // again on every frame of the main menu.
                        AudioHandler.playImmediately(0);
                        if (GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Start) ||
                            GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.A))
                        {
                            AudioHandler.playSoundEffect("menuSelect");
                            globalPlayerOne = PlayerIndex.One;
                            // Storing this pad state now means the A or Start still held on the
                            // next screen is not read as a fresh press by input.
                            oldGamePadState = GamePad.GetState(globalPlayerOne);

                            // A first run goes through the how-to-play screen before the main
                            // menu.
                            if (!firstPlay)
                                gameState = GameState.MainMenu;
                            else
                                gameState = GameState.Options_HowToPlay;
                        }

                        else if (GamePad.GetState(PlayerIndex.Two).IsButtonDown(Buttons.Start) ||
                            GamePad.GetState(PlayerIndex.Two).IsButtonDown(Buttons.A))
                        {
                            AudioHandler.playSoundEffect("menuSelect");
                            // Same handling as for pad one; only the pad index stored in
                            // globalPlayerOne differs.
                            globalPlayerOne = PlayerIndex.Two;
                            oldGamePadState = GamePad.GetState(globalPlayerOne);
                            if (!firstPlay)
                                gameState = GameState.MainMenu;
                            else
                                gameState = GameState.Options_HowToPlay;

                        }

                        else if (GamePad.GetState(PlayerIndex.Three).IsButtonDown(Buttons.Start) ||
                            GamePad.GetState(PlayerIndex.Three).IsButtonDown(Buttons.A))
                        {
                            AudioHandler.playSoundEffect("menuSelect");
                            globalPlayerOne = PlayerIndex.Three;
                            oldGamePadState = GamePad.GetState(globalPlayerOne);
                            if (!firstPlay)
                                gameState = GameState.MainMenu;
                            else
                                gameState = GameState.Options_HowToPlay;

                        }
                        else if (GamePad.GetState(PlayerIndex.Four).IsButtonDown(Buttons.Start) ||
                            GamePad.GetState(PlayerIndex.Four).IsButtonDown(Buttons.A))
                        {
                            AudioHandler.playSoundEffect("menuSelect");
                            globalPlayerOne = PlayerIndex.Four;
                            oldGamePadState = GamePad.GetState(globalPlayerOne);
                            if (!firstPlay)
                                gameState = GameState.MainMenu;
                            else
                                gameState = GameState.Options_HowToPlay;

                        }
                    }
                    break;
                case GameState.MainMenu:
                    AudioHandler.playImmediately(0);
                    // input moves the cursor and may set optionSelected. It may also switch to
                    // StartMenu on Y, or to PurchaseError when the marketplace fails. In both
                    // cases it clears optionSelected, so no main-menu entry fires that frame.
                    input();

                    if (optionSelected)
                    {
                        // Entries in order: normal mode goes through the difficulty screen,
                        // classic starts a round at once, then the two-player menu and options.
                        // For classic, isNewGame plus Enabled and Visible hand control to the
                        // field component. The base.Update call at the end of this method already
                        // updates it in the same frame.
                        switch (menuOptionSelect)
                        {
                            case 0:
                                gameState = GameState.Options_Difficulty;
                                break;
                            case 1:
                                gameState = GameState.ClassicGame;
                                fieldHandlerComponent.isNewGame = true;
                                fieldHandlerComponent.Visible = true;
                                fieldHandlerComponent.Enabled = true;
                                lastGamePlayed = CLASSIC;
                                break;
                            case 2:
                                gameState = GameState.TwoPlayer_Menu;
                                break;
                            case 3:
                                // Load runs again before the options screens, so the statistics
                                // and awards shown come from what it puts into Statistics.
                                Load();
                                gameState = GameState.Options;
                                break;

                        }

                        // Clearing both after acting keeps the selection from firing again next
                        // frame and opens the next screen on its first entry.
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                case GameState.TwoPlayer_Menu:
                    input();

                    if (optionSelected)
                    {
                        switch (menuOptionSelect)
                        {
                            // Both lengths go to the join screen. lastGamePlayed is set now, so a
                            // later retry or resume returns to score attack.
                            case 0:
                                twoPlayerMode = TwoPlayerMode.FiveMinute;
                                gameState = GameState.Player2PressStart;
                                lastGamePlayed = TWOPLAYERSCOREATTACK;
                                break;
                            case 1:
                                twoPlayerMode = TwoPlayerMode.TenMinute;
                                gameState = GameState.Player2PressStart;
                                lastGamePlayed = TWOPLAYERSCOREATTACK;
                                break;
                            case 2:
                                gameState = GameState.MainMenu;
                                break;
                        }

                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                // Join screen. Any pad other than player one's that holds Start or A becomes
                // player two, checked from One to Four. The braces give controllerFound a scope
                // limited to this case.
                case GameState.Player2PressStart:
                    {
                        bool controllerFound = false;

                        // Each test excludes globalPlayerOne, so player one's own press never
                        // registers as the second player. Since && binds tighter than ||, each
                        // condition reads as (Start and not player one) or (A and not player one).
                        if (GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Start) && globalPlayerOne != PlayerIndex.One ||
                        GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.A) && globalPlayerOne != PlayerIndex.One)
                        {
                            globalPlayerTwo = PlayerIndex.One;
                            controllerFound = true;
                        }

                        else if (GamePad.GetState(PlayerIndex.Two).IsButtonDown(Buttons.Start) && globalPlayerOne != PlayerIndex.Two ||
                        GamePad.GetState(PlayerIndex.Two).IsButtonDown(Buttons.A) && globalPlayerOne != PlayerIndex.Two)
                        {
                            globalPlayerTwo = PlayerIndex.Two;
                            controllerFound = true;
                        }

                        else if (GamePad.GetState(PlayerIndex.Three).IsButtonDown(Buttons.Start) && globalPlayerOne != PlayerIndex.Three ||
                        GamePad.GetState(PlayerIndex.Three).IsButtonDown(Buttons.A) && globalPlayerOne != PlayerIndex.Three)
                        {
                            globalPlayerTwo = PlayerIndex.Three;
                            controllerFound = true;
                        }
                        else if (GamePad.GetState(PlayerIndex.Four).IsButtonDown(Buttons.Start) && globalPlayerOne != PlayerIndex.Four ||
                        GamePad.GetState(PlayerIndex.Four).IsButtonDown(Buttons.A) && globalPlayerOne != PlayerIndex.Four)
                        {
                            globalPlayerTwo = PlayerIndex.Four;
                            controllerFound = true;
                        }

                        // A found second pad starts score attack straight away, with the field
                        // component flagged as a new game and switched on.
                        if (controllerFound)
                        {
                            AudioHandler.playSoundEffect("menuSelect");
                            gameState = GameState.TwoPlayer_ScoreAttack;
                            fieldHandlerComponent.isNewGame = true;
                            fieldHandlerComponent.Visible = true;
                            fieldHandlerComponent.Enabled = true;
                            
                        }
                        else
                        {
                            // With no second pad found, a new A or B press on player one's pad
                            // returns to the two-player menu. The A that chose the mode is already
                            // in oldGamePadState, so it does not trigger this at once.
                            if ((GamePad.GetState(globalPlayerOne).IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                                || (GamePad.GetState(globalPlayerOne).IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A)))
                            {
                                gameState = GameState.TwoPlayer_Menu;
                                AudioHandler.playSoundEffect("menuSelect");
                            }
                        }

                        // Written every frame so the new-press tests above compare against the
                        // previous frame.
                        oldGamePadState = GamePad.GetState(globalPlayerOne);

                        

                        break;
                    }
                // Options entries in order: how to play, statistics, awards, credits, audio,
                // screen size, back. B arrives from input as 99, which is clamped to 6, the back
                // entry.
                case GameState.Options:
                    input();

                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {

                            case 0:
                                gameState = GameState.Options_HowToPlay;
                                break;
                            case 1:
                                gameState = GameState.Options_Statistics;
                                break;
                            case 2:
                                gameState = GameState.Options_Awards;
                                break;
                            case 3:
                                gameState = GameState.Credits;
                                break;
                            case 4:
                                gameState = GameState.Options_Audio;
                                break;
                            case 5:
                                gameState = GameState.Options_ScreenSize;
                                break;
                            case 6:
                                gameState = GameState.MainMenu;
                                break;
                        }
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                // Single-entry screens: input clamps the cursor to 0, so A or B both land on case
                // 0 and leave. The purchase error and buy screens below work the same way.
                case GameState.Options_Statistics:
                    input();

                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {

                            case 0:
                                gameState = GameState.Options;
                                break;
                        }
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                // Reached when the marketplace could not be shown from the main menu. Any A or B
                // returns to the main menu.
                case GameState.PurchaseError:
                    input();
                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {

                            case 0:
                                gameState = GameState.MainMenu;
                                break;
                        }
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;

                // Shown after the first how-to-play in trial mode. A or B goes on to the main
                // menu.
                case GameState.BuyMe:
                    input();
                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {

                            case 0:
                                gameState = GameState.MainMenu;
                                break;
                        }
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }  
                    break;
                case GameState.Options_HowToPlay:
                    input();

                    

                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {


                            case 0:
                                // After the first run this is an ordinary options page that
                                // returns to Options. On the first run, firstPlay is cleared and
                                // Save is called. Save writes nothing in trial mode, and trial
                                // players go to the buy screen instead of the main menu.
                                if (!firstPlay)
                                    gameState = GameState.Options;
                                else
                                {
                                    firstPlay = false;
                                    Save();
                                    if (!Guide.IsTrialMode)
                                        gameState = GameState.MainMenu;
                                    else
                                        gameState = GameState.BuyMe;
                                }
                                break;
                        }
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                case GameState.Options_Awards:
                    input();

                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {

                            case 0:
                                gameState = GameState.Options;
                                break;
                        }
                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                // Audio options. Entries 0 and 1 flip the music and sound-effect flags in
                // Statistics. Entry 2, also reached by B as 99 clamped to 2, saves and returns to
                // Options.
                case GameState.Options_Audio:

                    

                    input();

                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {
                            case 0:
                                // The cursor is not reset after a toggle, so it stays on the entry
                                // just changed; the new flag value shows in Draw on the next
                                // frame.
                                Statistics.isMusicOn = !Statistics.isMusicOn;
                                
                                break;

                            case 1:
                                Statistics.isSoundEffectsOn = !Statistics.isSoundEffectsOn;
                                break;
                            case 2:
                                Save();
                                // Only this entry resets the cursor, because it leaves the screen.
                                menuOptionSelect = 0;
                                gameState = GameState.Options;
                                break;
                        }

                        // Only optionSelected is cleared here, unlike the other menus. That is
                        // what keeps the cursor in place after a toggle.
                        optionSelected = false;
                    }
                    break;
                // Entries 0 to 2 set Easy, Medium or Hard and start a normal round the same way
                // each time. Entry 3, or B clamped to 3, returns to the main menu.
                case GameState.Options_Difficulty:
                    input();

                    if (optionSelected)
                    {

                        switch (menuOptionSelect)
                        {

                            case 0:
                                normalModeDifficulty = NormalModeDifficulty.Easy;
                                gameState = GameState.NormalGame;
                                fieldHandlerComponent.isNewGame = true;
                                fieldHandlerComponent.Visible = true;
                                fieldHandlerComponent.Enabled = true;
                                lastGamePlayed = NORMAL;
                                break;
                            case 1:
                                normalModeDifficulty = NormalModeDifficulty.Medium;
                                gameState = GameState.NormalGame;
                                fieldHandlerComponent.isNewGame = true;
                                fieldHandlerComponent.Visible = true;
                                fieldHandlerComponent.Enabled = true;
                                lastGamePlayed = NORMAL;
                                break;
                            case 2:
                                normalModeDifficulty = NormalModeDifficulty.Hard;
                                gameState = GameState.NormalGame;
                                fieldHandlerComponent.isNewGame = true;
                                fieldHandlerComponent.Visible = true;
                                fieldHandlerComponent.Enabled = true;
                                lastGamePlayed = NORMAL;
                                break;
                            case 3:
                                gameState = GameState.MainMenu;
                                break;
                        }

                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                case GameState.GameOver:
                    // Game over stops the game music and plays menu track 0 while this screen is
                    // shown; asking for track 0 again withdraws the stop once it plays.
                    AudioHandler.stopImmediately();
                    AudioHandler.playImmediately(0);
                    input();

                    if (optionSelected)
                    {
                        switch (menuOptionSelect)
                        {

                            case 0:
                                // Both entries save first. Retry restarts the mode held in
                                // lastGamePlayed. A value with no case here leaves the game on
                                // this screen, with the selection cleared.
                                Save();
                                switch (lastGamePlayed)
                                {
                                    case NORMAL:
                                        gameState = GameState.NormalGame;
                                        fieldHandlerComponent.isNewGame = true;
                                        fieldHandlerComponent.Visible = true;
                                        fieldHandlerComponent.Enabled = true;
                                        lastGamePlayed = NORMAL;
                                        break;
                                    case CLASSIC:
                                        gameState = GameState.ClassicGame;
                                        fieldHandlerComponent.isNewGame = true;
                                        fieldHandlerComponent.Visible = true;
                                        fieldHandlerComponent.Enabled = true;
                                        lastGamePlayed = CLASSIC;
                                        break;
                                    case TWOPLAYERSCOREATTACK:
                                        gameState = GameState.TwoPlayer_ScoreAttack;
                                        fieldHandlerComponent.isNewGame = true;
                                        fieldHandlerComponent.Visible = true;
                                        fieldHandlerComponent.Enabled = true;
                                        lastGamePlayed = TWOPLAYERSCOREATTACK;
                                        break;
                                }
                                break;
                            case 1:
                                Save();
                                gameState = GameState.MainMenu;
                                break;
                        }

                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                // Mirrors the single-player game-over menu. Retry has a case only for score
                // attack, the mode the join screen starts.
                case GameState.TwoPlayerGameOver:
                    AudioHandler.stopImmediately();
                    AudioHandler.playImmediately(0);
                    input();

                    if (optionSelected)
                    {
                        switch (menuOptionSelect)
                        {
                            case 0:
                                Save();
                                switch (lastGamePlayed)
                                {
                                    // Retry skips the join screen and reuses the same two pads
                                    // held in globalPlayerOne and globalPlayerTwo.
                                    case TWOPLAYERSCOREATTACK:
                                        gameState = GameState.TwoPlayer_ScoreAttack;
                                        fieldHandlerComponent.isNewGame = true;
                                        fieldHandlerComponent.Visible = true;
                                        fieldHandlerComponent.Enabled = true;
                                        lastGamePlayed = TWOPLAYERSCOREATTACK;
                                        break;
                                }
                                break;

                            case 1:
                                Save();
                                gameState = GameState.MainMenu;
                                break;
                        }

                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                case GameState.NormalGame:
                    // A gameStatus of GAME_OVER ends the round; the field component is disabled and
                    // hidden so it stops updating under the menu.
                    if (GameField.gameStatus == GameField.GAME_OVER)
                    {
                        
                        gameState = GameState.GameOver;
                        fieldHandlerComponent.Visible = false;
                        fieldHandlerComponent.Enabled = false;
                        
                    }
                    break;
                // Classic rounds report through SinglePlayerGameField rather than GameField, but
                // they end the same way.
                case GameState.ClassicGame:
                    if (SinglePlayerGameField.gameStatus == SinglePlayerGameField.GAME_OVER)
                    {
                        
                        gameState = GameState.GameOver;
                        fieldHandlerComponent.Visible = false;
                        fieldHandlerComponent.Enabled = false;
                        
                    }
                    break;
                case GameState.TwoPlayer_ScoreAttack:
                    if (TwoPlayerGameField.gameStatus == TwoPlayerGameField.GAME_OVER)
                    {
                        // Ending a two-player round also sets the statistic that marks two-player
                        // as tried, before the game-over screen shows.
                        Statistics.twoPlayerTryed = true;
                        gameState = GameState.TwoPlayerGameOver;
                        fieldHandlerComponent.Visible = false;
                        fieldHandlerComponent.Enabled = false;

                    }
                    break;
                // Pause menu: entry 0 resumes and entry 1 saves and quits. B in input sets the
                // cursor to 0 and keeps the selection, so B resumes.
                case GameState.PauseMenu:
                    input();
                    if (optionSelected)
                    {
                        switch (menuOptionSelect)
                        {
                            case 0:
                                // The play state comes from lastGamePlayed. isNewGame is not set
                                // here, unlike when a mode starts from a menu.
                                if (lastGamePlayed == CLASSIC)
                                    gameState = GameState.ClassicGame;
                                if (lastGamePlayed == NORMAL)
                                    gameState = GameState.NormalGame;
                                if (lastGamePlayed == TWOPLAYERSCOREATTACK)
                                    gameState = GameState.TwoPlayer_ScoreAttack;
                                // Undoes what checkForPause did: music is unmuted and both
                                // components are enabled again.
                                MediaPlayer.IsMuted = false;
                                audioHandler.Enabled = true;
                                fieldHandlerComponent.Enabled = true;
                                // Passes the current pad history to the field component. That
                                // history holds the A press that confirmed the resume.
                                fieldHandlerComponent.giveOldGamePadState(oldGamePadState);
                                break;
                            case 1:
                                // Quitting saves, unmutes, re-enables audio and stops the current
                                // music. The field component stays disabled, and its Visible flag
                                // keeps its earlier value until the next mode starts.
                                Save();
                                MediaPlayer.IsMuted = false;
                                audioHandler.Enabled = true;
                                AudioHandler.stopImmediately();
                                gameState = GameState.MainMenu;
                                break;
                        }

                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    break;
                // The screen-size screen reads the pad itself instead of through input, so there
                // is no cursor and each button acts on a new press only. On arrival, the A that
                // chose this entry is already in oldGamePadState, so it does not confirm straight
                // away.
                case GameState.Options_ScreenSize:
                    GamePadState gamePadState = GamePad.GetState(globalPlayerOne);
                    // Stick up grows the safe rectangle by 11 wide and 5 high and recomputes the
                    // scale from the width only. For example, width 1152 becomes 1163 and the
                    // ratio goes from 0.9 to about 0.9086. Stick down does the reverse.
                    if (gamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickUp))
                    {
                        titleSafeRectangle.Width += 11;
                        titleSafeRectangle.Height += 5;
                        titleSafeRatio = (float)titleSafeRectangle.Width / 1280;
                    }
                    if (gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown))
                    {
                        titleSafeRectangle.Width -= 11;
                        titleSafeRectangle.Height -= 5;
                        titleSafeRatio = (float)titleSafeRectangle.Width / 1280;
                    }
                    // The D-pad moves the rectangle 5 pixels per press. The vector is rebuilt each
                    // time because overlays draw from titleSafeVector2, not from the rectangle.
                    if (gamePadState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight))
                    {
                        titleSafeRectangle.X += 5;
                        titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
                    }
                    if (gamePadState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft))
                    {
                        titleSafeRectangle.X -= 5;
                        titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
                    }
                    if (gamePadState.IsButtonDown(Buttons.DPadUp) && !oldGamePadState.IsButtonDown(Buttons.DPadUp))
                    {
                        titleSafeRectangle.Y -= 5;
                        titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
                    }
                    if (gamePadState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown))
                    {
                        titleSafeRectangle.Y += 5;
                        titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
                    }
                    // A keeps the adjusted values, saves and returns to Options.
                    if (gamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
                    {
                        Save();
                        AudioHandler.playSoundEffect("menuSelect");
                        gameState = GameState.Options;
                    }
                    // B restores the values held in the achievements record when its stored height
                    // is non-zero; otherwise it uses the viewport's title-safe area. Either way it
                    // saves and returns to Options.
                    if (gamePadState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                    {
                        if (achievementHandler.achievements.titleSafeRectangleHeight != 0)
                        {
                            titleSafeRectangle.Width = achievementHandler.achievements.titleSafeRectangleWidth;
                            titleSafeRectangle.Height = achievementHandler.achievements.titleSafeRectangleHeight;
                            titleSafeRectangle.X = achievementHandler.achievements.titleSafeRectangleX;
                            titleSafeRectangle.Y = achievementHandler.achievements.titleSafeRectangleY;
                            titleSafeVector2.X = achievementHandler.achievements.titleSafeVectorX;
                            titleSafeVector2.Y = achievementHandler.achievements.titleSafeVectorY;
                            titleSafeRatio = achievementHandler.achievements.titleSafeRatio;
                        }
                        else
                        {
                            titleSafeRectangle = GraphicsDevice.Viewport.TitleSafeArea;
                            titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
                            titleSafeRatio = (float)titleSafeRectangle.Width / 1280;
                        }
                        Save();
                        AudioHandler.playSoundEffect("menuSelect");
                        gameState = GameState.Options;

                    }
                    // X resets to the viewport's title-safe area but stays on this screen, so the
                    // player can start adjusting again from the default.
                    if (gamePadState.IsButtonDown(Buttons.X) && !oldGamePadState.IsButtonDown(Buttons.X))
                    {
                        titleSafeRectangle = GraphicsDevice.Viewport.TitleSafeArea;
                        titleSafeVector2 = new Vector2(titleSafeRectangle.X, titleSafeRectangle.Y);
                        titleSafeRatio = (float)titleSafeRectangle.Width / 1280;
                        
                    }
                    // Written at the end of the branch, so each button press fires once, however
                    // long it is held.
                    oldGamePadState = gamePadState;
                    break;
                // Credits. A or B, both clamped to entry 0, leave early. On any other frame the
                // timer adds the elapsed game time.
                case GameState.Credits:
                    input();
                    if (optionSelected)
                    {
                        switch (menuOptionSelect)
                        {
                            case 0:
                                // The timer is reset on an early exit too, so the next visit
                                // scrolls from the start.
                                creditTimer = 0;
                                gameState = GameState.Options;
                                break;
                        }

                        optionSelected = false;
                        menuOptionSelect = 0;
                    }
                    else
                    {
                        creditTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        // The credits leave on their own after 48000 ms, that is 48 seconds of
                        // game time, and only this timed exit sets creditsViewed; leaving early
                        // with A or B resets the timer without marking the credits as seen.
                        if (creditTimer > 48000)
                        {
                            creditTimer = 0;
                            Statistics.creditsViewed = true;
                            gameState = GameState.Options;
                        }
                    }
                    break;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Shared menu reader for player one's pad. The D-pad or stick moves the cursor, A selects,
        /// and B selects a back entry. The cursor is then clamped to the current menu, and the
        /// main-menu extras run. It ends by storing the pad in oldGamePadState, so each caller's
        /// press tests compare one frame with the next.
        /// </summary>
        private void input()
        {
            GamePadState gamePadState = GamePad.GetState(globalPlayerOne);
            // The credits screen ignores up and down, so its single entry stays selected.
            if (gameState != GameState.Credits)
            {
                // The D-pad and stick are both edge-tested, so holding one moves the cursor by one
                // entry only. Pressing both in the same frame still moves once, because they share
                // one if.
                if ((gamePadState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown)) ||
                    (gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown)))
                {
                    AudioHandler.playSoundEffect("menuDown");
                    menuOptionSelect++;
                }

                if ((gamePadState.IsButtonDown(Buttons.DPadUp) && !oldGamePadState.IsButtonDown(Buttons.DPadUp)) ||
                    (gamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickUp)))
                {
                    AudioHandler.playSoundEffect("menuUp");
                    menuOptionSelect--;
                }
            }
            // A takes priority over B when both are newly pressed in the same frame. Without
            // either, optionSelected is cleared below.
            if (gamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
            {
                AudioHandler.playSoundEffect("menuSelect");
                optionSelected = true;
            }
            else if (gamePadState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
            {
                AudioHandler.playSoundEffect("menuSelect");
                // 99 is past every menu's length, so the clamp below turns it into the last entry:
                // 6 on Options, 3 on the difficulty screen, 2 on the two-player and audio menus, 1
                // on game over. Each of those last entries is the back or leave action.
                menuOptionSelect = 99;
                optionSelected = true;

                // B does nothing on the main menu: the selection is cancelled and the cursor goes
                // to the top.
                if (gameState == GameState.MainMenu)
                {
                    menuOptionSelect = 0;
                    optionSelected = false;
                }
                // On the pause menu B maps to entry 0, resume, and optionSelected stays set.
                if (gameState == GameState.PauseMenu)
                {
                    menuOptionSelect = 0;
                }
            }
            else
            {
                optionSelected = false;
            }

            // Each upper bound is the number of entries minus one. States with no case here, such
            // as StartMenu, the join screen, the screen-size screen and the play states, do not
            // call input.
            switch (gameState)
            {
                case GameState.MainMenu:
                    if (menuOptionSelect > 3)
                        menuOptionSelect = 3;
                    break;
                case GameState.GameOver:
                    if (menuOptionSelect > 1)
                        menuOptionSelect = 1;
                    break;
                case GameState.TwoPlayerGameOver:
                    if (menuOptionSelect > 1)
                        menuOptionSelect = 1;
                    break;
                case GameState.Options:
                    if (menuOptionSelect > 6)
                        menuOptionSelect = 6;
                    break;
                case GameState.Options_Difficulty:
                    if (menuOptionSelect > 3)
                        menuOptionSelect = 3;
                    break;
                case GameState.Options_Statistics:
                    if (menuOptionSelect > 0)
                        menuOptionSelect = 0;
                    break;
                case GameState.Options_Awards:
                    if (menuOptionSelect > 0)
                        menuOptionSelect = 0;
                    break;
                case GameState.Credits:
                    if (menuOptionSelect > 0)
                        menuOptionSelect = 0;
                    break;
                case GameState.Options_HowToPlay:
                    if (menuOptionSelect > 0)
                        menuOptionSelect = 0;
                    break;
                case GameState.TwoPlayer_Menu:
                    if (menuOptionSelect > 2)
                        menuOptionSelect = 2;
                    break;
                case GameState.PauseMenu:
                    if (menuOptionSelect > 1)
                        menuOptionSelect = 1;
                    break;
                case GameState.Options_Audio:
                    if (menuOptionSelect > 2)
                        menuOptionSelect = 2;
                    break;
                case GameState.BuyMe:
                    if (menuOptionSelect > 0)
                        menuOptionSelect = 0;
                    break;
                case GameState.PurchaseError:
                    if (menuOptionSelect > 0)
                        menuOptionSelect = 0;
                    break;

            }

            // There is no wrap-around: pressing up on the first entry leaves the cursor at 0, and
            // pressing down on the last leaves it at the last.
            if (menuOptionSelect < 0)
                menuOptionSelect = 0;


            // Y leaves the main menu for the start screen, where a pad is picked again.
            if (gameState == GameState.MainMenu)
            {
                if (gamePadState.IsButtonDown(Buttons.Y) && !oldGamePadState.IsButtonDown(Buttons.Y))
                {
                    AudioHandler.playSoundEffect("menuSelect");
                    menuOptionSelect = 0;
                    optionSelected = false;
                    gameState = GameState.StartMenu;
                }
            }


            // Trial mode only: a new X press on the main menu opens the marketplace for player
            // one. If that call throws, the purchase error screen is shown instead and the
            // selection is cleared.
            if (Guide.IsTrialMode && (gameState == GameState.MainMenu))
            {
                if (gamePadState.IsButtonDown(Buttons.X) && !oldGamePadState.IsButtonDown(Buttons.X))
                {
                    try
                    {
                        Guide.ShowMarketplace(globalPlayerOne);
                    }
                    catch
                    {
                        AudioHandler.playSoundEffect("menuSelect");
                        menuOptionSelect = 0;
                        optionSelected = false;
                        gameState = GameState.PurchaseError;
                    }
                    
                }
            }

            // Once the game is no longer a trial but purchaseState says otherwise, purchaseState
            // is set to PREBOUGHT and saved once. Save skips trial mode, so this is the first save
            // that can succeed after buying.
            if (!Guide.IsTrialMode)
            {
                if (purchaseState != PREBOUGHT)
                {
                    purchaseState = PREBOUGHT;
                    Save();
                }
            }
            // Stored last, after every new-press test above has used the old value.
            oldGamePadState = gamePadState;
        }

        /// <summary>
        /// During play only, Start on player one's pad or an open Guide overlay pauses the game.
        /// The field and audio components stop updating, music is muted and the pause menu takes
        /// over. Start is tested as held, not as a new press; the pause menu has no Start handling,
        /// so holding it does not resume.
        /// </summary>
        private void checkForPause()
        {
            if (gameState == GameState.ClassicGame || gameState == GameState.NormalGame || gameState == GameState.TwoPlayer_ScoreAttack)
            {
                GamePadState gamePadState = GamePad.GetState(globalPlayerOne);
                if (gamePadState.IsButtonDown(Buttons.Start) || Guide.IsVisible)
                {
                    fieldHandlerComponent.Enabled = false;
                    audioHandler.Enabled = false;
                    MediaPlayer.IsMuted = true;
                    gameState = GameState.PauseMenu;
                }
                // Recorded on every play frame, so the pause menu and the resume hand-off compare
                // against the latest pad.
                oldGamePadState = gamePadState;
            }
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Each frame starts from a clear. The play states have no case below, so during a
            // round only what the components draw in base.Draw appears.
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Every case opens and closes its own sprite batch. Backgrounds draw at the origin at
            // full scale, and menu images draw at titleSafeVector2 scaled by titleSafeRatio.
            // Highlight images share that transform, so they line up with their menu. Textures are
            // fetched with Content.Load each frame; after the first load, the content manager
            // returns the asset it already holds.
            switch (gameState)
            {
                case GameState.StartMenu:

                    // With the default Begin the batch draws in call order, so the background is
                    // drawn first and everything after it lies on top.
                    spriteBatch.Begin();
                        //background
                    spriteBatch.Draw(Content.Load<Texture2D>("Images/background"), Vector2.Zero, null,
                        Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

                    // The loading image shows until a storage outcome sets gameHasStarted,
                    // matching the gate in Update.
                    if (gameHasStarted)
                    {


                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/pressstart/pressstart"), titleSafeVector2,
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    }
                    else
                    {
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/loading"), titleSafeVector2,
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                    }
                    spriteBatch.End();
                    break;


                case GameState.MainMenu:
                    spriteBatch.Begin();
                    spriteBatch.Draw(
                        Content.Load<Texture2D>("Images/menus/mainmenu/background"), Vector2.Zero,
                        null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                    spriteBatch.Draw(
                        Content.Load<Texture2D>("Images/menus/mainmenu/mainmenu"),titleSafeVector2, 
                        null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    // One highlight image per cursor value. input keeps the cursor within 0 to 3
                    // here, so one of these cases always draws.
                    switch (menuOptionSelect)
                    {
                        case 0:
                            spriteBatch.Draw(
                                Content.Load<Texture2D>("Images/menus/mainmenu/choice1"),titleSafeVector2, 
                                null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                            break;
                        case 1:

                            spriteBatch.Draw(
                                Content.Load<Texture2D>("Images/menus/mainmenu/choice2"),titleSafeVector2, 
                                null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                            break;
                        case 2:
                            spriteBatch.Draw(
                                Content.Load<Texture2D>("Images/menus/mainmenu/choice3"),titleSafeVector2, 
                                null, Color.White, 0, Vector2.Zero, titleSafeRatio,SpriteEffects.None, 1f);
                            break;
                        case 3:
                            spriteBatch.Draw(
                                Content.Load<Texture2D>("Images/menus/mainmenu/choice4"),titleSafeVector2, 
                                null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                            break;

                        
                    }
                    // The buy overlay is drawn over the main menu in trial mode, alongside the X
                    // shortcut that input handles there.
                    if (Guide.IsTrialMode)
                    {
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/mainmenu/buyme"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    }
                    spriteBatch.End();
                    break;
                // Game-over screen: a base image with a highlight for retry or main menu drawn
                // over it.
                case GameState.GameOver:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), Vector2.Zero,
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                       
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/gameovermenu/gameover"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/gameovermenu/choice1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/gameovermenu/choice2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                    spriteBatch.End();
                    break;

                // Pause menu drawn in the same layout, with highlights for resume and quit.
                case GameState.PauseMenu:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), Vector2.Zero,
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/pausemenu/pausemenu"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/pausemenu/choice1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/pausemenu/choice2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                    spriteBatch.End();
                    break;

                case GameState.TwoPlayerGameOver:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/twoplayergameover/twoplayergameover"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        // The winner overlay comes from the two-player field's static result. A
                        // value with no case here draws no winner image, but the menu highlight
                        // below still does.
                        switch (TwoPlayerGameField.winnerOfGame)
                        {
                            case TwoPlayerGameField.WinnerStatus.Player1Wins:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayergameover/player1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case TwoPlayerGameField.WinnerStatus.Player2Wins:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayergameover/player2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case TwoPlayerGameField.WinnerStatus.Tie:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayergameover/tie"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }


                        // Highlight for retry or main menu, drawn after the winner image.
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayergameover/choice1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayergameover/choice2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                    spriteBatch.End();
                    break;
                

                // Options menu: seven highlight images, one for each cursor value from 0 to 6.
                case GameState.Options:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), Vector2.Zero,
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/optionsmenu/optionsmenu"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio,SpriteEffects.None, 1f);
                                break;
                            case 2:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice3"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 3:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice4"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 4:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice5"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 5:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice6"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 6:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/optionsmenu/choice7"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                    spriteBatch.End();
                    break;

                case GameState.TwoPlayer_Menu:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/twoplayermenu/twoplayermenu"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayermenu/choice1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio,SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayermenu/choice2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 2:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/twoplayermenu/choice3"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                    spriteBatch.End();
                    break;
                // How-to-play page shared by the first run and the options menu.
                case GameState.Options_HowToPlay:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/optionsmenu_howtoplay/optionsmenu_howtoplay"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        // Continue image on the first run, back image afterwards, matching the
                        // branch in Update.
                        if (firstPlay)
                        {
                            spriteBatch.Draw(
                                Content.Load<Texture2D>("Images/menus/optionsmenu_howtoplay/continue"),titleSafeVector2, 
                                null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        }
                        else
                        {
                            spriteBatch.Draw(
                                Content.Load<Texture2D>("Images/menus/optionsmenu_howtoplay/back"),titleSafeVector2, 
                                null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        }
                    spriteBatch.End();
                    break;
                // Statistics page. The page image sits under case 0, which is always the cursor
                // value here because input clamps it to 0.
                case GameState.Options_Statistics:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {

                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/options_statistics/options_statistics"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                        // Values sit at fixed offsets from the safe rectangle, scaled by the
                        // ratio. With Left 64, Top 36 and ratio 0.9, the hours figure lands at (64
                        // + 292.5, 36 + 153). Hours are rounded to one decimal place.
                        spriteBatch.DrawString(spriteFont, Math.Round(Statistics.totalTimePlayedHoursInGame, 1).ToString(),
                            new Vector2(titleSafeRectangle.Left + 325f * titleSafeRatio, titleSafeRectangle.Top + 170 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);

                        spriteBatch.DrawString(spriteFont, Statistics.totalLinesDeleted.ToString(),
                            new Vector2(titleSafeRectangle.Left + 325f * titleSafeRatio, titleSafeRectangle.Top + 280 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);

                        spriteBatch.DrawString(spriteFont, Statistics.maxLevelNormalModeEasy.ToString(),
                            new Vector2(titleSafeRectangle.Left + 175f * titleSafeRatio, titleSafeRectangle.Top + 525 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.maxLevelNormalModeHard.ToString(),
                            new Vector2(titleSafeRectangle.Left + 170f * titleSafeRatio, titleSafeRectangle.Top + 645 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.maxLevelNormalModeMedium.ToString(),
                            new Vector2(titleSafeRectangle.Left + 555f * titleSafeRatio, titleSafeRectangle.Top + 540 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.maxLevelClassic.ToString(),
                            new Vector2(titleSafeRectangle.Left + 530f * titleSafeRatio, titleSafeRectangle.Top + 655 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);

                        // Each mode's top three scores are read from indexes 0 to 2 of its array,
                        // one line each.
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeEasy[0].ToString(),
                            new Vector2(titleSafeRectangle.Left + 820f * titleSafeRatio, titleSafeRectangle.Top + 235 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeEasy[1].ToString(),
                            new Vector2(titleSafeRectangle.Left + 825f * titleSafeRatio, titleSafeRectangle.Top + 280 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeEasy[2].ToString(),
                            new Vector2(titleSafeRectangle.Left + 825f * titleSafeRatio, titleSafeRectangle.Top + 330 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);

                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeMedium[0].ToString(),
                            new Vector2(titleSafeRectangle.Left + 1050f * titleSafeRatio, titleSafeRectangle.Top + 255 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeMedium[1].ToString(),
                            new Vector2(titleSafeRectangle.Left + 1060f * titleSafeRatio, titleSafeRectangle.Top + 300 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeMedium[2].ToString(),
                            new Vector2(titleSafeRectangle.Left + 1060f * titleSafeRatio, titleSafeRectangle.Top + 350 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);

                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeHard[0].ToString(),
                            new Vector2(titleSafeRectangle.Left + 830f * titleSafeRatio, titleSafeRectangle.Top + 475 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeHard[1].ToString(),
                            new Vector2(titleSafeRectangle.Left + 835f * titleSafeRatio, titleSafeRectangle.Top + 515 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreNormalModeHard[2].ToString(),
                            new Vector2(titleSafeRectangle.Left + 835f * titleSafeRatio, titleSafeRectangle.Top + 565 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);

                        spriteBatch.DrawString(spriteFont, Statistics.highScoreClassicMode[0].ToString(),
                            new Vector2(titleSafeRectangle.Left + 1070f * titleSafeRatio, titleSafeRectangle.Top + 485 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreClassicMode[1].ToString(),
                            new Vector2(titleSafeRectangle.Left + 1075f * titleSafeRatio, titleSafeRectangle.Top + 530 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);
                        spriteBatch.DrawString(spriteFont, Statistics.highScoreClassicMode[2].ToString(),
                            new Vector2(titleSafeRectangle.Left + 1075f * titleSafeRatio, titleSafeRectangle.Top + 575 * titleSafeRatio), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0);



                    spriteBatch.End();
                    break;
                // Awards page: the page image, then a check per award.
                case GameState.Options_Awards:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {

                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/options_awards/options_awards"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }


                        // Each award shows a filled or empty check from its flag on the
                        // achievement component. The checks sit in two columns, at x offsets 50
                        // and 700 scaled by the ratio.
                        spriteBatch.Draw(
                            achievementHandler.OneHoursPlayed ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 115 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.FiveHoursPlayed ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 205 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.FiveHundredLines ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 285 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.TwoThousandLines ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 370 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.LevelTenCompleted ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 460 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.LevelFiftyCompleted ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 540 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.LevelFiftyClassicCompleted ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 50 * titleSafeRatio, titleSafeRectangle.Top + 620 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.LevelFiftyHardCompleted ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 700 * titleSafeRatio, titleSafeRectangle.Top + 125 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.FiveHundredThousander ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 700 * titleSafeRatio, titleSafeRectangle.Top + 230 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.ConquerDot ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 700 * titleSafeRatio, titleSafeRectangle.Top + 315 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.TryedOutTwoPlayer ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 700 * titleSafeRatio, titleSafeRectangle.Top + 405 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            achievementHandler.WatchedTheCredits ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 700 * titleSafeRatio, titleSafeRectangle.Top + 500 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);




                    spriteBatch.End();
                    break;
                // Difficulty page: four highlight images, for Easy, Medium, Hard and back.
                case GameState.Options_Difficulty:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/difficulty/difficulty"),titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/difficulty/choice1"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio,SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/difficulty/choice2"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 2:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/difficulty/choice3"),titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 3:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/difficulty/choice4"), titleSafeVector2, 
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }
                    spriteBatch.End();
                    break;

                // Credit lines scroll down as creditTimer grows: y is creditTimer / 25, which is
                // 40 pixels per second, and each later line sits 200 above the one before. At
                // 10000 ms the first line is at 400 and the third at 0. At the 48000 ms exit the
                // first is at 1920 and the last at 720. The y positions ignore the safe rectangle
                // and ratio, while x starts at the rectangle's centre.
                case GameState.Credits:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/credits"), titleSafeVector2, 
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        spriteBatch.DrawString(spriteFont, "Graphics: Alex Sample",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, "Programming: Alex Sample",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25 - 200), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, "Sound Effects: Alex Sample",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25 - 400), Color.Black, 0,
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, "Music: Jordan Example",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25 - 600), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, "Testing: Sam, Lee, Max, Kim",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25 - 800), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, "Thanks to all friends, and anyone who played this \nThanks for supporting work on a more ambitious project!",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25 - 1000), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, "Thanks for playing! (You are a super player!)",
                            new Vector2(titleSafeRectangle.Center.X, (float)creditTimer / 25 - 1200), Color.Black, 0, 
                            Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f); 
                    spriteBatch.End();
                    break;
                // Join screen image; it stays up until a second pad joins or player one backs out.
                case GameState.Player2PressStart:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                        Content.Load<Texture2D>("Images/menus/playertwotest/playertwotest"),titleSafeVector2, 
                        null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    spriteBatch.End();
                    break;
                // Error page with the continue image from how-to-play layered on it, since A or B
                // both leave.
                case GameState.PurchaseError:
                    spriteBatch.Begin();
                    //background
                    spriteBatch.Draw(
                        Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                        null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                    spriteBatch.Draw(
                        Content.Load<Texture2D>("Images/validSignInError"), titleSafeVector2, 
                        null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    spriteBatch.Draw(
                        Content.Load<Texture2D>("Images/menus/optionsmenu_howtoplay/continue"), titleSafeVector2,
                        null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    spriteBatch.End();
                    break;
                // Preview for the screen-size screen. A play-field image and sample numbers at
                // four x offsets across the top are drawn through the same safe transform, so the
                // player sees where game text would land while adjusting.
                case GameState.Options_ScreenSize:
                    spriteBatch.Begin();
                        //background
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/normalmodeui"), titleSafeVector2,
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.DrawString(spriteFont, 50.ToString(),
                            new Vector2(titleSafeRectangle.Left + 105 * titleSafeRatio, titleSafeRectangle.Top + (0 * titleSafeRatio)), Color.Black, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0f);

                        spriteBatch.DrawString(spriteFont, 50.ToString(),
                            new Vector2(titleSafeRectangle.Left + 380 * titleSafeRatio, titleSafeRectangle.Top + (0 * titleSafeRatio)), Color.Black, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0f);

                        spriteBatch.DrawString(spriteFont, 50.ToString(),
                            new Vector2(titleSafeRectangle.Left + 655 * titleSafeRatio, titleSafeRectangle.Top + (0 * titleSafeRatio)), Color.Black, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0f);

                        spriteBatch.DrawString(spriteFont, 50.ToString(),
                            new Vector2(titleSafeRectangle.Left + 930 * titleSafeRatio, titleSafeRectangle.Top + (0 * titleSafeRatio)), Color.Black, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0f);

                        // The help text's x adds an unscaled 18 pixels to the rectangle's left
                        // edge, so it moves with the rectangle but not with the ratio.
                        spriteBatch.DrawString(spriteFont, "Stick Up/Down - Increase/Decrease Size \nDpad - Move\n X - Reset / A - Confirm / B - Cancel",
                            new Vector2(titleSafeRectangle.Left + (0 * titleSafeRatio + 18), titleSafeRectangle.Top + 605 * titleSafeRatio), Color.Black, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 0f);
                    spriteBatch.End();
                    break;
                // Audio page: a highlight for the cursor entry, plus one check for each flag.
                case GameState.Options_Audio:
                    spriteBatch.Begin();
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/menus/audiooptions/audiooptions"), titleSafeVector2,
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                        switch (menuOptionSelect)
                        {
                            case 0:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/audiooptions/choice1"), titleSafeVector2,
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 1:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/audiooptions/choice2"), titleSafeVector2,
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                            case 2:
                                spriteBatch.Draw(
                                    Content.Load<Texture2D>("Images/menus/audiooptions/choice3"), titleSafeVector2,
                                    null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                                break;
                        }

                        // The filled check is drawn when a flag is off, so a filled box marks
                        // music or effects as turned off.
                        spriteBatch.Draw(
                            !Statistics.isMusicOn ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 250 * titleSafeRatio, titleSafeRectangle.Top + 400 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);

                        spriteBatch.Draw(
                            !Statistics.isSoundEffectsOn ? Content.Load<Texture2D>("Images/filledCheck") : Content.Load<Texture2D>("Images/emptyCheck"),
                            new Vector2(titleSafeRectangle.Left + 710 * titleSafeRatio, titleSafeRectangle.Top + 390 * titleSafeRatio),
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    spriteBatch.End();
                    break;

                // Buy page shown once after the first how-to-play in trial mode.
                case GameState.BuyMe:
                    spriteBatch.Begin();
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/background"), new Vector2(0, 0),
                            null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                        spriteBatch.Draw(
                            Content.Load<Texture2D>("Images/buyMe"), titleSafeVector2,
                            null, Color.White, 0, Vector2.Zero, titleSafeRatio, SpriteEffects.None, 1f);
                    spriteBatch.End();
                    break;
            }

            // base.Draw draws the visible components after this screen, so anything they draw
            // appears over it.
            base.Draw(gameTime);
        }

        /// <summary>
        /// Writes the save when saving is on and the game is not a trial. Any exception turns
        /// saving off and asks for a device again. Choosing one fires DeviceSelected, which
        /// re-enables saving if the device is valid and runs Load again.
        /// </summary>
        public void Save()
        {
            try
            {
                if (!savingDisabled && !Guide.IsTrialMode) 
                    SaveDevice.Save("BPRSave.XML", SaveStream);
            }
            catch
            { 
                savingDisabled = true;
                SaveDevice.PromptForDevice();
            }
        }

        /// <summary>
        /// Callback that SaveDevice.Save invokes with the open file stream. copyFromStatistics runs
        /// first, so the record holds the current static statistics when it is serialized.
        /// </summary>
        private void SaveStream(Stream stream)
        {
            // Convert the object to XML data and put it in the stream
            XmlSerializer serializer = new XmlSerializer(typeof(Achievements));
            achievementHandler.achievements.copyFromStatistics();
            serializer.Serialize(stream, achievementHandler.achievements);
        } 

        /// <summary>
        /// Reads the save into the achievements record and pushes it into Statistics. With saving
        /// off it does nothing. With no device, no file, or in trial mode, it creates a fresh
        /// Achievements and copies that into Statistics instead, replacing the static values with
        /// the record's defaults.
        /// </summary>
        private void Load()
        {
            try
            {
                if (!savingDisabled)
                {
                    if (SaveDevice != null && SaveDevice.FileExists("BPRSave.XML") && !Guide.IsTrialMode)
                        SaveDevice.Load("BPRSave.XML", LoadStream);
                    else
                    {
                        achievementHandler.achievements = new Achievements();
                        achievementHandler.achievements.copyToStatistics();
                    }
                }
            }
            catch
            {
                // As in Save, a failure turns saving off and prompts for a device, whose selection
                // runs Load again.
                savingDisabled = true;
                SaveDevice.PromptForDevice();
            }
        }

        /// <summary>
        /// Deserializes the record from the stream and copies it into Statistics, the reverse of
        /// SaveStream.
        /// </summary>
        private void LoadStream(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Achievements));
            achievementHandler.achievements = (Achievements) serializer.Deserialize(stream);
            achievementHandler.achievements.copyToStatistics();
        }

        
        
        
    }
}
