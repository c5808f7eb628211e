/*
 * Runs a 3D carrom game from one MonoBehaviour on the striker. It covers menus, saved settings,
 * touch input, the camera, the aiming guide, shot physics, an AI opponent, and the rules for
 * classic, challenge, time-trial and practice modes. Start finds scene objects by path, loads
 * PlayerPrefs and builds the menu system. Update then runs the screen-transition animation every
 * frame; while the InGame screen is active it reads touches, turns the cue and camera, and detects
 * when every piece has stopped, at which point onBallStand applies the turn rules. A shot goes
 * through hitTheBall, which records the predicted first contact so FixedUpdate can hand velocity
 * to the target piece, and pocketed pieces are reported back through holesTriggerOnEnter. Many
 * fields are shared across these paths, including the loop counters i and j, which many methods
 * reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class mainScript : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Shared loop counters used by many methods. Their values do not survive a call into another
    /// method that also loops with them.
    /// </summary>
    int i, j;
    public const string version = "v2.1";
    public const int THIS_GAME_ID = 3;
    public const string gameNameString = "CARROM 3D";    
    public static bool HD_VERSION = false; // Main Game True; Free - Paid false; 
    /// <summary>
    /// Read, incremented and written back to PlayerPrefs by loadSavedData on every launch.
    /// </summary>
    public static int startupCounter = 0;

    /// <summary>
    /// Screen width divided by the 480-pixel reference width. Touch deltas are divided by it so a
    /// drag of the same physical share of the screen gives the same input on any resolution; on a
    /// 1440-wide screen it is 3.
    /// </summary>
    float screenMul;
    const float screenRefWidth = 480f;

    /// <summary>
    /// Set in Start when floor(width / height * 100) is 133, which is a 4:3 screen. It halves the
    /// power-meter scale and moves the meter 70 instead of 130 units in from the edge in
    /// switchControls.
    /// </summary>
    bool iPadDevice;
    /// <summary>
    /// Rect of the root Canvas. Viewport coordinates (0..1) are multiplied by its width and height
    /// to place the drag-cue help hand.
    /// </summary>
    Rect canvasSize;
    /// <summary>
    /// Extra divisor applied to raw touch deltas, together with screenMul, for both rotation and
    /// pinch zoom.
    /// </summary>
    const float touchDeviderPlatformWise = 22f;

    public static string URL_FREE_GAME = "market://details?id=com.example.Carrom3DFree";
    public static string URL_PAID_GAME = "market://details?id=com.example.Carrom3D";

    /// <summary>
    /// Integers passed to setGameMode map onto these values in declaration order, so CLASSIC is 0
    /// and PRACTICE is 3.
    /// </summary>
    enum GAME_MODE { CLASSIC, CHALLENGES, TIME_TRIAL, PRACTICE }
    GAME_MODE gameMode;
    /// <summary>
    /// SINGLE_PLAYER pits player 1 against the AI as player 2, TWO_PLAYER alternates two humans,
    /// and SOLO has only player 1.
    /// </summary>
    enum MODE_TYPE { SINGLE_PLAYER, TWO_PLAYER, SOLO }
    MODE_TYPE modeType;

    /// <summary>
    /// Pitch of the in-game camera in degrees; inputToRotValue.y is clamped to this range every
    /// frame.
    /// </summary>
    const float CAMERA_Y_MIN = 35f;
    const float CAMERA_Y_MAX = 70f;
    /// <summary>
    /// Range for camDistance, which pinch zoom changes.
    /// </summary>
    const float CAMERA_DISTANCE_MIN = 10f;
    const float CAMERA_DISTANCE_MAX = 35f;
    CAMERA_MODE cameraMode = CAMERA_MODE.NORMAL;
    enum CAMERA_MODE { MAIN_MENU, NORMAL }
    /// <summary>
    /// resetCueAndCamDirection copies this into cameraMode and reapplies it.
    /// </summary>
    CAMERA_MODE cameraPrevMode = CAMERA_MODE.NORMAL;
    Quaternion camParentRotation;
    /// <summary>
    /// Base distance of the in-game camera behind its parent. Update adds pitch / 3.4 to it, so the
    /// view pulls back as it looks more steeply down.
    /// </summary>
    float camDistance = 15f;
    /// <summary>
    /// Smoothed camera pitch. It follows inputToRotValue.y through SmoothDampAngle with a 0.2 s
    /// smoothing time.
    /// </summary>
    float camParentRotValueY = 45f;
    float camParentRotTargetY = 50f;
    float camParentRotVelY;
    Vector3 camParentPosVel;
    /// <summary>
    /// Gate for one-finger rotation. It is cleared while a power control is held, so pulling a
    /// slider or the cue does not also turn the aim.
    /// </summary>
    bool camCanRotate = true;
    /// <summary>
    /// After a fast release, horizontal input keeps being applied and decays by 0.951 each frame,
    /// giving the aim some momentum.
    /// </summary>
    bool camEasingActive;
    Vector3 camLocalPosVel = Vector3.zero;
    Vector3 camLocalRotVel = Vector3.zero;
    Color camNormalAmbientColor = new Color(0.654902f, 0.654902f, 0.654902f, 1f);
    /// <summary>
    /// Phase in radians of the idle sway of the main-menu camera, advanced by 0.18 per second.
    /// </summary>
    float cameraAnimSpeed;

    public LayerMask tableSideLayerMask, boundingBoxLayerMask;

    // Cue & Control
    float cueDistance = 0;
    /// <summary>
    /// Per-tick change of cueDistance during the AI's shot animation: +0.03 while pulling back,
    /// then -0.065 once past 1.
    /// </summary>
    float aiCueAnimValue = 0f;
    /// <summary>
    /// This frame's scaled drag input. x turns the aim, y pitches the camera, and both move the
    /// striker while it is held in hand.
    /// </summary>
    Vector2 inputValues = Vector2.zero;
    /// <summary>
    /// Yaw of the cue parent in degrees. Humans set it from inputToRotValue.x; the AI turns it
    /// directly.
    /// </summary>
    float cueRotValueX;
    /// <summary>
    /// Smoothed vertical tilt of the cue, eased toward cueRotTargetY over 0.07 s.
    /// </summary>
    float cueRotValueY;
    float cueRotTargetY;
    float cueRotVelY;
    /// <summary>
    /// Static so other scripts can read it. Cast to int, it indexes every per-player array (0 or
    /// 1).
    /// </summary>
    public static TURN currentTurn = TURN.PLAYER_1;
    Vector3 cueSetPosAnimVel, cueSetPosRotAnimVel;
    float touchSpeed;
    Touch touchDataMove;
    Touch touchDataZoom0, touchDataZoom1;

    /// <summary>
    /// x is the accumulated yaw target from drags and its smoothed value; y is the camera pitch,
    /// clamped to 35..70.
    /// </summary>
    Vector2 inputToRotValue, inputToRotTarget;
    Vector2 inputToRotVel = Vector2.zero;

    public LayerMask ballLineLayerMask, ballsLayerMask;

    // Enums AREA
    enum GUIDE_TYPE { NO, MED, FULL, LONG }
    /// <summary>
    /// Saved setting. Cast to int (0..3), it indexes guideNames and guideSelectionTex.
    /// </summary>
    GUIDE_TYPE guideType = GUIDE_TYPE.MED;
    // Enums AREA END

    Transform guideMainLineTransform;
    Renderer guideMainLineRenderer;
    Transform guideColRingTransform;
    Renderer guideColRingRenderer;
    Transform guideDirStrikerTrans, guideDirStrikerScalerTrans;
    GameObject guideDirStrikerMesh;
    Transform guideDirTargetTrans, guideDirTargetScalerTrans;
    GameObject guideDirTargetMesh;
    Renderer guideDirTargetRenderer;
    Transform guideFullLineTransform;
    /// <summary>
    /// Shared result of many ray and sphere casts. Each cast overwrites it, so read it right after
    /// the cast that filled it.
    /// </summary>
    RaycastHit lineHit;
    /// <summary>
    /// Where the striker's centre will be at first contact along the current aim. updateGuide sets
    /// it; hitTheBall, the AI and the rail snap read it.
    /// </summary>
    Vector3 guideColRingPosVec;
    /// <summary>
    /// The aim direction reflected about the first surface the cast meets.
    /// </summary>
    Vector3 guideReflectDirVec;
    float guideTempAngle;
    /// <summary>
    /// Direction the first piece hit will travel: the reversed contact normal from updateGuide.
    /// FixedUpdate uses it for the scripted contact.
    /// </summary>
    Vector3 lastTargetVector;
    /// <summary>
    /// Direction the striker takes after contact, copied from the striker guide arrow when the shot
    /// is made.
    /// </summary>
    Vector3 cueBallReboundVector;
    /// <summary>
    /// Striker speed at the shot. FixedUpdate damps it by the same factors as the rigidbody, so at
    /// the scripted contact it matches the striker's current speed.
    /// </summary>
    float velocityOnHit;
    Vector3 aimColRingPosOnHit;
    /// <summary>
    /// Piece the aim cast predicted the striker would hit first.
    /// </summary>
    GameObject firstTargetBallToHit;
    /// <summary>
    /// Angle in degrees between the shot direction and the reversed contact normal; 0 is a full
    /// head-on hit.
    /// </summary>
    float angleOnHit;
    /// <summary>
    /// Armed by hitTheBall when the aim cast predicts a piece. FixedUpdate clears it when it
    /// applies the scripted contact.
    /// </summary>
    bool checkFixedUpdateBallTouch = false;
    /// <summary>
    /// Distance from the shot position to the predicted contact position. FixedUpdate fires the
    /// contact 0.3 units before the striker has travelled that far.
    /// </summary>
    float cueBallToAimColRingDistanceOnHit;
    Vector3 cueBallPosOnHit;
    /// <summary>
    /// Set once the scripted piece contact or the first rail snap has been applied, so
    /// OnCollisionEnter snaps the striker to the predicted rail point only once per shot.
    /// </summary>
    bool collidedWithSide = false;

    // Balls metrics
    enum BALLS { WHITE, BLACK }
    /// <summary>
    /// Indexed by player. Player 1 is WHITE and player 2 is BLACK. Cast to int, the value also
    /// selects a ballsPottedArray entry and a block of nine pieces.
    /// </summary>
    BALLS[] ballsAssignment = new BALLS[] { BALLS.WHITE, BALLS.BLACK };
    /// <summary>
    /// Pockets, used for holesTriggerPos and the AI's per-pocket angles.
    /// </summary>
    const int TOTAL_HOLES_COUNT = 4;
    /// <summary>
    /// Pieces are named "1" to "19" and stored at index name - 1: indices 0..8 are white, 9..17 are
    /// black, and 18 is the queen.
    /// </summary>
    const int TOTAL_BALLS_COUNT = 19;
    /// <summary>
    /// Number of pieces of each colour pocketed in the current rack (0 white, 1 black). In classic
    /// mode the game ends when either count reaches 9.
    /// </summary>
    int[] ballsPottedArray = new int[2];
    /// <summary>
    /// Avatar index per player into avatarTexArray. Start picks 0..9 at random; index 10 is also
    /// selectable.
    /// </summary>
    public static int[] chosenAvatar = new int[2];
    /// <summary>
    /// Eleven names, one per avatar index. A player's name follows the avatar only while it still
    /// equals the previous avatar's default name.
    /// </summary>
    readonly string[] avatarNames = new string[] { "Alice", "Jack", "Emily", "David", "Anna", "James", "Ashley", "Will", "Jennifer", "Adam", "Player" };
    public static Sprite[] avatarTexArray;
    int avatarPlayerToChoose = 0;
    // Balls metrics END

    // In Game STUFF AND Game Options
    enum CONTROLS { SET_POWER, POWER_FLICK, DRAG_CUE }
    /// <summary>
    /// Control scheme per player. Saved as an int and used as an index into controlNames and
    /// controlsTexArray.
    /// </summary>
    CONTROLS[] controlMode = new CONTROLS[] { CONTROLS.SET_POWER, CONTROLS.SET_POWER };
    /// <summary>
    /// Which side of the screen each player's power meter goes on; applied in switchControls.
    /// </summary>
    HAND_MODE[] handMode = new HAND_MODE[2];
    readonly string[] controlNames = new string[] { "SET POWER", "POWER FLICK", "HIT WITH CUE" };
    readonly string[] guideNames = new string[] { "NO GUIDE", "TYPE 1", "TYPE 2", "TYPE 3" };

    // Logic Vars
    int scoreValue;
    /// <summary>
    /// False from startGame until gameStartAfterToss runs. While false, shots and aiming are
    /// blocked and a closing notification starts the game.
    /// </summary>
    bool tossDone = false;
    /// <summary>
    /// Shots since the rack was laid out. 0 still allows rotating the rack; 1 marks the break in
    /// FixedUpdate.
    /// </summary>
    int strikeCount;
    /// <summary>
    /// Pieces pocketed in this rack; a solo rack is complete when it reaches 19.
    /// </summary>
    int ballsPottedCount;
    string[] playerNames = new string[] { string.Empty, string.Empty };
    /// <summary>
    /// AI level. 0 and 1 limit how many pieces the AI tries to pot in one turn; non-zero levels
    /// also run extra safety checks.
    /// </summary>
    int aiDifficulty = 1;
    bool bGamePaused;
    bool bGameOver;
    public static string pauseStatsText = string.Empty;
    bool firstBallTouched;
    bool cueBallPotted;
    /// <summary>
    /// Index (0 or 1) of the winning player, set in onBallStand and read by gameCompleteEvent.
    /// </summary>
    int gameWinner;
    /// <summary>
    /// Static and true only once the striker and every active piece are below BALL_STANDING_VEL.
    /// hitTheBall clears it.
    /// </summary>
    public static bool ballIsStanding = false;
    /// <summary>
    /// Counts the AI's pots in its current turn. Past 1 pot (level 0) or 3 pots (level 1) it takes
    /// only loose shots.
    /// </summary>
    int aiBallsPottedInThisTurn;
    /// <summary>
    /// True while the striker is being placed by hand. It suspends aiming and moves the striker
    /// with the drag instead.
    /// </summary>
    bool bBallInHand = false;
    public LayerMask rackRotateTouchTriggerLayer;
    /// <summary>
    /// True while a press that began on the rack trigger is held. Drags then spin the whole rack
    /// instead of the aim.
    /// </summary>
    bool bRotatingRack = false;

    // Game States
    bool ballsReplaced = true;
    /// <summary>
    /// Starts true so the first onBallStand after a new game does not switch the turn. hitTheBall
    /// clears it and a pocketed piece sets it.
    /// </summary>
    bool ballPottedInThisTurn = true;

    // Game Statics
    public static int totalGamesWonSinglePlayer = 0;
    public static int totalBallsPocketed = 0;
    public static int totalTimePlayed = 0;
    public static int totalGamesPlayed = 0;
    public static string totalTimeFormated;
    /// <summary>
    /// Time.time of the last saveTotalTime, so each save adds only the seconds played since then.
    /// </summary>
    int timeAlreadySaved = 0;

    // Ball In Hand Logic
    Vector3 cueBallMeshAnimVel;
    public LayerMask golaTouchTriggerLayerMask;
    /// <summary>
    /// Height the striker mesh eases toward: 0 on the board, strikerVerticalAnimTopVal when lifted.
    /// </summary>
    float strikerVerticalAnimTarget = 0;
    float strikerVerticalAnimVel;
    const float strikerVerticalAnimTopVal = 0.8f;
    /// <summary>
    /// False while the striker overlaps a piece during placement. Shooting is hidden and the error
    /// marker pulses until OnTriggerExit finds no piece within 0.7.
    /// </summary>
    bool strikerPlaceble = true;

    // Challenge mode
    enum QUEEN_STATE { ON_BOARD, WAIT_COVER, POTTED_BY_P1, POTTED_BY_P2 }
    /// <summary>
    /// ON_BOARD until the queen is pocketed, then WAIT_COVER. An own-colour pot in the same turn
    /// covers it; otherwise it is returned when the turn passes.
    /// </summary>
    QUEEN_STATE curQueenState;
    const int TOTAL_CHALLENGE_LEVELS = 30;
    int practiceCurRackNum = 0;
    /// <summary>
    /// Index of the highest unlocked challenge level, also used as the level being played.
    /// </summary>
    int curChallengeLevel;
    bool bChallengeWon;

    // Time Trial vars
    const int TIME_TRIAL_TOTAL_TIME = 240;
    /// <summary>
    /// Seconds added to the clock so far. Update subtracts the time since the start; each pot adds
    /// time and a pocketed striker removes some.
    /// </summary>
    int ttCurrentTime;
    /// <summary>
    /// Consecutive pots in the current streak. The first six fill the on-screen row, and the streak
    /// later feeds the multiplier.
    /// </summary>
    int ttBackToBackPots;
    public static int ttBestScore;
    int ttGameStartTime;
    int ttCurrentRackNum;
    /// <summary>
    /// Score multiplier for time trial, kept at 1 or more and floored to one decimal after each
    /// stop.
    /// </summary>
    float ttScoreMultiplier = 1f;

    // Colliders & Rigidbodies
    public const float BALL_STANDING_VEL = 0.1f;
    /// <summary>
    /// Sphere-cast radii: sCastRadiusSm for piece-to-pocket checks, sCastRadiusStriker for the
    /// striker's path.
    /// </summary>
    const float sCastRadiusSm = 0.48f;
    const float sCastRadiusBig = 0.49f;
    const float sCastRadiusStriker = 0.69f;
    /// <summary>
    /// Player 1's baseline spot. Player 2's spot mirrors it by negating x and z.
    /// </summary>
    readonly Vector3 CUEBALL_START_POS = new Vector3(0f, 3.6f, -9.5f);
    const float BALLS_DEFAULT_Y_POS = 3.6f;

    // Power Values
    float strikePowerVal = 0f;
    float controlSetPowerLastPower = 1f;
    /// <summary>
    /// True while a drag-cue pull that started on the cue is held.
    /// </summary>
    bool settingPowerNow;
    /// <summary>
    /// Current position of the flick slider; strikePowerVal keeps the highest value reached.
    /// </summary>
    float controlPowerFlickSliderVal;
    public LayerMask cueLayerMask;
    /// <summary>
    /// Screen position where the drag-cue pull began; pulling down from it raises power.
    /// </summary>
    Vector2 controlDragTapStartPos = Vector2.zero;
    float controlDragSliderVal;
    /// <summary>
    /// False while a drag-cue pull is in progress. In that state a new touch does not rotate the
    /// camera.
    /// </summary>
    bool controlDragDone = true;
    /// <summary>
    /// Time.timeSinceLevelLoad when the drag-cue slider first dropped below its peak, or 0 if it
    /// has not yet. Slower releases reduce power.
    /// </summary>
    float controlDragShotStartTime = 0f;

    // GUIs
    string alertOptionalTextPrefix = string.Empty;
    /// <summary>
    /// Index of the piece returnPieceToBoard is placing; the delayed checkBallPlacementCollision
    /// calls act on it.
    /// </summary>
    int ballToBePlaced;
    /// <summary>
    /// Next inner mesh to start its entry animation, counting down from 18.
    /// </summary>
    int coinsComingIndexAnim;
    /// <summary>
    /// When set, gameCompleteEvent runs once the current notification ends, so the final message is
    /// shown first.
    /// </summary>
    bool scheduleGameCompleteAfterNotif;
    /// <summary>
    /// Four sprites loaded in Start: 0 white, 1 black, 2 queen. The last one resets the time-trial
    /// streak row.
    /// </summary>
    Sprite[] guiBallsTex;
    int guiBallIntToDisplay;
    public Sprite[] guideSelectionTex;
    public Sprite[] controlsTexArray;
    Texture tableTexture;
    Texture tablePatternTexture;
    bool playingFirstMatch = true;
    bool showPowerFlickHelpHand = true;
    bool showDragCueHelpHand = true;
    bool userSelControlDone;
    float helpHandPos;

    // Audio related
    AudioSource musicAudioSource;
    public static AudioSource audioComponent;
    public static Transform railHitAudioTransform;
    public static AudioSource railHitAudioComponent;
    public AudioClip buttonClickSound;
    public AudioClip[] cueballHitSounds;
    public AudioClip[] ballPocketSounds;
    public static AudioClip[] ballsHitSound;
    public static AudioClip railHitSound;
    public AudioClip gameWinSound;
    /// <summary>
    /// Music volume is musicVol times one of these: the menu value, or the lower in-game value.
    /// </summary>
    float musicVolMultiplierMenu = 1f;
    float musicVolMultiplierInGame = 0.6f;
    void playGameWinSoundInvoke() { playSoundFX(gameWinSound, 1f); }

    // The Matrix
    int[] breakForce8BallArray = new int[] { 9, 12, 14, 15 };
    /// <summary>
    /// FixedUpdate assigns breakForce8BallArray to it by reference at the break.
    /// </summary>
    int[] breakForceArray = new int[TOTAL_HOLES_COUNT];

    // object transforms or components
    Transform thisTransform;
    Rigidbody thisRigidbody;
    Collider thisColliderComp;
    GameObject cueBallMeshObj;
    Transform cueBallMeshTrans;
    Transform strikerParentTrans;
    Renderer cueBallShadowRenderer;

    Transform cameraObjTransform;
    Transform camParentObjMainMenuTransform;
    GameObject camParentObjInGame;
    Transform camParentObjInGameTransform;
    Transform cameraTopParentObjTransform;
    Transform cameraAiParentObjTransform;
    Transform cameraFreeViewParentObjTransform;

    GameObject cameraRenderTextureUIObj;

    Transform cueParentObjTransform;
    Transform cueObjectTransform;
    Transform cueGroupTransform;
    Transform cueSetPosTransform;
    Transform cueSetPosHoldingParentTrans, cueSetPosHoldingRotatorTrans;
    Transform cueShadowTransform;
    GameObject cueShadowMesh;
    Transform cueHelpHandAnimTrans;

    GameObject ballInHandIndicatorObj;
    Transform ballInHandIndicatorTrans;

    GameObject roomObj0, roomObj1;

    Transform ballsParentTrans;
    GameObject rackRotateTouchTriggerObj;

    /// <summary>
    /// All four arrays are indexed by piece number minus 1; ballPositions holds the scene layout
    /// restored by activateBalls.
    /// </summary>
    GameObject[] ballsArray = new GameObject[TOTAL_BALLS_COUNT];
    Rigidbody[] ballsRigidbodyArray = new Rigidbody[TOTAL_BALLS_COUNT];
    GameObject[] ballsInnerMeshArray = new GameObject[TOTAL_BALLS_COUNT];
    Vector3[] ballPositions = new Vector3[TOTAL_BALLS_COUNT];

    Vector3[] holesTriggerPos = new Vector3[TOTAL_HOLES_COUNT];

    /// <summary>
    /// Ten striker skins, each kept in four places (board, two name screens, pause screen); only
    /// the selectedStriker copy is active.
    /// </summary>
    GameObject[] strikerInGameMeshesArray = new GameObject[10];
    GameObject[] strikerEnterNameSoloMeshesArray = new GameObject[10];
    GameObject[] strikerEnterNameMeshesArray = new GameObject[10];
    GameObject[] strikerPauseMeshesArray = new GameObject[10];

    GameObject golaErrorObj;
    Transform golaErrorTrans;
    float golaErrorScaleVal;

    GameObject[] cuesObjArray;

    GameObject notificationObj;
    notificationScript notifScriptComp;
    GameObject okBtnObj;
    RectTransform okBtnParentRectTrans;
    RectTransform leftSideBtnsParentRectTrans;
    GameObject powerValDisplayObj;
    Text powerValDisplayText;
    RectTransform powerMetersParentRectTrans;
    GameObject powerMeterSetPowerObj;
    Slider setPowerSliderObj;
    Image setPowerFillImgComp;
    GameObject powerMeterPowerFlickObj;
    Slider powerFlickSliderObj;
    RectTransform helpHandPowerFlickRectTrans;
    RectTransform helpHandDragCueRectTrans;

    GameObject bottomBlinkingTextObj;
    Text bottomBlinkingTextText;

    GameObject guiBallDisplayObj;
    Image guiBallDisplayImg;
    Text guiScoreDisplayText;
    Text guiScoreMultiplierText;

    Text guiRightSideText;
    Text guiRightSideTitleText;

    /// <summary>
    /// The six-slot streak row for time trial.
    /// </summary>
    Image[] ttBallsDisplayImgs = new Image[6];

    // Settings Screen
    Image settingsGuideImg;
    Text settingsGuideText;
    Slider settingsSensitivitySlider;
    Slider settingsPowderAmountSlider;
    GameObject[] settingsGroupsArray = new GameObject[4];
    Transform[] settingsTabBtnsTransArray = new Transform[4];
    Transform settingsSelectedTabArrowTrans;
    Image[] settingsControlImgs = new Image[2];
    Text[] settingsControlTexts = new Text[2];
    Text[] settingsHandModeTexts = new Text[2];
    Transform selControlSelectedTrans;
    Transform[] selControlBtnsTransArr = new Transform[3];
    GameObject[] rulesGroupaArray = new GameObject[3];
    Transform[] rulesTabBtnsTransArray = new Transform[3];
    Transform rulesSelectedTabArrowTrans;
    bool cameFromEnterNameToSettings;
    // Settings Screen END

    // Enter Name Screen STUFF
    GameObject enterNameBottomGroupParent;
    Transform aiLevelSelectedObjTrans;
    GameObject indivisualControlBtnObj;
    GameObject enterNameSkillGroup;
    InputField[] enterNamePlayerTexts = new InputField[2];
    Image[] enterNameAvatars = new Image[2];
    Image enterSoloNameAvatarImg;
    InputField enterSoloNamePlayerText;
    Text enterSoloNameTitle;
    // Enter Name Screen STUFF END

    // Select Avatar Screen STUFF
    Text selectAvatarTitleText;
    // Select Avatar Screen STUFF END

    // Select Cue Screen STUFF
    int cuePlayerToChoose;
    /// <summary>
    /// Cue index per player. Start replaces it with a random pick, and loadSavedData with any saved
    /// choice.
    /// </summary>
    int[] selectedCue = new int[] { 5, 4 };
    Text selectCueTitleText;
    Transform[] selectCueBtnObjsTrans = new Transform[totalCueCount];
    Transform selectCueSelectedObjTrans;
    // Select Cue Screen STUFF END

    // Select Striker Screen STUFF
    int selectedStriker = 0;
    Transform selectStrikerSelectedObjTrans;
    Transform[] selectStrikerBtnObjsTrans = new Transform[10];
    Transform[] selectStrikerMeshTrans = new Transform[10];
    // Select Striker Screen STUFF

    // Game Over Stuff
    Text gmOverTitleText;
    GameObject[] gmOverAvatarObjs = new GameObject[2];
    Text[] gmOverNameTexts = new Text[2];
    Transform gmOverWinnerParentTrans;
    Text gmOverRackText;
    Text[] gmOverBtnsText = new Text[2];
    GameObject[] gmOverNextAndAgainBtnImgs = new GameObject[2];
    // Game Over Stuff END

    // Solo Game Over Stuff
    Text gmOverSoloTitleText;
    Text gmOverSoloScoreTitle;
    Text gmOverSoloScoreText;
    Text gmOverSoloScoreBestText;
    GameObject gmOverSoloScoreParticleObj;
    GameObject gmOverSoloPlayAgainBtn;
    GameObject gmOverSoloNextLevelBtn;
    rateGameMsgScript rateGameMsgScriptComp;
    // Solo Game Over Stuff END

    bool turnSwitchedJustNowCheck = false;
    /// <summary>
    /// The perspective matrix saved in Start, and an orthographic matrix of half-height 21 between
    /// the near and far planes.
    /// </summary>
    Matrix4x4 ortho, perspective;
    float near = 5, far = 1000;
    float orthoSize = 21;
    float orthoAspect;

    // challenge selection screen STUFF
    GameObject[] chalSelLevelBtnsArray = new GameObject[TOTAL_CHALLENGE_LEVELS];
    Transform chalSelLevelBtnsParentTrans;
    RectTransform chalSelLevelBtnsParentRectTrans;
    // challenge selection screen STUFF END

    // AI stuff
    bool aiPlaying;
    float aiHitForce;
    bool aisaHoleIsOnLeft = true;
    float aiTurningSpeed;
    int aiBallNum;
    Vector3 aisaTargetToHoleDir;
    int aisaTargetHole;
    float[] aiAllPossibleHoleAngles = new float[TOTAL_HOLES_COUNT];
    int[] aiBestPossibleHoleNumPerBall = new int[TOTAL_BALLS_COUNT];
    float[] aiBestPossibleHoleAnglePerBall = new float[TOTAL_BALLS_COUNT];
    float aiReboundTurningStartCueX;
    bool aiReboundTargetFound = false;
    /// <summary>
    /// Set when the AI's turn begins while a notification is showing; onNotificationComplete then
    /// starts the AI.
    /// </summary>
    bool scheduleAiModeBasedCallAfterNotif;
    // AI stuff END

    // Menu System STUFF 
    string[] screensNameStringsArray = new string[] { "MainMenu", "ModeTypeSelect", "EnterName", "EnterNameSolo", "SelectChallenge", "SelectAvatar", "SelectStriker", "SelectCue", "About", "Settings", "SelectControl", "Stats", "InGame", "Pause", "GameOver", "GameOverSolo", "MessageBox", "Help", "Rules" };
    Hashtable screensNameArray;
    GameObject[] screensObjArray;
    public static string curScreen;
    string prevScreen;
    float btnAnimVel;
    /// <summary>
    /// btnAnimValue eases toward btnAnimTarget. btnAnimCompleteCheckVal is how close it must get
    /// before the pending screen swap or action runs.
    /// </summary>
    float btnAnimTarget = 0f, btnAnimCompleteCheckVal = 0f;
    /// <summary>
    /// Screen to show when the current transition finishes; the string "null" means none is
    /// pending.
    /// </summary>
    string screenToGoAfterMenuAnim = "null";
    string whatToDoAfterMenuAnim = string.Empty;
    float gameNameTargetPos = 0f, gameNameVel = 0f;
    /// <summary>
    /// Timing from Time.realtimeSinceStartup, so menu animations keep running while Time.timeScale
    /// is 0 during a pause.
    /// </summary>
    public static float dtTimeAtLastFrame = 0f;
    public static float dtTimeAtCurrentFrame = 0f;
    public static float deltaTimeCustom = 0f;
    public static bool bAnimateGui = true;
    public static float btnAnimValue = 1f;
    public static float gameNamePos = 1f;
    // Menu System STUFF END

    bool CHEAT_ENABLED = false;
    int cheatTapCount = 0;

    // Game Options Screen STUFF
    int selectedTable = 0, selectedPattern = 0;
    public static float musicVol;
    const int totalCueCount = 6;
    /// <summary>
    /// Multiplier on touch rotation input. The slider snaps it to exactly 1 near the middle.
    /// </summary>
    float sensitivityValue;
    public static bool soundEnabled = true;
    public static bool roomEnabled = true;
    /// <summary>
    /// Added to both per-step damping factors in FixedUpdate, so a positive value makes pieces slow
    /// down less. It also lowers the AI's shot force.
    /// </summary>
    public static float powderAmountVal = 0f;
    // Game Options Screen STUFF END

    #endregion // Variables

    void Start()
    {
        // A paused game sets the time scale to 0, so it is reset here.
        Time.timeScale = 1f;

        screenMul = Screen.width / screenRefWidth;
        canvasSize = GameObject.Find("Canvas").GetComponent<RectTransform>().rect;

        // disable buy ad free button
        GameObject.Find("Canvas/About/BuyAdFreeGame").SetActive(false);

        // Turns off the GUILayout pass for this component's OnGUI.
        base.useGUILayout = false;

        gameCenterInit();

        // Default Avatars
        chosenAvatar[0] = Random.Range(0, 10);
        chosenAvatar[1] = Random.Range(0, 10);
        if (chosenAvatar[1] == chosenAvatar[0])
        {
            chosenAvatar[1] = chosenAvatar[0] + 1;
            if (chosenAvatar[1] >= 10)
            {
                chosenAvatar[1] = 0;
            }
        }
        // Default Names
        playerNames[0] = avatarNames[chosenAvatar[0]];
        playerNames[1] = avatarNames[chosenAvatar[1]];

        // Default Cues
        selectedCue[0] = Random.Range(0, 5);
        selectedCue[1] = Random.Range(0, 5);

        // Must run before the UI lookups below, which fill input fields and selection markers from
        // playerNames, aiDifficulty and controlMode.
        loadSavedData();

        // Starts the aim at yaw 0 and pitch 50.
        inputToRotValue = new Vector2(0, camParentRotTargetY);
        inputToRotTarget = new Vector2(0, camParentRotTargetY);
        findGameObjectsAndComponents();
        findUIObjectsAndComponents();
        showPowerMeter(false);

        // A 4:3 screen gives 1.333, which becomes 133 after scaling by 100 and flooring; 16:9
        // gives 177 and is left unchanged.
        float width = Screen.width;
        float height = Screen.height;
        float ratio = width / height;
        ratio = Mathf.Floor(ratio * 100f);

        if (ratio == 133)
        {
            powerMetersParentRectTrans.localScale = new Vector3(0.5f, 0.5f, powerMetersParentRectTrans.localScale.z);
            iPadDevice = true;
        }

        camParentObjMainMenuTransform.position = new Vector3(35f, 26f, -23f);
        camParentObjMainMenuTransform.eulerAngles = new Vector3(32f, 317f, 0f);
        cameraObjTransform.position = new Vector3(-30f, 16.5f, 23f);
        cameraObjTransform.rotation = Quaternion.identity;
        // Saves the camera's starting projection so BlendToMatrix can return to it.
        perspective = Camera.main.projectionMatrix;
        orthoAspect = (float)Screen.width / (float)Screen.height;
        ortho = Matrix4x4.Ortho(-orthoSize * orthoAspect, orthoSize * orthoAspect, -orthoSize, orthoSize, near, far);

        // Puts the camera under the main-menu parent. Update then eases it into place and starts
        // the idle sway.
        cameraSwitchMode(CAMERA_MODE.MAIN_MENU);

        toggleSelectedCue(false);

        showGuideWithType(GUIDE_TYPE.NO);

        ballInHandIndicatorObj.SetActive(false);
        activateBalls(false);
        switchControls();
        // Runs after loadSavedData so the Settings screen shows the saved controls, guide and
        // sliders.
        setupSettings();

        guiBallsTex = new Sprite[4];
        for (i = 0; i < 4; i++)
        {
            guiBallsTex[i] = Resources.Load<Sprite>("guiballs/" + i);
        }

        // Loads eleven avatar sprites; only the first ten have buttons on the avatar screen.
        avatarTexArray = new Sprite[11];
        for (i = 0; i < 11; i++)
        {
            avatarTexArray[i] = Resources.Load<Sprite>("Avatars/" + i);
            if (i < 10)
            {
                GameObject.Find("Canvas/SelectAvatar/Avatars/" + i).GetComponent<Image>().sprite = avatarTexArray[i];
            }
        }
        enterNameAvatars[0].sprite = avatarTexArray[chosenAvatar[0]];
        enterNameAvatars[1].sprite = avatarTexArray[chosenAvatar[1]];
        enterSoloNameAvatarImg.sprite = avatarTexArray[chosenAvatar[0]];

        // loadSavedData always sets roomEnabled to false, so room0 is shown at launch.
        activateSelectedRoom();

        // Static clips, so other scripts can play hit sounds through playSoundFX without an
        // instance.
        ballsHitSound = new AudioClip[2];
        ballsHitSound[0] = Resources.Load("Sounds/ball-hit-1") as AudioClip;
        ballsHitSound[1] = Resources.Load("Sounds/ball-hit-2") as AudioClip;
        railHitSound = Resources.Load("Sounds/rail-hit") as AudioClip;

        setMenuMusicVol(musicVolMultiplierMenu);

        // Runs last because it deactivates every screen except MainMenu, and GameObject.Find, used
        // above, does not find inactive objects.
        setupMenuSystem();
    }

    /// <summary>
    /// Caches every scene object and component used later, by name or path. If a path is missing or
    /// inactive, Find returns null and the first later use throws.
    /// </summary>
    void findGameObjectsAndComponents()
    {
        thisTransform = transform;
        thisRigidbody = GetComponent<Rigidbody>();
        thisColliderComp = GetComponent<Collider>();

        cueBallMeshObj = thisTransform.Find("ballMesh").gameObject;
        cueBallMeshTrans = cueBallMeshObj.transform;
        strikerParentTrans = thisTransform.Find("ballMesh/strikers").transform;
        cueBallShadowRenderer = thisTransform.Find("ballMesh/shadow").GetComponent<Renderer>();

        cameraObjTransform = GameObject.Find("camera").transform;
        camParentObjMainMenuTransform = GameObject.Find("cameraMainMenuParent").transform;
        camParentObjInGame = GameObject.Find("cameraInGameParent");
        camParentObjInGameTransform = camParentObjInGame.transform;
        cameraTopParentObjTransform = GameObject.Find("cameraTopParent").transform;
        cameraAiParentObjTransform = GameObject.Find("cameraAiParent").transform;
        cameraFreeViewParentObjTransform = GameObject.Find("cameraFreeViewParent").transform;

        cameraRenderTextureUIObj = GameObject.Find("cameraRenderTextureUI");

        cueParentObjTransform = GameObject.Find("cueParent").transform;
        cueObjectTransform = GameObject.Find("cueParent/cueObj").transform;
        cueGroupTransform = GameObject.Find("cueParent/cueObj/group").transform;
        cueSetPosTransform = GameObject.Find("cueParent/cueObj/group/setPos").transform;
        cueSetPosHoldingParentTrans = GameObject.Find("cueSetPosHoldingParent").transform;
        cueSetPosHoldingRotatorTrans = GameObject.Find("cueSetPosHoldingParent/rotator").transform;
        cueShadowTransform = GameObject.Find("cueParent/cueShadow").transform;
        cueShadowMesh = GameObject.Find("cueParent/cueShadow/mesh");
        cueHelpHandAnimTrans = GameObject.Find("cueParent/cueObj/halpHandAnim").transform;

        ballInHandIndicatorObj = GameObject.Find("ballInHandIndicator");
        ballInHandIndicatorTrans = ballInHandIndicatorObj.transform;

        roomObj0 = GameObject.Find("room0");
        roomObj1 = GameObject.Find("room1");

        ballsParentTrans = GameObject.Find("ballsParent").transform;
        rackRotateTouchTriggerObj = GameObject.Find("rackRotateTouchTrigger");

        guideMainLineTransform = GameObject.Find("guideMainLine").transform;
        guideMainLineRenderer = GameObject.Find("guideMainLine/mesh").GetComponent<Renderer>();
        guideColRingTransform = GameObject.Find("guideColRing").transform;
        guideColRingRenderer = GameObject.Find("guideColRing/mesh").GetComponent<Renderer>();
        guideDirStrikerTrans = GameObject.Find("guideDirStriker").transform;
        guideDirStrikerScalerTrans = GameObject.Find("guideDirStriker/scaler").transform;
        guideDirStrikerMesh = GameObject.Find("guideDirStriker/scaler/mesh");
        guideDirTargetTrans = GameObject.Find("guideDirTarget").transform;
        guideDirTargetScalerTrans = GameObject.Find("guideDirTarget/scaler").transform;
        guideDirTargetMesh = GameObject.Find("guideDirTarget/scaler/mesh");
        guideDirTargetRenderer = guideDirTargetMesh.GetComponent<Renderer>();
        guideFullLineTransform = GameObject.Find("guideFullLine").transform;

        // audio related
        musicAudioSource = GameObject.Find("music").GetComponent<AudioSource>();
        audioComponent = GetComponent<AudioSource>();
        railHitAudioTransform = GameObject.Find("railHitAudioObj").transform;
        railHitAudioComponent = GameObject.Find("railHitAudioObj").GetComponent<AudioSource>();

        golaErrorObj = GameObject.Find("gola/golaErrorObj");
        golaErrorTrans = golaErrorObj.transform;
        golaErrorObj.SetActive(false);

        // The striker ignores collisions with the bounding box and the cue, so neither blocks it.
        Physics.IgnoreCollision(GameObject.Find("boundingBox").GetComponent<Collider>(), GetComponent<Collider>());
        Physics.IgnoreCollision(GameObject.Find("cueParent/cueObj").GetComponent<Collider>(), GetComponent<Collider>());

        // Pieces are named "1" to "19" under ballsParent and stored at index name - 1. Their scene
        // positions become the rack layout that activateBalls restores.
        for (i = 0; i < TOTAL_BALLS_COUNT; i++)
        {
            ballsArray[i] = GameObject.Find("ballsParent/" + (i + 1));
            ballsRigidbodyArray[i] = ballsArray[i].GetComponent<Rigidbody>();
            ballsInnerMeshArray[i] = GameObject.Find("ballsParent/" + (i + 1) + "/ballMesh");
            ballPositions[i] = ballsArray[i].transform.position;
        }
        // All six cue models start hidden; toggleSelectedCue shows the current player's cue.
        cuesObjArray = new GameObject[totalCueCount];
        for (i = 0; i < totalCueCount; i++)
        {
            cuesObjArray[i] = GameObject.Find("cueParent/cueObj/group/setPos/stick" + i);
            cuesObjArray[i].SetActive(false);
        }
        // Pocket positions are used by the AI for angle tests and shot force.
        for (i = 0; i < TOTAL_HOLES_COUNT; i++)
        {
            holesTriggerPos[i] = GameObject.Find("holePoses/holePos" + i).transform.position;
        }
        // Only the saved striker skin is switched on in each of its four places.
        for (i = 0; i < 10; i++)
        {
            strikerInGameMeshesArray[i] = thisTransform.Find("ballMesh/strikers/" + i).gameObject;
            strikerEnterNameSoloMeshesArray[i] = GameObject.Find("Canvas/EnterNameSolo/BG/Group/SelectCueBtn/Strikers/" + i);
            strikerEnterNameMeshesArray[i] = GameObject.Find("Canvas/EnterName/SelectStrikerBtn/Strikers/" + i);
            strikerPauseMeshesArray[i] = GameObject.Find("Canvas/Pause/SelectCueBtn/Strikers/" + i);
            if (i == selectedStriker)
            {
                strikerInGameMeshesArray[i].SetActive(true);
                strikerEnterNameSoloMeshesArray[i].SetActive(true);
                strikerEnterNameMeshesArray[i].SetActive(true);
                strikerPauseMeshesArray[i].SetActive(true);
            }
            else
            {
                strikerInGameMeshesArray[i].SetActive(false);
                strikerEnterNameSoloMeshesArray[i].SetActive(false);
                strikerEnterNameMeshesArray[i].SetActive(false);
                strikerPauseMeshesArray[i].SetActive(false);
            }
        }

        cueBallMeshObj.SetActive(false);
        cameraRenderTextureUIObj.SetActive(false);
    }

    /// <summary>
    /// Caches the UI elements and sets their starting state. It reads playerNames, aiDifficulty and
    /// controlMode, so loadSavedData must run first.
    /// </summary>
    void findUIObjectsAndComponents()
    {
        notificationObj = GameObject.Find("Canvas/InGame/NotificationParent/Notification");
        notifScriptComp = notificationObj.GetComponent<notificationScript>();

        okBtnObj = GameObject.Find("Canvas/InGame/OkBtn/Btn");
        okBtnParentRectTrans = GameObject.Find("Canvas/InGame/OkBtn").GetComponent<RectTransform>();
        leftSideBtnsParentRectTrans = GameObject.Find("Canvas/InGame/LeftSideBtnsParent").GetComponent<RectTransform>();

        powerValDisplayObj = GameObject.Find("Canvas/InGame/PowerValDisplay");
        powerValDisplayText = GameObject.Find("Canvas/InGame/PowerValDisplay/Text").GetComponent<Text>();

        powerMetersParentRectTrans = GameObject.Find("Canvas/InGame/PowerMeters").GetComponent<RectTransform>();

        powerMeterSetPowerObj = GameObject.Find("Canvas/InGame/PowerMeters/Parent/SetPower");
        setPowerSliderObj = GameObject.Find("Canvas/InGame/PowerMeters/Parent/SetPower/Slider").GetComponent<Slider>();
        setPowerFillImgComp = GameObject.Find("Canvas/InGame/PowerMeters/Parent/SetPower/Slider/Fill").GetComponent<Image>();

        powerMeterPowerFlickObj = GameObject.Find("Canvas/InGame/PowerMeters/Parent/PowerFlick");
        powerFlickSliderObj = GameObject.Find("Canvas/InGame/PowerMeters/Parent/PowerFlick/Slider").GetComponent<Slider>();
        helpHandPowerFlickRectTrans = GameObject.Find("Canvas/InGame/PowerMeters/Parent/PowerFlick/HelpHand").GetComponent<RectTransform>();

        helpHandDragCueRectTrans = GameObject.Find("Canvas/InGame/HelpHandDragCue").GetComponent<RectTransform>();

        bottomBlinkingTextObj = GameObject.Find("Canvas/InGame/BottomBlinkingText");
        bottomBlinkingTextText = bottomBlinkingTextObj.GetComponent<Text>();

        guiBallDisplayObj = GameObject.Find("Canvas/InGame/GuiBallDisplay/Image");
        guiBallDisplayImg = guiBallDisplayObj.GetComponent<Image>();
        guiScoreDisplayText = GameObject.Find("Canvas/InGame/GuiScoreDisplay").GetComponent<Text>();
        guiScoreMultiplierText = GameObject.Find("Canvas/InGame/GuiScoreDisplay/MultiplierText").GetComponent<Text>();

        guiRightSideText = GameObject.Find("Canvas/InGame/RightSideText").GetComponent<Text>();
        guiRightSideTitleText = GameObject.Find("Canvas/InGame/RightSideText/Title").GetComponent<Text>();

        for (i = 0; i < 6; i++)
        {
            ttBallsDisplayImgs[i] = GameObject.Find("Canvas/InGame/BTBBallsDisplay/" + i).GetComponent<Image>();
        }

        settingsControlImgs[0] = GameObject.Find("Canvas/Settings/BG/Group1/ControlBtn1/Image").GetComponent<Image>();
        settingsControlImgs[1] = GameObject.Find("Canvas/Settings/BG/Group1/ControlBtn2/Image").GetComponent<Image>();
        settingsControlTexts[0] = GameObject.Find("Canvas/Settings/BG/Group1/ControlBtn1/Text").GetComponent<Text>();
        settingsControlTexts[1] = GameObject.Find("Canvas/Settings/BG/Group1/ControlBtn2/Text").GetComponent<Text>();
        settingsHandModeTexts[0] = GameObject.Find("Canvas/Settings/BG/Group1/HandModeBtn1/Text").GetComponent<Text>();
        settingsHandModeTexts[1] = GameObject.Find("Canvas/Settings/BG/Group1/HandModeBtn2/Text").GetComponent<Text>();
        settingsGuideImg = GameObject.Find("Canvas/Settings/BG/Group0/GuideBtn/Image").GetComponent<Image>();
        settingsGuideText = GameObject.Find("Canvas/Settings/BG/Group0/GuideBtn/Text").GetComponent<Text>();
        settingsSensitivitySlider = GameObject.Find("Canvas/Settings/BG/Group0/SensitivitySlider").GetComponent<Slider>();
        settingsPowderAmountSlider = GameObject.Find("Canvas/Settings/BG/Group0/PowderAmountSlider").GetComponent<Slider>();

        settingsSelectedTabArrowTrans = GameObject.Find("Canvas/Settings/BG/TabGroup/TabBtn0/SelectedArrow").transform;
        for (i = 0; i < settingsGroupsArray.Length; i++)
        {
            settingsGroupsArray[i] = GameObject.Find("Canvas/Settings/BG/Group" + i);
            settingsTabBtnsTransArray[i] = GameObject.Find("Canvas/Settings/BG/TabGroup/TabBtn" + i).transform;
        }

        selControlSelectedTrans = GameObject.Find("Canvas/SelectControl/BG/Group/ControlBtn2/Selected").transform;
        for (i = 0; i < 3; i++)
        {
            selControlBtnsTransArr[i] = GameObject.Find("Canvas/SelectControl/BG/Group/ControlBtn" + i).transform;
        }
        // Until the player has chosen a control scheme, the selection marker sits on the button
        // for player 1's current scheme.
        if (!userSelControlDone)
        {
            // SetParent with false keeps the marker's local layout, so it takes the same position
            // on whichever button it is moved to.
            selControlSelectedTrans.SetParent(selControlBtnsTransArr[(int)controlMode[0]], false);
        }

        rulesSelectedTabArrowTrans = GameObject.Find("Canvas/Rules/BG/TabGroup/TabBtn0/SelectedArrow").transform;
        for (i = 0; i < rulesGroupaArray.Length; i++)
        {
            rulesGroupaArray[i] = GameObject.Find("Canvas/Rules/BG/Group" + i);
            rulesTabBtnsTransArray[i] = GameObject.Find("Canvas/Rules/BG/TabGroup/TabBtn" + i).transform;
        }
        switchRulesGroup(0);

        enterNamePlayerTexts[0] = GameObject.Find("Canvas/EnterName/NamePlayer1").GetComponent<InputField>();
        enterNamePlayerTexts[1] = GameObject.Find("Canvas/EnterName/NamePlayer2").GetComponent<InputField>();
        enterNameAvatars[0] = GameObject.Find("Canvas/EnterName/AvatarPlayer1").GetComponent<Image>();
        enterNameAvatars[1] = GameObject.Find("Canvas/EnterName/AvatarPlayer2").GetComponent<Image>();
        enterNameBottomGroupParent = GameObject.Find("Canvas/EnterName/BG");
        aiLevelSelectedObjTrans = GameObject.Find("Canvas/EnterName/BG/Group/ForSinglePlayer/Ai0/AiSelected").transform;
        indivisualControlBtnObj = GameObject.Find("Canvas/EnterName/BG/Group/ChooseControlBtn");
        enterNameSkillGroup = GameObject.Find("Canvas/EnterName/BG/Group/ForSinglePlayer");

        enterSoloNameAvatarImg = GameObject.Find("Canvas/EnterNameSolo/BG/Group/AvatarPlayer1").GetComponent<Image>();
        enterSoloNamePlayerText = GameObject.Find("Canvas/EnterNameSolo/BG/Group/NamePlayer1").GetComponent<InputField>();
        enterSoloNameTitle = GameObject.Find("Canvas/EnterNameSolo/Title").GetComponent<Text>();

        // Builds the level buttons; it uses the shared counter i.
        challengeLevSelectInit();

        selectAvatarTitleText = GameObject.Find("Canvas/SelectAvatar/Title").GetComponent<Text>();

        selectCueTitleText = GameObject.Find("Canvas/SelectCue/Title").GetComponent<Text>();
        selectCueSelectedObjTrans = GameObject.Find("Canvas/SelectCue/Bg/Group/Selected").transform;
        for (i = 0; i < totalCueCount; i++)
        {
            selectCueBtnObjsTrans[i] = GameObject.Find("Canvas/SelectCue/Bg/Group/" + i).transform;
        }
        selectStrikerSelectedObjTrans = GameObject.Find("Canvas/SelectStriker/Strikers/0/Selected").transform;
        for (i = 0; i < 10; i++)
        {
            selectStrikerBtnObjsTrans[i] = GameObject.Find("Canvas/SelectStriker/Strikers/" + i).transform;
            selectStrikerMeshTrans[i] = GameObject.Find("Canvas/SelectStriker/Strikers/" + i + "/mesh").transform;
        }

        gmOverTitleText = GameObject.Find("Canvas/GameOver/Title").GetComponent<Text>();
        gmOverAvatarObjs[0] = GameObject.Find("Canvas/GameOver/Bg/Group/0");
        gmOverAvatarObjs[1] = GameObject.Find("Canvas/GameOver/Bg/Group/1");
        gmOverNameTexts[0] = GameObject.Find("Canvas/GameOver/Bg/Group/0/Text").GetComponent<Text>();
        gmOverNameTexts[1] = GameObject.Find("Canvas/GameOver/Bg/Group/1/Text").GetComponent<Text>();
        gmOverWinnerParentTrans = GameObject.Find("Canvas/GameOver/Bg/Group/WinnerParent").transform;
        gmOverRackText = GameObject.Find("Canvas/GameOver/Bg/Group/VsText/RackText").GetComponent<Text>();
        gmOverBtnsText[0] = GameObject.Find("Canvas/GameOver/PlayAgainBtn/Text").GetComponent<Text>();
        gmOverBtnsText[1] = GameObject.Find("Canvas/GameOver/MainMenuBtn/Text").GetComponent<Text>();
        gmOverNextAndAgainBtnImgs[0] = GameObject.Find("Canvas/GameOver/PlayAgainBtn/ImageAgain");
        gmOverNextAndAgainBtnImgs[1] = GameObject.Find("Canvas/GameOver/PlayAgainBtn/ImageNext");

        gmOverSoloTitleText = GameObject.Find("Canvas/GameOverSolo/Title").GetComponent<Text>();
        gmOverSoloScoreTitle = GameObject.Find("Canvas/GameOverSolo/Bg/Group/ScoreTitle").GetComponent<Text>();
        gmOverSoloScoreText = GameObject.Find("Canvas/GameOverSolo/Bg/Group/ScoreText").GetComponent<Text>();
        gmOverSoloScoreBestText = GameObject.Find("Canvas/GameOverSolo/Bg/Group/ScoreBestText").GetComponent<Text>();
        gmOverSoloScoreParticleObj = GameObject.Find("Canvas/GameOverSolo/Bg/Group/ScoreText/ParticleStar");
        gmOverSoloPlayAgainBtn = GameObject.Find("Canvas/GameOverSolo/PlayAgainBtn");
        gmOverSoloNextLevelBtn = GameObject.Find("Canvas/GameOverSolo/NextLevelBtn");
        rateGameMsgScriptComp = GameObject.Find("Canvas/RateGameMsg").GetComponent<rateGameMsgScript>();
        // Hides the rate-game message until quitToMainMenu asks for it.
        rateGameMsgScriptComp.disableMessage();

        // Initial states
        notificationObj.SetActive(false);
        okBtnObj.SetActive(false);
        powerValDisplayObj.SetActive(false);
        bottomBlinkingTextObj.SetActive(false);
        guiBallDisplayObj.SetActive(false);
        guiScoreDisplayText.gameObject.SetActive(false);
        guiRightSideText.gameObject.SetActive(false);

        enterNamePlayerTexts[0].text = playerNames[0];
        enterNamePlayerTexts[1].text = playerNames[1];
        // Puts the AI-level marker on the button named "Ai" plus aiDifficulty. As first sibling it
        // is drawn behind that button's other children.
        aiLevelSelectedObjTrans.SetParent(GameObject.Find("Canvas/EnterName/BG/Group/ForSinglePlayer/Ai" + aiDifficulty).transform, false);
        aiLevelSelectedObjTrans.SetAsFirstSibling();
        enterSoloNamePlayerText.text = playerNames[0];
    }

    #region Save_Load_DataFunctions
    /// <summary>
    /// Reads names from the entry screen of the current mode and copies player 1's name to the
    /// other screen, so both stay in sync. Then it saves names, avatars and cues.
    /// </summary>
    void savePlayersData()
    {
        if (modeType == MODE_TYPE.SOLO)
        {
            playerNames[0] = enterSoloNamePlayerText.text.Trim();
            enterNamePlayerTexts[0].text = playerNames[0];
        }
        else
        {
            playerNames[0] = enterNamePlayerTexts[0].text.Trim();
            playerNames[1] = enterNamePlayerTexts[1].text.Trim();
            enterSoloNamePlayerText.text = playerNames[0];
        }
        PlayerPrefs.SetString("playerNames0", playerNames[0]);
        PlayerPrefs.SetString("playerNames1", playerNames[1]);
        PlayerPrefs.SetInt("chosenAvatar0", chosenAvatar[0]);
        PlayerPrefs.SetInt("chosenAvatar1", chosenAvatar[1]);
        saveSelectedCue();
    }
    /// <summary>
    /// Saves both players' cue choices.
    /// </summary>
    void saveSelectedCue()
    {
        PlayerPrefs.SetInt("selectedCue0", selectedCue[0]);
        PlayerPrefs.SetInt("selectedCue1", selectedCue[1]);
    }
    /// <summary>
    /// Adds the seconds since the last save. For example, with 100 already saved at Time.time
    /// 130.7, it adds 30 and records 130.
    /// </summary>
    void saveTotalTime()
    {
        totalTimePlayed = totalTimePlayed + (int)Mathf.Floor(Time.time - timeAlreadySaved);
        timeAlreadySaved = (int)Time.time;
        PlayerPrefs.SetInt("totalTimePlayed", totalTimePlayed);
        totalTimeFormated = formatTime(totalTimePlayed);
        // gcSubmitScore has an empty body; the board number is only an argument here.
        gcSubmitScore(totalTimePlayed, 2);
    }
    /// <summary>
    /// Saves the lifetime count of pieces pocketed by humans.
    /// </summary>
    void saveTotalBalls()
    {
        PlayerPrefs.SetInt("totalBallsPocketed", totalBallsPocketed);
        gcSubmitScore(totalBallsPocketed, 1);
    }

    /// <summary>
    /// Each Get call uses the current value as its default, so on a fresh install the random
    /// defaults from Start stay.
    /// </summary>
    void loadSavedData()
    {
        startupCounter = PlayerPrefs.GetInt("startupCounter", 0);
        startupCounter++;
        PlayerPrefs.SetInt("startupCounter", startupCounter);

        playerNames[0] = PlayerPrefs.GetString("playerNames0", playerNames[0]);
        playerNames[1] = PlayerPrefs.GetString("playerNames1", playerNames[1]);
        chosenAvatar[0] = PlayerPrefs.GetInt("chosenAvatar0", chosenAvatar[0]);
        chosenAvatar[1] = PlayerPrefs.GetInt("chosenAvatar1", chosenAvatar[1]);
        selectedCue[0] = PlayerPrefs.GetInt("selectedCue0", selectedCue[0]);
        selectedCue[1] = PlayerPrefs.GetInt("selectedCue1", selectedCue[1]);
        selectedStriker = PlayerPrefs.GetInt("selectedStriker", 0);
        // Control, hand and guide choices are saved as ints and cast back to their enums.
        controlMode[0] = (CONTROLS)PlayerPrefs.GetInt("controlMode0", 0);
        controlMode[1] = (CONTROLS)PlayerPrefs.GetInt("controlMode1", 0);
        handMode[0] = (HAND_MODE)PlayerPrefs.GetInt("handMode0", 0);
        handMode[1] = (HAND_MODE)PlayerPrefs.GetInt("handMode1", 0);
        soundEnabled = PlayerPrefs.GetInt("soundEnabled", 1) == 1 ? true : false;
        musicVol = PlayerPrefs.GetFloat("musicVol", 0.7f);
        sensitivityValue = PlayerPrefs.GetFloat("sensitivityValue", 1f);
        powderAmountVal = PlayerPrefs.GetFloat("powderAmountVal", 0f);
        // Default 1 is GUIDE_TYPE.MED.
        guideType = (GUIDE_TYPE)PlayerPrefs.GetInt("guideType", 1);
        selectedTable = PlayerPrefs.GetInt("selectedTable", 0);
        selectedPattern = PlayerPrefs.GetInt("selectedPattern", 0);
        // Every launch starts with the room option off.
        roomEnabled = false;

        totalGamesWonSinglePlayer = PlayerPrefs.GetInt("totalGamesWonSinglePlayer", 0);
        totalBallsPocketed = PlayerPrefs.GetInt("totalBallsPocketed", 0);
        totalTimePlayed = PlayerPrefs.GetInt("totalTimePlayed", 0);
        totalTimeFormated = formatTime(totalTimePlayed);
        totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed", 0);
        ttBestScore = PlayerPrefs.GetInt("ttBestScore", 0);

        // Only the presence of the key matters; once set, the first-run control picker is skipped.
        userSelControlDone = PlayerPrefs.HasKey("userSelControlDone");
        // Highest unlocked challenge level index, which also sets where the level list scrolls to.
        curChallengeLevel = PlayerPrefs.GetInt("curChallengeLevel", 0);
    }
    #endregion // Save_Load_DataFunctions

    /// <summary>
    /// Hides the main-menu button for this feature.
    /// </summary>
    void gameCenterInit()
    {
        // Game Center is disabled
        GameObject.Find("Canvas/MainMenu/GameCenterBtn").SetActive(false);
    }
    void gcSubmitScore(long score, int boardId)
    {
        // Game Center is disabled
    }
    void gcSubmitAchievement(int achievementID, double progressVal)
    {
        // Game Center is disabled
    }
    /// <summary>
    /// Back handling for the Escape key and the Help-screen tap. Each screen goes to its parent
    /// screen, and an open promo is closed first instead.
    /// </summary>
    public void backButtonFunctions()
    {
        if (newGamePromo.promoActive)
        {
            GameObject.Find("Canvas/MoreGames").GetComponent<newGamePromo>().onClickMoreGamesClose();
            return;
        }
        switch (curScreen)
        {
            case "Help":
                // When Help was opened before the toss (first match), leaving it schedules the
                // toss for 1 s later. Cancelling first stops a second pending toss.
                if (!tossDone)
                {
                    CancelInvoke("doToss");
                    Invoke("doToss", 1f);
                }
                if (bGamePaused)
                {
                    switchScreen("Pause");
                }
                else
                {
                    switchScreen("InGame");
                }
                break;
            case "MessageBox": // pressed in MessageBox
                messageBoxOnCancel();
                break;
            // Asks for confirmation; a "yes" invokes callbackCloseGame by name.
            case "MainMenu":
                messageBoxCancelYes("ARE YOU SURE YOU WANT TO CLOSE THE GAME?", string.Empty, "callbackCloseGame", new string[] { "CANCEL", "YES" });
                break;
            case "ModeTypeSelect":
                switchScreen("MainMenu");
                break;
            // Back only leaves the screen when neither name field has focus, so the key does not
            // exit while a name is being typed.
            case "EnterName":
                if (EventSystem.current.currentSelectedGameObject == null || (EventSystem.current.currentSelectedGameObject.name != "NamePlayer1" && EventSystem.current.currentSelectedGameObject.name != "NamePlayer2"))
                {
                    switchScreen("ModeTypeSelect");
                    gameNameIn();
                }
                break;
            case "EnterNameSolo":
                switchScreen("MainMenu");
                gameNameIn();
                break;
            case "SelectAvatar":
                if (modeType == MODE_TYPE.SOLO)
                {
                    switchScreen("EnterNameSolo");
                }
                else
                {
                    switchScreen("EnterName");
                }
                break;
            case "SelectCue":
                if (bGamePaused)
                {
                    switchScreen("Pause");
                }
                else if (modeType == MODE_TYPE.SOLO)
                {
                    switchScreen("EnterNameSolo");
                }
                else
                {
                    switchScreen("EnterName");
                }
                break;
            case "SelectStriker":
                if (bGamePaused)
                {
                    switchScreen("Pause");
                }
                else if (modeType == MODE_TYPE.SOLO)
                {
                    switchScreen("EnterNameSolo");
                }
                else
                {
                    switchScreen("EnterName");
                }
                break;
            case "Settings":
                // Settings are saved when leaving the screen, whichever screen comes next.
                saveSettings();
                if (bGamePaused)
                {
                    switchScreen("Pause");
                }
                else if (cameFromEnterNameToSettings)
                {
                    switchScreen("EnterName");
                    cameFromEnterNameToSettings = false;
                }
                else
                {
                    switchScreen("MainMenu");
                    gameNameIn();
                }

                // Hides the preview that goToSettings turned on.
                cameraRenderTextureUIObj.SetActive(false);
                break;
            case "About":
                switchScreen("MainMenu");
                break;
            // Back during play opens the pause screen.
            case "InGame":
                pauseGameFunction();
                break;
            case "Pause":
                // The unpause runs only after the transition animation has finished.
                switchScreen("InGame");
                doThisAfterAnim("pauseUnpauseGame");
                break;
            case "Stats":
                switchScreen("MainMenu");
                gameNameIn();
                break;
            // Both game-over screens go back to the main menu, saving play stats if the game was
            // not over.
            case "GameOver":
                quitToMainMenu();
                break;
            case "GameOverSolo":
                quitToMainMenu();
                break;
            case "SelectChallenge":
                switchScreen("MainMenu");
                gameNameIn();
                break;
            case "Rules":
                if (bGamePaused)
                {
                    switchScreen("Pause");
                }
                else
                {
                    switchScreen("MainMenu");
                    gameNameIn();
                }
                break;
        }
    }

    /// <summary>
    /// Replaces physics friction for the striker. Above 4 units/s it multiplies the velocity by
    /// 0.98 + powder each physics step, and below that by 0.94 + powder, zeroing it under 0.1. With
    /// powder 0, a speed of 10 becomes 9.8 on the next step.
    /// </summary>
    void FixedUpdate()
    {
        if (thisRigidbody.velocity.magnitude > 4f)
        {
            thisRigidbody.velocity *= 0.98f + powderAmountVal;
            // velocityOnHit is damped by the same factor, so it tracks the striker's speed until
            // the scripted contact.
            velocityOnHit *= 0.98f + powderAmountVal;
        }
        else if (thisRigidbody.velocity.magnitude > 0)
        {
            thisRigidbody.velocity *= 0.94f + powderAmountVal;
            velocityOnHit *= 0.94f + powderAmountVal;
            if (thisRigidbody.velocity.magnitude < BALL_STANDING_VEL)
            {
                thisRigidbody.velocity = Vector3.zero;
            }
        }

        if (thisRigidbody.velocity.magnitude > BALL_STANDING_VEL)
        {
            // Spins the striker mesh about world y at 0.6 degrees per unit of speed, at most 8
            // degrees per step, so it looks as if it is rolling.
            cueBallMeshTrans.Rotate(0, Mathf.Clamp(-thisRigidbody.velocity.magnitude * 0.6f, -8f, 8f), 0, Space.World);
        }

        // Scripted first contact. Once the striker is within 0.3 of its predicted contact
        // distance, the target piece gets speed velocityOnHit × |1 - angle/90| along
        // lastTargetVector. A head-on hit passes full speed, 45° passes half, and 90° passes none.
        if (checkFixedUpdateBallTouch && !firstBallTouched && !ballIsStanding && Vector3.Distance(thisTransform.position, cueBallPosOnHit) > cueBallToAimColRingDistanceOnHit - 0.3f)
        {
            checkFixedUpdateBallTouch = false;
            firstBallTouched = true;
            firstTargetBallToHit.GetComponent<Rigidbody>().velocity = lastTargetVector * (velocityOnHit * Mathf.Abs(1f - (angleOnHit / 90f)));

            // Break shot (first strike outside challenges). Every break piece except the one hit
            // is sent along the same direction at a quarter of the speed, and the queen is sent
            // along -x. The striker is made kinematic until setCueBallNonKinematicInvoke releases
            // it.
            if (gameMode != GAME_MODE.CHALLENGES && strikeCount == 1)
            {
                breakForceArray = breakForce8BallArray;
                for (i = 0; i < TOTAL_HOLES_COUNT; i++)
                {
                    // int.Parse(name) - 1 turns the piece's name into its array index, so the
                    // piece already hit is skipped.
                    if (breakForceArray[i] != int.Parse(firstTargetBallToHit.name) - 1 && ballsArray[breakForceArray[i]].activeSelf)
                    {
                        ballsRigidbodyArray[breakForceArray[i]].velocity = lastTargetVector * (velocityOnHit / 4f);
                    }
                }
                ballsRigidbodyArray[18].velocity = -Vector3.right * (velocityOnHit / 4f);
                thisRigidbody.isKinematic = true;
                Invoke("setCueBallNonKinematicInvoke", 0.001f);
            }
            // Hit volume grows with striker speed: speed / 30, clamped to 0.04..1.
            playSoundFX(ballsHitSound[Random.Range(0, ballsHitSound.Length)], Mathf.Clamp(thisRigidbody.velocity.magnitude / 30f, 0.04f, 1f));
            // Striker rebound. Above 15° it keeps angle/90 of its speed (half at 45°). At 15° or
            // less it keeps a fixed 0.24, so near head-on hits do not stop it dead.
            if (angleOnHit > 15f)
            {
                thisRigidbody.velocity = cueBallReboundVector * ((angleOnHit / 90f) * velocityOnHit);
            }
            else
            {
                thisRigidbody.velocity = cueBallReboundVector * (0.24f * velocityOnHit);
            }
            // Marks the contact as handled, so the rail snap in OnCollisionEnter does not also
            // move the striker.
            collidedWithSide = true;
        }
    }

    /// <summary>
    /// Ends the brief kinematic hold of the break and sends the striker off along its rebound
    /// direction at a fifth of velocityOnHit.
    /// </summary>
    void setCueBallNonKinematicInvoke()
    {
        thisRigidbody.isKinematic = false;
        thisRigidbody.velocity = cueBallReboundVector * velocityOnHit / 5f;
    }

    void Update()
    {
        // Runs every frame, before the pause check, so screen transitions still work while the
        // game is paused.
        updateMenuSystem();

        if (curScreen == "Help")
        {
            // On the Help screen any tap release acts like Back.
            if (Input.GetMouseButtonUp(0))
            {
                backButtonFunctions();
            }
        }
        else if (curScreen == "SelectStriker")
        {
            // Uses real-time delta so the selected striker preview keeps spinning even when the
            // time scale is 0.
            selectStrikerMeshTrans[selectedStriker].Rotate(Vector3.forward * deltaTimeCustom * 100f, Space.Self);
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            backButtonFunctions();
        }

        // Time.timeScale 0 does not stop Update, so this return is what halts gameplay input while
        // paused or after the game ends.
        if (bGamePaused || bGameOver)
        {
            return;
        }

        if (curScreen == "InGame")
        {
            // The flick and drag-cue handlers run only when the human may shoot. The set-power
            // control needs no per-frame work.
            if (!bBallInHand && ballIsStanding && !aiPlaying && tossDone && ballsReplaced)
            {
                switch (controlMode[(int)currentTurn])
                {
                    case CONTROLS.POWER_FLICK:
                        powerMeterPowerFlickUpdate();
                        break;
                    case CONTROLS.DRAG_CUE:
                        powerMeterUpdateDragCue();
                        break;
                }
            }

            if (tossDone && gameMode == GAME_MODE.TIME_TRIAL)
            {
                // Remaining time is the budget minus the seconds since the start. For example, a
                // budget of 240 + 5 earned with 100 s gone shows 145, "2:25".
                int tempInt = (int)(ttCurrentTime - (Time.time - ttGameStartTime));
                guiRightSideText.text = formatInGameTime(tempInt);
                if (tempInt <= 0f)
                {
                    // The game ends at once. The results screen follows when the notification
                    // ends.
                    bGameOver = true;
                    showNotification("Time's Up!", 3f);
                    scheduleGameCompleteAfterNotif = true;
                    return;
                }
            }

            // Stop check. The flag is set on trust and cleared if any active piece still moves.
            // Because hitTheBall is the only thing that clears the flag, onBallStand runs once per
            // stop.
            if (thisRigidbody.velocity.magnitude < BALL_STANDING_VEL && !ballIsStanding)
            {
                ballIsStanding = true;
                for (i = 0; i < TOTAL_BALLS_COUNT; i++)
                {
                    if (ballsArray[i].activeSelf)
                    {
                        if (ballsRigidbodyArray[i].velocity.magnitude > BALL_STANDING_VEL)
                        {
                            ballIsStanding = false;
                        }
                    }
                }
                if (ballIsStanding)
                {
                    onBallStand();
                }
            }

            // One finger: drag input for aiming, the camera, the rack and placement.
            if (Input.touchCount == 1)
            {
                touchDataMove = Input.GetTouch(0);
                switch (touchDataMove.phase)
                {
                    case TouchPhase.Began:
                        inputValues = Vector2.zero;
                        camEasingActive = false;
                        // During placement or while pieces move, drags always rotate. With
                        // drag-cue control they rotate only when no cue pull is in progress.
                        if (bBallInHand || !ballIsStanding)
                        {
                            camCanRotate = true;
                        }
                        else if (controlMode[(int)currentTurn] == CONTROLS.DRAG_CUE)
                        {
                            if (!controlDragDone)
                            {
                                camCanRotate = false;
                            }
                            else
                            {
                                camCanRotate = true;
                            }
                        }
                        break;
                    case TouchPhase.Moved:
                        if (camCanRotate)
                        {
                            // Finger speed in pixels per second, clamped to 1..1000 and divided by
                            // 120, so faster swipes turn further. For example, 600 px/s gives 5.
                            // Zero deltaTime can give NaN, which the next line skips.
                            touchSpeed = (Mathf.Clamp(touchDataMove.deltaPosition.magnitude / touchDataMove.deltaTime, 1f, 1000f) / 120f);
                            if (!float.IsNaN(touchSpeed))
                            {
                                // Delta / screenMul / 22 × speed, clamped to ±11, then times
                                // sensitivity. A 30-pixel move at 600 px/s on a 480-wide screen
                                // gives 30/22×5 ≈ 6.8.
                                inputValues.x = Mathf.Clamp(touchDataMove.deltaPosition.x / (screenMul) / touchDeviderPlatformWise * touchSpeed, -11f, 11f) * sensitivityValue;
                                inputValues.y = Mathf.Clamp(touchDataMove.deltaPosition.y / (screenMul) / touchDeviderPlatformWise * touchSpeed, -11f, 11f) * sensitivityValue;
                            }
                        }
                        break;
                    case TouchPhase.Stationary:
                        inputValues = Vector2.zero;
                        break;
                    case TouchPhase.Ended:
                        // A release keeps horizontal momentum only when the last input was above
                        // 0.5; vertical input always stops.
                        if (Mathf.Abs(inputValues.x) > 0.5f)
                        {
                            camEasingActive = true;
                        }
                        else
                        {
                            inputValues.x = 0;
                        }
                        inputValues.y = 0;
                        break;
                    case TouchPhase.Canceled:
                        inputValues = Vector2.zero;
                        break;
                }
            }
            else if (Input.touchCount == 2)
            {
                if (tossDone && !bBallInHand)
                {
                    touchDataZoom0 = Input.GetTouch(0);
                    touchDataZoom1 = Input.GetTouch(1);
                    Vector2 arrayPos0 = touchDataZoom0.position - touchDataZoom0.deltaPosition;
                    Vector2 arrayPos1 = touchDataZoom1.position - touchDataZoom1.deltaPosition;
                    float prevTouchDeltaMag = (arrayPos0 - arrayPos1).magnitude;
                    float touchDeltaMag = (touchDataZoom0.position - touchDataZoom1.position).magnitude;
                    camDistance = camDistance + ((prevTouchDeltaMag - touchDeltaMag) / (screenMul) / touchDeviderPlatformWise * 5f);
                    camDistance = Mathf.Clamp(camDistance, CAMERA_DISTANCE_MIN, CAMERA_DISTANCE_MAX);
                }
            }

            // easing for input.x in drag
            if (camEasingActive)
            {
                // Momentum decay: 0.951 per frame, stopped below 0.0001 or when the striker is
                // picked up.
                inputValues.x *= 0.951f;
                if (Mathf.Abs(inputValues.x) < 0.0001f || bBallInHand)
                {
                    inputValues.x = 0;
                    camEasingActive = false;
                }
            }

            // Before the first shot of a non-challenge rack, a press on the rack trigger lets
            // drags spin the whole rack about world y.
            if (strikeCount == 0 && gameMode != GAME_MODE.CHALLENGES)
            {
                if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out lineHit, 100f, rackRotateTouchTriggerLayer) && lineHit.collider.name == rackRotateTouchTriggerObj.name)
                {
                    bRotatingRack = true;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    bRotatingRack = false;
                }
                if (bRotatingRack)
                {
                    ballsParentTrans.Rotate(0, inputValues.x + inputValues.y, 0, Space.World);
                }
            }

            // While everything is stopped, pressing on the striker's touch trigger picks it up.
            // Cue and guide hide, the indicator shows, and the striker rises by 0.8; release puts
            // it back.
            if (ballIsStanding)
            {
                if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out lineHit, 100f, golaTouchTriggerLayerMask) && lineHit.collider.name == "golaTouchTrigger")
                {
                    bBallInHand = true;
                    toggleSelectedCue(false);
                    showGuideWithType(GUIDE_TYPE.NO);
                    ballInHandIndicatorObj.SetActive(true);
                    strikerVerticalAnimTarget = strikerVerticalAnimTopVal;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (bBallInHand)
                    {
                        bBallInHand = false;
                        toggleSelectedCue(true);
                        showGuideWithType(guideType);
                        ballInHandIndicatorObj.SetActive(false);
                        strikerVerticalAnimTarget = 0f;
                    }
                }
            }

            if (bBallInHand)
            {
                if (!aiPlaying)
                {
                    // Placement move: drag x along the cue's right and y along its forward, both
                    // divided by 4, then limitBallInHand clamps the position.
                    thisTransform.position += (((inputValues.x * cueParentObjTransform.right) + (inputValues.y * cueParentObjTransform.forward)) / 4f);
                    limitBallInHand();

                    ballInHandIndicatorTrans.position = new Vector3(thisTransform.position.x, ballInHandIndicatorTrans.position.y, thisTransform.position.z);
                    ballInHandIndicatorTrans.localScale = new Vector3(Mathf.PingPong(Time.time * 3f, 1.8f) + 4.5f, 1f, Mathf.PingPong(Time.time * 3f, 1.8f) + 4.5f);
                }
            }
            else
            {
                if (!bRotatingRack)
                {
                    if (tossDone)
                    {
                        // Aim yaw changes only after the toss; the shown yaw eases toward the
                        // accumulated target over 0.05 s.
                        inputToRotTarget.x += inputValues.x;
                        inputToRotValue.x = Mathf.SmoothDampAngle(inputToRotValue.x, inputToRotTarget.x, ref inputToRotVel.x, 0.05f);

                        // Vertical drags pitch the camera only when they are more than four times
                        // the horizontal part, so diagonal drags mostly turn the aim.
                        if (Mathf.Abs(inputValues.y) > Mathf.Abs(inputValues.x) * 4f)
                        {
                            inputToRotValue.y -= inputValues.y; // up down camera rotation
                        }
                    }
                    // Tilts the cue by the angle from its backward axis to a point 0.44 above
                    // whatever lies behind the striker.
                    if (ballIsStanding && Physics.SphereCast(cueParentObjTransform.position, 0.11f, -cueParentObjTransform.forward, out lineHit, 100, ballLineLayerMask))
                    {
                        cueRotTargetY = Vector3.Angle(-cueParentObjTransform.forward, (lineHit.point + new Vector3(0, 0.44f, 0)) - cueParentObjTransform.position);
                    }
                    cueRotValueY = Mathf.SmoothDampAngle(cueRotValueY, cueRotTargetY, ref cueRotVelY, 0.07f);
                    cueObjectTransform.localEulerAngles = new Vector3(cueRotValueY, cueObjectTransform.localEulerAngles.y, cueObjectTransform.localEulerAngles.z);
                    // Pulls the cue back 0.6 + 3.5 × cueDistance units, so full power sits it 4.1
                    // units behind.
                    cueGroupTransform.localPosition = new Vector3(0, 0f, -(0.6f + (cueDistance * 3.5f)));

                    // Only human turns write the cue yaw from input; the AI sets cueRotValueX
                    // itself.
                    if (!aiPlaying)
                    {
                        cueRotValueX = inputToRotValue.x;
                        cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);
                    }

                    inputToRotValue.y = Mathf.Clamp(inputToRotValue.y, CAMERA_Y_MIN, CAMERA_Y_MAX);

                    camParentRotValueY = Mathf.SmoothDampAngle(camParentRotValueY, inputToRotValue.y, ref camParentRotVelY, 0.2f);
                    camParentRotation = Quaternion.Euler(camParentRotValueY, inputToRotValue.x, 0.0f);

                    camParentObjInGameTransform.rotation = camParentRotation;
                    cameraFreeViewParentObjTransform.rotation = camParentRotation;
                    // Slides the free-view parent along z with the yaw: PingPong(yaw, 180) - 90,
                    // divided by 4.5, gives -20 at yaw 0, 0 at 90 and 20 at 180.
                    Vector3 tempPos = new Vector3(cameraFreeViewParentObjTransform.position.x, cameraFreeViewParentObjTransform.position.y, (Mathf.PingPong(inputToRotValue.x, 180) - 90) / 4.5f);
                    cameraFreeViewParentObjTransform.position = tempPos;
                }
            }

            // The guide is recomputed each frame while pieces stand. Its outputs also feed
            // hitTheBall and the AI, even with the guide hidden.
            if (ballIsStanding)
            {
                updateGuide();
            }

            // The striker mesh eases back onto its parent; onBallStand detaches and reattaches it
            // so this eases it from its old spot.
            cueBallMeshTrans.localPosition = Vector3.SmoothDamp(cueBallMeshTrans.localPosition, Vector3.zero, ref cueBallMeshAnimVel, 0.2f);
            strikerParentTrans.SetLocalPositionY(
                Mathf.SmoothDamp(strikerParentTrans.localPosition.y, strikerVerticalAnimTarget, ref strikerVerticalAnimVel, 0.11f));
            if (strikerParentTrans.localPosition.y > 0.001f)
            {
                // The shadow fades as the striker rises: alpha 0.6 minus half the height, so 0.2
                // at the full lift of 0.8.
                cueBallShadowRenderer.sharedMaterial.color = new Color(0f, 0f, 0f, 0.6f - (strikerParentTrans.localPosition.y / 2f));
            }
            if (!strikerPlaceble)
            {
                // Error marker pulse: scale runs between 1.5 and 3 at ten radians per second.
                golaErrorScaleVal = 1.5f + (Mathf.Sin(Time.time * 10f) + 1f) * 0.75f;
                golaErrorTrans.localScale = new Vector3(golaErrorScaleVal, golaErrorScaleVal, 1f);
            }
        }

        // Cue stick animation. Under the cue group it eases into the hand pose; under the holding
        // rotator it slides to 6 units forward and is hidden once within 1 unit.
        if (cueSetPosTransform.parent == cueGroupTransform)
        {
            cueSetPosTransform.localPosition = Vector3.SmoothDamp(cueSetPosTransform.localPosition, Vector3.zero, ref cueSetPosAnimVel, 0.3f);
            Vector3 locEulAng = cueSetPosTransform.localEulerAngles;
            if (cueSetPosTransform.localEulerAngles.x > 0.0001f)
            {
                // Each Euler angle eases toward just above 0 and stops easing once at or below
                // 0.0001. SmoothDampAngle takes the short way, so 359 moves up to 360.
                locEulAng.x = Mathf.SmoothDampAngle(cueSetPosTransform.localEulerAngles.x, 0.00001f, ref cueSetPosRotAnimVel.x, 0.15f);
            }
            if (cueSetPosTransform.localEulerAngles.y > 0.0001f)
            {
                locEulAng.y = Mathf.SmoothDampAngle(cueSetPosTransform.localEulerAngles.y, 0.00001f, ref cueSetPosRotAnimVel.y, 0.15f);
            }
            if (cueSetPosTransform.localEulerAngles.z > 0.0001f)
            {
                locEulAng.z = Mathf.SmoothDampAngle(cueSetPosTransform.localEulerAngles.z, 0.00001f, ref cueSetPosRotAnimVel.z, 0.15f);
            }
            cueSetPosTransform.localEulerAngles = locEulAng;
        }
        else if (cueSetPosTransform.parent == cueSetPosHoldingRotatorTrans)
        {
            cueSetPosTransform.localPosition = Vector3.SmoothDamp(cueSetPosTransform.localPosition, new Vector3(0, 0, 6), ref cueSetPosAnimVel, 0.4f);
            float tempFloatI = Vector3.Distance(cueSetPosTransform.localPosition, new Vector3(0, 0, 6));
            // Rotation starts easing only once the stick is within 10 units of its parking spot.
            if (tempFloatI < 10f)
            {
                Vector3 locEulAng = cueSetPosTransform.localEulerAngles;
                if (cueSetPosTransform.localEulerAngles.x > 0.0001f)
                {
                    locEulAng.x = Mathf.SmoothDampAngle(cueSetPosTransform.localEulerAngles.x, 0.00001f, ref cueSetPosRotAnimVel.x, 0.3f);
                }
                if (cueSetPosTransform.localEulerAngles.y > 0.0001f)
                {
                    locEulAng.y = Mathf.SmoothDampAngle(cueSetPosTransform.localEulerAngles.y, 0.00001f, ref cueSetPosRotAnimVel.y, 0.3f);
                }
                if (cueSetPosTransform.localEulerAngles.z > 0.0001f)
                {
                    locEulAng.z = Mathf.SmoothDampAngle(cueSetPosTransform.localEulerAngles.z, 0.00001f, ref cueSetPosRotAnimVel.z, 0.3f);
                }
                cueSetPosTransform.localEulerAngles = locEulAng;
            }
            if (tempFloatI < 1f)
            {
                if (cuesObjArray[selectedCue[(int)currentTurn]].activeSelf)
                {
                    cuesObjArray[selectedCue[(int)currentTurn]].SetActive(false);
                    cueShadowMesh.SetActive(false);
                }
            }
        }

        // The shadow sits behind the striker by the pull-back plus the stick's current distance
        // from its hand position.
        cueShadowTransform.localPosition = new Vector3(cueShadowTransform.localPosition.x, cueShadowTransform.localPosition.y,
            (-cueDistance * 3.5f) + (-Vector3.Distance(cueGroupTransform.position, cueSetPosTransform.position)));
        // The shadow's length is the distance to the table side behind the striker plus 1, clamped
        // to 1..21.8.
        if (Physics.Raycast(cueParentObjTransform.position, -cueParentObjTransform.forward, out lineHit, 100, tableSideLayerMask))
        {
            cueShadowTransform.localScale = new Vector3(cueShadowTransform.localScale.x, cueShadowTransform.localScale.y,
                Mathf.Clamp(lineHit.distance + 1f, 1f, 21.8f));
        }

        // Each camera parent has its own follow speed. Which branch runs depends only on where
        // cameraSwitchMode or resetCueAndCamDirection last parented the camera.
        if (cameraObjTransform.parent == camParentObjMainMenuTransform)
        {
            cameraObjTransform.localPosition = Vector3.SmoothDamp(cameraObjTransform.localPosition, Vector3.zero, ref camLocalPosVel, 0.8f);
            setCameraLocalRotSmooth(0.4f);

            if (Time.timeSinceLevelLoad > 1.5f)
            {
                // Idle sway of the menu camera: cosVal = 1.3 sin(t) and sinVal = 1.3 cos(t) ×
                // cosVal. It starts 1.5 s after load.
                float cosVal = (Mathf.Sin(cameraAnimSpeed) * 1.3f);
                float sinVal = (Mathf.Cos(cameraAnimSpeed) * 1.3f) * cosVal;
                camParentObjMainMenuTransform.eulerAngles = new Vector3(32f + cosVal, 317f + sinVal, sinVal);
                camParentObjMainMenuTransform.position = new Vector3(35f + cosVal, 26f, -23f + (sinVal * 1.8f));
                cameraAnimSpeed = cameraAnimSpeed + 0.18f * Time.deltaTime;
            }
        }
        else if (cameraObjTransform.parent == cameraAiParentObjTransform)
        {
            cameraObjTransform.localPosition = Vector3.SmoothDamp(cameraObjTransform.localPosition, Vector3.zero, ref camLocalPosVel, 0.3f);
            setCameraLocalRotSmooth(0.3f);
        }
        else if (cameraObjTransform.parent == camParentObjInGameTransform)
        {
            // Skips the move if either input is NaN, so the camera position never becomes NaN.
            if (!float.IsNaN(camDistance) && !float.IsNaN(camParentRotValueY))
            {
                // At camDistance 15 and pitch 50, the camera sits about 29.7 units behind its
                // parent.
                cameraObjTransform.localPosition = Vector3.SmoothDamp(cameraObjTransform.localPosition,
                    new Vector3(0, 3.5f, -(camDistance + (camParentRotValueY / 3.4f))), ref camLocalPosVel, 0.3f);
            }
            setCameraLocalRotSmooth(0.3f);
            if (!bGameOver)
            {
                // The camera parent follows the AI's baseline on AI turns, the striker when
                // everything stands, and the shot's start point while pieces move.
                if (aiPlaying)
                {
                    camParentObjInGameTransform.position = Vector3.SmoothDamp(camParentObjInGameTransform.position, CUEBALL_START_POS, ref camParentPosVel, 0.3f);
                }
                else if (ballIsStanding && !cueBallPotted)
                {
                    camParentObjInGameTransform.position = Vector3.SmoothDamp(camParentObjInGameTransform.position, thisTransform.position, ref camParentPosVel, 0.3f);
                }
                else
                {
                    camParentObjInGameTransform.position = Vector3.SmoothDamp(camParentObjInGameTransform.position, cueBallPosOnHit, ref camParentPosVel, 0.3f);
                }
            }
        }
        else if (cameraObjTransform.parent == cameraTopParentObjTransform)
        {
            cameraObjTransform.localPosition = Vector3.SmoothDamp(cameraObjTransform.localPosition, Vector3.zero, ref camLocalPosVel, 0.2f);
            setCameraLocalRotSmooth(0.2f);
        }
        else if (cameraObjTransform.parent == cameraFreeViewParentObjTransform)
        {
            cameraObjTransform.localPosition = Vector3.SmoothDamp(cameraObjTransform.localPosition, new Vector3(0, 2, -camDistance), ref camLocalPosVel, 0.3f);
            setCameraLocalRotSmooth(0.4f);
        }
    }

    /// <summary>
    /// Eases each local Euler angle of the camera toward zero over timeVal, so after a re-parent it
    /// lines up with its new parent.
    /// </summary>
    void setCameraLocalRotSmooth(float timeVal)
    {
        Vector3 locEulAng = cameraObjTransform.localEulerAngles;
        if (cameraObjTransform.localEulerAngles.x > 0.0001f)
        {
            locEulAng.x = Mathf.SmoothDampAngle(cameraObjTransform.localEulerAngles.x, 0.00001f, ref camLocalRotVel.x, timeVal);
        }
        if (cameraObjTransform.localEulerAngles.y > 0.0001f)
        {
            locEulAng.y = Mathf.SmoothDampAngle(cameraObjTransform.localEulerAngles.y, 0.00001f, ref camLocalRotVel.y, timeVal);
        }
        if (cameraObjTransform.localEulerAngles.z > 0.0001f)
        {
            locEulAng.z = Mathf.SmoothDampAngle(cameraObjTransform.localEulerAngles.z, 0.00001f, ref camLocalRotVel.z, timeVal);
        }
        cameraObjTransform.localEulerAngles = locEulAng;
    }

    /// <summary>
    /// Applies the rules once per stop, in this order: reset a pocketed striker, classic win, turn
    /// switch and penalty, solo rack completion, time-trial multiplier, reposition, then show
    /// controls or start the AI. cueBallPotted is cleared last.
    /// </summary>
    void onBallStand()
    {
        if (bGameOver)
        {
            return;
        }

        turnSwitchedJustNowCheck = false;
        alertOptionalTextPrefix = string.Empty;

        if (cueBallPotted)
        {
            thisTransform.position = CUEBALL_START_POS;
            thisRigidbody.velocity = Vector3.zero;
            // A pocketed striker goes back to player 1's baseline with its position frozen.
            thisRigidbody.constraints |= RigidbodyConstraints.FreezePosition;
        }

        // The striker becomes a trigger while it is placed and aimed, so touching pieces are
        // reported to OnTriggerEnter instead of being pushed. hitTheBall makes it solid again.
        thisColliderComp.isTrigger = true;
        if (tossDone && modeType != MODE_TYPE.SOLO)
        {
            guiBallDisplayObj.SetActive(true);
        }

        if (gameMode == GAME_MODE.CLASSIC)
        {
            // Classic ends when either colour reaches 9. If the queen is still on board, the
            // player who just shot loses; otherwise the owner of the finished colour wins. For
            // example, player 1 pots the last white with the queen on board, so the winner is 1.
            if (ballsPottedArray[0] == 9 || ballsPottedArray[1] == 9)
            {
                if (ballsPottedArray[0] == 9)
                {
                    if (curQueenState == QUEEN_STATE.ON_BOARD)
                    {
                        gameWinner = ((int)currentTurn == 0 ? 1 : 0);
                    }
                    else
                    {
                        gameWinner = 0;
                    }
                }
                else if (ballsPottedArray[1] == 9)
                {
                    if (curQueenState == QUEEN_STATE.ON_BOARD)
                    {
                        gameWinner = ((int)currentTurn == 0 ? 1 : 0);
                    }
                    else
                    {
                        gameWinner = 1;
                    }
                }
                showNotification("Game Completed", 3f);
                scheduleGameCompleteAfterNotif = true;
                return;
            }
        }

        if (gameMode == GAME_MODE.CLASSIC)
        {
            // The turn passes when no own piece was pocketed or the striker went in.
            if (!ballPottedInThisTurn || cueBallPotted)
            {
                // Penalty for a pocketed striker: the first pocketed piece of the shooter's block
                // (0..8 for player 1, 9..17 for player 2) goes back, and the count drops by one.
                if (cueBallPotted && ballsPottedArray[(int)currentTurn] > 0)
                {
                    int tempLoopFrom = (int)currentTurn * 9;
                    for (i = tempLoopFrom; i < tempLoopFrom + 9; i++)
                    {
                        if (!ballsArray[i].activeSelf)
                        {
                            ballsPottedArray[(int)currentTurn]--;
                            returnPieceToBoard(i);
                            break;
                        }
                    }
                }
                turnSwitchedJustNowCheck = true;
                if ((int)currentTurn == 0)
                {
                    currentTurn = TURN.PLAYER_2;
                }
                else
                {
                    currentTurn = TURN.PLAYER_1;
                }
                // Against the AI, the turn message is shown only when the human is next.
                if (modeType != MODE_TYPE.SINGLE_PLAYER || (int)currentTurn == 0)
                {
                    showNotification(playerNames[(int)currentTurn] + " to Play", 3f);
                    switchControls();
                }

                if (modeType == MODE_TYPE.SINGLE_PLAYER && currentTurn == TURN.PLAYER_2)
                {
                    aiBallsPottedInThisTurn = 0;
                }

                // A queen still waiting for cover when the turn passes goes back on the board.
                if (curQueenState == QUEEN_STATE.WAIT_COVER)
                {
                    curQueenState = QUEEN_STATE.ON_BOARD;
                    returnPieceToBoard(18);
                }
            }
        }
        // All 19 pieces are down. Time trial lays out the next rack at once; practice asks first.
        if (modeType == MODE_TYPE.SOLO && ballsPottedCount == TOTAL_BALLS_COUNT)
        {
            if (gameMode == GAME_MODE.TIME_TRIAL)
            {
                ttCurrentRackNum++;
                soloModesNextRack();
            }
            else if (gameMode == GAME_MODE.PRACTICE)
            {
                practiceCurRackNum++;
                messageBoxCancelYes("YOU COMPLETED THE PRACTICE RACK.\nDO YOU WANT TO PLAY AGAIN?", "callbackQuit", "soloModesNextRack", new string[] { "NO", "YES" });
            }
        }

        if (gameMode == GAME_MODE.TIME_TRIAL)
        {
            // Runs after a turn with no pot. A streak of 2 or more adds half the streak, a streak
            // of 1 adds 0.5, and no streak takes 0.5 off, but not below 1. For example, 1 with a
            // streak of 3 becomes 2.5.
            if (!ballPottedInThisTurn)
            {
                float tempFloatI;
                if (ttBackToBackPots > 1)
                {
                    tempFloatI = ttBackToBackPots;
                    ttScoreMultiplier = ttScoreMultiplier + tempFloatI / 2;
                }
                else if (ttBackToBackPots > 0)
                {
                    ttScoreMultiplier = ttScoreMultiplier + 0.5f;
                }
                else
                {
                    ttScoreMultiplier = ttScoreMultiplier - 0.5f;
                    if (ttScoreMultiplier < 1f)
                    {
                        ttScoreMultiplier = 1f;
                    }
                }
                ttBackToBackPots = 0;
                for (i = 0; i < 6; i++)
                {
                    ttBallsDisplayImgs[i].sprite = guiBallsTex[guiBallsTex.Length - 1];
                }
            }
            // A streak of six or more pays out right away and resets the row.
            if (ttBackToBackPots > 5)
            {
                float tempFloatI;
                tempFloatI = ttBackToBackPots;
                ttScoreMultiplier = ttScoreMultiplier + tempFloatI / 2;
                ttBackToBackPots = 0;
                for (i = 0; i < 6; i++)
                {
                    ttBallsDisplayImgs[i].sprite = guiBallsTex[guiBallsTex.Length - 1];
                }
            }
            // Floors to one decimal, so 2.57 becomes 2.5.
            ttScoreMultiplier = Mathf.Floor(ttScoreMultiplier * 10f) / 10f;
            guiScoreMultiplierText.text = "x" + ttScoreMultiplier;
        }

        // After the first shot, the striker moves to the shooter's baseline. The mesh is detached
        // first, so it stays where it was and Update eases it across.
        if (strikeCount > 0)
        {
            cueBallMeshTrans.parent = null;
            if ((int)currentTurn == 0)
            {
                thisTransform.position = new Vector3(CUEBALL_START_POS.x, CUEBALL_START_POS.y, CUEBALL_START_POS.z);
            }
            else
            {
                thisTransform.position = new Vector3(-CUEBALL_START_POS.x, CUEBALL_START_POS.y, -CUEBALL_START_POS.z);
            }
            cueBallMeshTrans.parent = thisTransform;
        }
        cueParentObjTransform.position = thisTransform.position;
        // In two-player mode the cue and camera turn to face the new shooter.
        if (modeType == MODE_TYPE.TWO_PLAYER && turnSwitchedJustNowCheck)
        {
            resetCueAndCamDirection();
        }
        if (!bBallInHand && tossDone)
        {
            if (modeType != MODE_TYPE.SINGLE_PLAYER || (int)currentTurn == 0)
            {
                showGuideWithType(guideType);
                toggleSelectedCue(true);
                showPowerMeter(true);
            }
            // With cheats on, the guide also shows on the AI's turn.
            if (CHEAT_ENABLED)
            {
                showGuideWithType(guideType);
            }
            thisRigidbody.velocity = Vector3.zero;
        }

        // The AI's turn keeps the screen awake, starts the AI and lifts the striker. The human's
        // turn restores the sleep setting and the camera.
        if (tossDone && modeType == MODE_TYPE.SINGLE_PLAYER)
        {
            if (currentTurn == TURN.PLAYER_2)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                aiStart();

                strikerVerticalAnimTarget = strikerVerticalAnimTopVal;
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;

                aiPlaying = false;
                if (!bBallInHand)
                {
                    cameraSwitchMode(cameraMode);
                }
            }
        }

        cueBallPotted = false;
    }

    /// <summary>
    /// Keeps a hand-placed striker on the shooter's baseline. Both z tests assign the same value,
    /// so z is pinned at -9.5 (player 1) or 9.5 (player 2), and x is clamped to ±8.4. Any velocity
    /// is zeroed.
    /// </summary>
    void limitBallInHand()
    {
        Vector3 tempVec = thisTransform.position;
        float tempFloatI = -9.5f * ((int)currentTurn == 0 ? 1 : -1);
        if (tempVec.z > tempFloatI)
        {
            tempVec.z = tempFloatI;
        }
        if (tempVec.z < tempFloatI)
        {
            tempVec.z = tempFloatI;
        }
        if (tempVec.x > 8.4f)
        {
            tempVec.x = 8.4f;
        }
        if (tempVec.x < -8.4f)
        {
            tempVec.x = -8.4f;
        }
        thisTransform.position = tempVec;
        cueParentObjTransform.position = thisTransform.position;
        if (thisRigidbody.velocity.magnitude > 0f)
        {
            thisRigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Interpolates each of the sixteen matrix elements separately with Mathf.Lerp.
    /// </summary>
    Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
    {
        Matrix4x4 tempMat;
        tempMat = new Matrix4x4();
        int i;
        for (i = 0; i < 16; i++)
        {
            tempMat[i] = Mathf.Lerp(from[i], to[i], time);
        }
        return tempMat;
    }

    /// <summary>
    /// Blends the camera's projection from src to dest over duration seconds of scaled time, one
    /// step per frame, then sets dest exactly.
    /// </summary>
    IEnumerator LerpFromTo(Matrix4x4 src, Matrix4x4 dest, float duration)
    {
        float startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            Camera.main.projectionMatrix = MatrixLerp(src, dest, (Time.time - startTime) / duration);
            yield return 1;
        }
        Camera.main.projectionMatrix = dest;
    }
    /// <summary>
    /// StopAllCoroutines ends any blend in progress, and any other coroutine on this component,
    /// before the new blend starts.
    /// </summary>
    Coroutine BlendToMatrix(Matrix4x4 targetMatrix, float duration)
    {
        StopAllCoroutines();
        return StartCoroutine(LerpFromTo(Camera.main.projectionMatrix, targetMatrix, duration));
    }

    #region Power Meter & Input
    /// <summary>
    /// While the set-power control is held, the percentage label is shown and drags do not rotate
    /// the aim.
    /// </summary>
    public void setPowerOnPointerDown()
    {
        showPowerValDisplay(true);
        camCanRotate = false;
    }
    public void setPowerOnPointerUp()
    {
        showPowerValDisplay(false);
        camCanRotate = true;
    }
    /// <summary>
    /// Takes a slider value of 0..1. It shows it as a percentage (0.55 gives "55%"), pulls the cue
    /// back to match, and fills the meter.
    /// </summary>
    public void setStrikePowerVal_SetPower(float val)
    {
        strikePowerVal = val;
        powerValDisplayText.text = (int)(100f * strikePowerVal) + "%";
        cueDistance = strikePowerVal;
        setPowerFillImgComp.fillAmount = strikePowerVal;
    }
    /// <summary>
    /// The set-power shot is scaled by 1.4, so 0.55 on the slider launches at 0.77.
    /// </summary>
    public void setPowerOnStrikeBtn()
    {
        hitTheBall(strikePowerVal * 1.4f);
    }

    public void powerFlickOnPointerDown()
    {
        camCanRotate = false;
    }
    /// <summary>
    /// A flick release fires only if the slider is back below half its peak. With a peak of 0.8,
    /// releasing at 0.3 fires at 0.8; releasing at 0.5 cancels. Either way everything resets.
    /// </summary>
    public void powerFlickOnPointerUp()
    {
        if (strikePowerVal > 0f && controlPowerFlickSliderVal < strikePowerVal / 2)
        {
            hitTheBall(strikePowerVal);
        }
        controlPowerFlickSliderVal = 0f;
        strikePowerVal = 0f;
        cueDistance = 0f;
        powerFlickSliderObj.value = 0f;
        camCanRotate = true;
    }
    /// <summary>
    /// Tracks the peak of the flick. Sliding all the way back to exactly 0 fires at once at the
    /// peak.
    /// </summary>
    public void setStrikePowerVal_PowerFlick(float val)
    {
        controlPowerFlickSliderVal = val;
        if (controlPowerFlickSliderVal > strikePowerVal)
        {
            strikePowerVal = controlPowerFlickSliderVal;
        }
        if (strikePowerVal > 0f && controlPowerFlickSliderVal == 0)
        {
            hitTheBall(strikePowerVal);
            controlPowerFlickSliderVal = 0f;
            strikePowerVal = 0f;
        }
        cueDistance = controlPowerFlickSliderVal;
    }

    /// <summary>
    /// The flick help hand loops: PingPong(t × 1.4, 1.5) - 0.5 runs from -0.5 to 1. The hand is
    /// hidden for the negative part and slides 250 units per unit otherwise.
    /// </summary>
    void powerMeterPowerFlickUpdate()
    {
        if (showPowerFlickHelpHand)
        {
            helpHandPos = Mathf.PingPong(Time.time * 1.4f, 1.5f) - 0.5f;
            if (helpHandPos > 0f)
            {
                if (!helpHandPowerFlickRectTrans.gameObject.activeSelf)
                {
                    helpHandPowerFlickRectTrans.gameObject.SetActive(true);
                }
                helpHandPowerFlickRectTrans.anchoredPosition = new Vector2(0f, -40f - helpHandPos * 250f);
            }
            else if (helpHandPowerFlickRectTrans.gameObject.activeSelf)
            {
                helpHandPowerFlickRectTrans.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Drag-cue control. Pressing on the cue starts a pull, pulling down sets power, and moving
    /// back up or releasing fires. The help hand tracks an animated point on the cue.
    /// </summary>
    void powerMeterUpdateDragCue()
    {
        if (showDragCueHelpHand)
        {
            helpHandPos = Mathf.PingPong(Time.time * 1.4f, 1.5f) - 0.5f;
            if (helpHandPos > 0f)
            {
                if (!helpHandDragCueRectTrans.gameObject.activeSelf)
                {
                    helpHandDragCueRectTrans.gameObject.SetActive(true);
                }
                cueHelpHandAnimTrans.localPosition = new Vector3(0, 0, -2f - helpHandPos * 6f);
                Vector3 tempPos = Camera.main.WorldToViewportPoint(cueHelpHandAnimTrans.position);
                // Viewport coordinates times the canvas size give the anchored position, which
                // assumes the hand is anchored at the canvas's lower-left corner.
                helpHandDragCueRectTrans.anchoredPosition = new Vector2(tempPos.x * canvasSize.width, tempPos.y * canvasSize.height);
            }
            else if (helpHandDragCueRectTrans.gameObject.activeSelf)
            {
                helpHandDragCueRectTrans.gameObject.SetActive(false);
            }
        }
        // A second finger cancels a pull in progress without shooting.
        if (Input.touchCount > 1)
        {
            if (!controlDragDone)
            {
                settingPowerNow = false;
                controlDragDone = true;
                strikePowerVal = 0f;
                cueDistance = 0f;
                showPowerValDisplay(false);
            }
            return;
        }
        // A pull starts only when the press lands on the collider named "cueObj".
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out lineHit, 100, cueLayerMask) && lineHit.collider.name == "cueObj")
        {
            settingPowerNow = true;
            controlDragTapStartPos = Input.mousePosition;
            controlDragDone = false;
            showPowerValDisplay(true);
        }
        if (Input.GetMouseButtonUp(0))
        {
            settingPowerNow = false;
            controlDragDone = true;
            showPowerValDisplay(false);

            // A release fires if the slider fell below a third of its peak. Power is divided by 1
            // plus the seconds (at most 1) since it first dropped. For example, a peak of 0.9
            // released 0.5 s later fires at 0.6.
            if (strikePowerVal > 0f && controlDragSliderVal < strikePowerVal / 3)
            {
                strikePowerVal = strikePowerVal / (1f + Mathf.Clamp(Time.timeSinceLevelLoad - controlDragShotStartTime, 0f, 1f) / 1f);
                hitTheBall(strikePowerVal);
            }
            controlDragShotStartTime = 0f;
            controlDragSliderVal = 0f;
            strikePowerVal = 0f;
            cueDistance = 0f;
        }

        if (settingPowerNow)
        {
            // A pull of 50 reference pixels (50 × screenMul real pixels) below the start point
            // gives full power.
            controlDragSliderVal = Mathf.Clamp((controlDragTapStartPos.y - Input.mousePosition.y) / (50f * screenMul), 0f, 1f);
            if (controlDragSliderVal > strikePowerVal)
            {
                strikePowerVal = controlDragSliderVal;
            }
            // The power-loss timer starts on the first frame the slider falls below its peak.
            if (controlDragSliderVal < strikePowerVal && controlDragShotStartTime == 0f)
            {
                controlDragShotStartTime = Time.timeSinceLevelLoad;
            }

            // Dragging back to the start fires immediately, with the same time reduction.
            if (strikePowerVal > 0f && controlDragSliderVal == 0)
            {
                settingPowerNow = false;
                showPowerValDisplay(false);
                strikePowerVal = strikePowerVal / (1f + Mathf.Clamp(Time.timeSinceLevelLoad - controlDragShotStartTime, 0f, 1f) / 1f);
                hitTheBall(strikePowerVal);
                controlDragShotStartTime = 0f;
                controlDragSliderVal = 0f;
                strikePowerVal = 0f;
            }
            powerValDisplayText.text = (int)(100f * strikePowerVal) + "%";
            cueDistance = controlDragSliderVal;
        }
    }

    /// <summary>
    /// Sets the starting power for the current shooter. Set-power starts at 0.95 on the break and
    /// 0.55 otherwise; the other controls start at 0. The cue pull-back is matched.
    /// </summary>
    void setInitialStrikePower()
    {
        switch (controlMode[(int)currentTurn])
        {
            case CONTROLS.SET_POWER:
                if (strikeCount == 0)
                {
                    strikePowerVal = 0.95f;
                }
                else
                {
                    strikePowerVal = 0.55f;
                }
                setPowerSliderObj.value = strikePowerVal;
                break;
            case CONTROLS.POWER_FLICK:
            case CONTROLS.DRAG_CUE:
                strikePowerVal = 0;
                break;
        }
        cueDistance = strikePowerVal;
    }

    /// <summary>
    /// The meter's animator slides it in when the target is 0 and out when it is 1. Hiding also
    /// hides the help hand of the current control.
    /// </summary>
    void showPowerMeter(bool val)
    {
        if (val)
        {
            uiAnimatorPowerMeter.animTarget = 0f;
            camCanRotate = true;
        }
        else
        {
            uiAnimatorPowerMeter.animTarget = 1f;
            if (controlMode[(int)currentTurn] == CONTROLS.DRAG_CUE)
            {
                helpHandDragCueRectTrans.gameObject.SetActive(false);
            }
            else if (controlMode[(int)currentTurn] == CONTROLS.POWER_FLICK)
            {
                helpHandPowerFlickRectTrans.gameObject.SetActive(false);
            }
        }
    }
    void showPowerValDisplay(bool val)
    {
        powerValDisplayObj.SetActive(val);
    }

    /// <summary>
    /// Lays out the controls for the current shooter. It sets the starting power, mirrors the
    /// meter, side buttons and OK button for the chosen hand, and shows only that control's meter.
    /// </summary>
    void switchControls()
    {
        setInitialStrikePower();

        if (handMode[(int)currentTurn] == HAND_MODE.Right)
        {
            powerMetersParentRectTrans.anchorMin = new Vector2(1, powerMetersParentRectTrans.anchorMin.y);
            powerMetersParentRectTrans.anchorMax = new Vector2(1, powerMetersParentRectTrans.anchorMax.y);
            powerMetersParentRectTrans.pivot = new Vector2(0, powerMetersParentRectTrans.pivot.y);
            // Right-handed players get the meter on the right edge and the side buttons on the
            // left; the else branch mirrors this.
            uiAnimatorPowerMeter.targetPosX = iPadDevice ? -70 : -130;

            leftSideBtnsParentRectTrans.anchorMin = new Vector2(0, leftSideBtnsParentRectTrans.anchorMin.y);
            leftSideBtnsParentRectTrans.anchorMax = new Vector2(0, leftSideBtnsParentRectTrans.anchorMax.y);
            leftSideBtnsParentRectTrans.pivot = new Vector2(1, leftSideBtnsParentRectTrans.pivot.y);
            leftSideBtnsParentRectTrans.anchoredPosition = new Vector2(100, leftSideBtnsParentRectTrans.anchoredPosition.y);

            okBtnParentRectTrans.anchorMin = new Vector2(1, okBtnParentRectTrans.anchorMin.y);
            okBtnParentRectTrans.anchorMax = new Vector2(1, okBtnParentRectTrans.anchorMax.y);
            okBtnParentRectTrans.pivot = new Vector2(1, okBtnParentRectTrans.pivot.y);
        }
        else
        {
            powerMetersParentRectTrans.anchorMin = new Vector2(0, powerMetersParentRectTrans.anchorMin.y);
            powerMetersParentRectTrans.anchorMax = new Vector2(0, powerMetersParentRectTrans.anchorMax.y);
            powerMetersParentRectTrans.pivot = new Vector2(1, powerMetersParentRectTrans.pivot.y);
            uiAnimatorPowerMeter.targetPosX = iPadDevice ? 70 : 130;

            leftSideBtnsParentRectTrans.anchorMin = new Vector2(1, leftSideBtnsParentRectTrans.anchorMin.y);
            leftSideBtnsParentRectTrans.anchorMax = new Vector2(1, leftSideBtnsParentRectTrans.anchorMax.y);
            leftSideBtnsParentRectTrans.pivot = new Vector2(0, leftSideBtnsParentRectTrans.pivot.y);
            leftSideBtnsParentRectTrans.anchoredPosition = new Vector2(-100, leftSideBtnsParentRectTrans.anchoredPosition.y);

            okBtnParentRectTrans.anchorMin = new Vector2(0, okBtnParentRectTrans.anchorMin.y);
            okBtnParentRectTrans.anchorMax = new Vector2(0, okBtnParentRectTrans.anchorMax.y);
            okBtnParentRectTrans.pivot = new Vector2(0, okBtnParentRectTrans.pivot.y);
        }

        switch (controlMode[(int)currentTurn])
        {
            case CONTROLS.SET_POWER:
                powerMeterSetPowerObj.SetActive(true);
                powerMeterPowerFlickObj.SetActive(false);
                break;
            case CONTROLS.POWER_FLICK:
                powerMeterSetPowerObj.SetActive(false);
                powerMeterPowerFlickObj.SetActive(true);
                break;
            case CONTROLS.DRAG_CUE:
                powerMeterSetPowerObj.SetActive(false);
                powerMeterPowerFlickObj.SetActive(false);
                break;
        }
    }
    #endregion // Power Meter & Input

    #region Challenge Level Select
    /// <summary>
    /// The scene has one level button, which is cloned 29 times. Clones are labelled 2..30 and each
    /// is bound to its own index; only level 1's lock is removed here.
    /// </summary>
    void challengeLevSelectInit()
    {
        chalSelLevelBtnsParentTrans = GameObject.Find("Canvas/SelectChallenge/BG/Group/Content").transform;
        chalSelLevelBtnsParentRectTrans = GameObject.Find("Canvas/SelectChallenge/BG/Group/Content").GetComponent<RectTransform>();
        chalSelLevelBtnsArray[0] = GameObject.Find("Canvas/SelectChallenge/BG/Group/Content/0");
        addLevelButtonListener(chalSelLevelBtnsArray[0], 0);
        for (i = 1; i < TOTAL_CHALLENGE_LEVELS; i++)
        {
            chalSelLevelBtnsArray[i] = Instantiate(chalSelLevelBtnsArray[0]) as GameObject;
            chalSelLevelBtnsArray[i].transform.SetParent(chalSelLevelBtnsParentTrans, false);
            chalSelLevelBtnsArray[i].transform.Find("Text").GetComponent<Text>().text = string.Empty + (i + 1);
            addLevelButtonListener(chalSelLevelBtnsArray[i], i);
        }
        chalSelLevelBtnsArray[0].transform.Find("Lock").gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens level select in solo challenge mode and reloads the saved highest level from
    /// PlayerPrefs before scrolling to it.
    /// </summary>
    public void goToChallengeSelect()
    {
        switchScreen("SelectChallenge");
        setGameMode((int)GAME_MODE.CHALLENGES);
        setModeType((int)MODE_TYPE.SOLO);
        gameNameOut();
        refreshChalLevelSelectUI();
        curChallengeLevel = PlayerPrefs.GetInt("curChallengeLevel", 0);

        // scroll to unlocked challenge level
        int foo = curChallengeLevel;
        // if there is more than three level above the current
        if (foo % 10 > 3)
        {
            // Scrolls 160 units per level past the third in its group of ten; at level index 16,
            // 16 % 10 = 6, giving -480.
            chalSelLevelBtnsParentRectTrans.SetAnchoredPositionX((foo % 10 - 3) * -160);
        }
        else
        {
            chalSelLevelBtnsParentRectTrans.SetAnchoredPositionX(0f);
        }
    }
    /// <summary>
    /// Only unlocked levels (index up to curChallengeLevel) start, unless cheats are on.
    /// </summary>
    void startChallengeLevel(int val)
    {
        if (val <= curChallengeLevel || CHEAT_ENABLED)
        {
            curChallengeLevel = val;
            startNewGame();
        }
    }

    void addLevelButtonListener(GameObject btn, int val)
    {
        // val is this call's own parameter, so each button's lambda keeps its own level index
        // rather than a shared counter.
        btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            startChallengeLevel(val);
        });
    }
    /// <summary>
    /// Hides the lock on every level up to the highest unlocked one.
    /// </summary>
    void refreshChalLevelSelectUI()
    {
        for (i = 1; i < TOTAL_CHALLENGE_LEVELS; i++)
        {
            if (i <= curChallengeLevel)
            {
                chalSelLevelBtnsArray[i].transform.Find("Lock").gameObject.SetActive(false);
            }
        }
    }
    #endregion // Challenge Level Select

    #region All_StartGame_Stuffs

    /// <summary>
    /// Stops the turn-colour updates from the last game and lowers the music before starting.
    /// </summary>
    public void startNewGame()
    {
        CancelInvoke("guiBallDisplay8BallInvoke");

        setMenuMusicVol(musicVolMultiplierInGame);

        startGame();
    }

    /// <summary>
    /// Checks names when coming from an entry screen, tags the AI's name, resets all match state
    /// and the HUD, lays out the pieces, and starts the first-match screens or the toss.
    /// </summary>
    void startGame()
    {
        if (curScreen == "EnterName" || curScreen == "EnterNameSolo")
        {
            savePlayersData();
            // An empty name keeps the player on the entry screen with a message.
            if (playerNames[0].Trim() == string.Empty || playerNames[1].Trim() == string.Empty)
            {
                messageBoxOk("Please enter the player name" + (modeType == MODE_TYPE.SOLO ? string.Empty : "s") + ".", string.Empty);
                return;
            }
        }

        // The Contains check stops the tag from being added again on replays.
        if (modeType == MODE_TYPE.SINGLE_PLAYER && !playerNames[1].Contains("[ CPU ]"))
        {
            playerNames[1] += " [ CPU ]";
        }

        Time.timeScale = 1f;

        // The striker starts 4.5 units right of player 1's baseline spot, with its position
        // frozen.
        thisTransform.position = CUEBALL_START_POS + new Vector3(4.5f, 0f, 0f);
        thisRigidbody.velocity = Vector3.zero;
        thisRigidbody.constraints |= RigidbodyConstraints.FreezePosition;
        cueParentObjTransform.position = thisTransform.position;
        cueBallMeshObj.SetActive(true);
        strikerVerticalAnimTarget = 0;
        cueBallShadowRenderer.sharedMaterial.color = new Color(0f, 0f, 0f, 0.5f);
        cueBallPosOnHit = thisTransform.position;
        rackRotateTouchTriggerObj.SetActive(true);

        bGamePaused = false;
        bGameOver = false;
        tossDone = false;
        aiPlaying = false;
        ballIsStanding = false;
        bBallInHand = false;
        bRotatingRack = false;
        curQueenState = QUEEN_STATE.ON_BOARD;
        strikerPlaceble = true;
        golaErrorObj.SetActive(false);
        bChallengeWon = false;
        strikeCount = 0;
        ballsPottedCount = 0;
        ballsReplaced = true;
        currentTurn = TURN.PLAYER_1;
        ballsAssignment = new BALLS[] { BALLS.WHITE, BALLS.BLACK };
        ballsPottedArray = new int[2];
        ballPottedInThisTurn = true;
        firstBallTouched = false;
        cueBallPotted = false;
        okBtnObj.SetActive(false);
        powerValDisplayObj.SetActive(false);
        showPowerMeter(false);
        hideBottomBlinkingText();
        toggleSelectedCue(false);
        showGuideWithType(GUIDE_TYPE.NO);
        ballInHandIndicatorObj.SetActive(false);
        guiBallDisplayObj.SetActive(false);

        // Time trial starts with 240 s, a multiplier of 1, an empty streak row and a score of 0.
        // Other modes hide those HUD parts.
        if (gameMode == GAME_MODE.TIME_TRIAL)
        {
            ttCurrentTime = TIME_TRIAL_TOTAL_TIME;
            ttScoreMultiplier = 1f;
            ttBackToBackPots = 0;
            ttCurrentRackNum = 0;
            for (i = 0; i < 6; i++)
            {
                ttBallsDisplayImgs[i].gameObject.SetActive(true);
                ttBallsDisplayImgs[i].sprite = guiBallsTex[guiBallsTex.Length - 1];
            }
            guiScoreDisplayText.gameObject.SetActive(true);
            guiScoreMultiplierText.gameObject.SetActive(true);
            guiScoreMultiplierText.text = "x" + ttScoreMultiplier;
            updateScore(0);
            guiRightSideText.gameObject.SetActive(true);
            guiRightSideText.text = formatInGameTime(TIME_TRIAL_TOTAL_TIME);
            guiRightSideTitleText.text = "TIME";
        }
        else
        {
            if (gameMode == GAME_MODE.PRACTICE)
            {
                practiceCurRackNum = 0;
            }

            guiScoreDisplayText.gameObject.SetActive(false);
            guiRightSideText.gameObject.SetActive(false);
            for (i = 0; i < 6; i++)
            {
                ttBallsDisplayImgs[i].gameObject.SetActive(false);
            }
        }

        notificationObj.SetActive(false);
        scheduleGameCompleteAfterNotif = false;

        // Cancels every pending Invoke on this component, including AI loops and placement checks
        // from the last game. It must come before the new invokes below.
        CancelInvoke();

        activateBalls(true);

        switch (gameMode)
        {
            case GAME_MODE.CLASSIC:
            case GAME_MODE.TIME_TRIAL:
            case GAME_MODE.PRACTICE:
                if (gameMode == GAME_MODE.CLASSIC)
                {
                    CancelInvoke("guiBallDisplay8BallInvoke");
                    InvokeRepeating("guiBallDisplay8BallInvoke", 1f, 0.5f);
                }
                break;
        }

        // A random yaw within ±0.4° of straight ahead.
        inputToRotTarget.x = Random.Range(-0.4f, 0.4f);
        inputToRotValue.x = inputToRotTarget.x;
        cueRotValueX = inputToRotValue.x;
        resetCueAndCamDirection();

        blurGameView(false);
        // The first match goes through control choice or Help; leaving Help schedules the toss.
        // Later matches toss after 2 s.
        if (playingFirstMatch)
        { switchScreen(userSelControlDone ? "Help" : "SelectControl"); }
        else
        {
            switchScreen("InGame");
            CancelInvoke("doToss");
            Invoke("doToss", 2f);
        }

        helpHandDragCueRectTrans.gameObject.SetActive(false);
        helpHandPowerFlickRectTrans.gameObject.SetActive(false);

        // Moves the cheat-mode placement marker out of view.
        GameObject.Find("tempPlacementDebug").transform.position = new Vector3(500f, 500f, 500f);
    }

    /// <summary>
    /// Classic always lets player 1 break. The toss message's end triggers onNotificationComplete,
    /// which sees tossDone still false and calls gameStartAfterToss.
    /// </summary>
    void doToss()
    {
        if (gameMode == GAME_MODE.CLASSIC)
        {
            int tempInt = 0;
            currentTurn = (TURN)tempInt;
            showNotification(playerNames[(int)currentTurn] + " will break first.", 4f);
        }
        else
        {
            currentTurn = TURN.PLAYER_1;
            if (gameMode == GAME_MODE.TIME_TRIAL)
            {
                showNotification("Time Trial Start", 5f);
            }
            else if (gameMode == GAME_MODE.PRACTICE)
            {
                showNotification("Practice (Free Play Mode)", 5f);
            }
            else if (gameMode == GAME_MODE.CHALLENGES)
            {
                showNotification("Pocket the Black Coins", 5f);
            }
        }
        playingFirstMatch = false;
        switchControls();
    }

    // function to start game after toss and the help menu
    void gameStartAfterToss()
    {
        onClickPlaceCueOkBtn();
        tossDone = true;
        ttGameStartTime = (int)Time.time;

        if (modeType == MODE_TYPE.SINGLE_PLAYER && currentTurn == TURN.PLAYER_2)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // An AI opener gets a random spot along the baseline.
            thisTransform.position = new Vector3(Random.Range(-8f, 8f), thisTransform.position.y, thisTransform.position.z);
            thisRigidbody.velocity = Vector3.zero;
            cueParentObjTransform.position = thisTransform.position;
            guiBallDisplayObj.SetActive(true);
            // 99 matches no piece, so every active piece is affected.
            setAllBallKinematic(false, 99);
            aiStart();
        }
    }

    /// <summary>
    /// Fills the results screen for the mode and updates lifetime stats. It also saves play time
    /// and pieces pocketed.
    /// </summary>
    void gameCompleteEvent()
    {
        bGameOver = true;
        // Solo modes - Time Trial & Challenges
        if (modeType == MODE_TYPE.SOLO)
        {
            if (gameMode == GAME_MODE.TIME_TRIAL)
            {
                gmOverSoloTitleText.text = "GAME OVER";
                gmOverSoloScoreTitle.text = "YOUR FINAL SCORE";
                gmOverSoloScoreText.text = string.Empty + scoreValue;
                gmOverSoloScoreParticleObj.SetActive(true);
                gmOverSoloPlayAgainBtn.SetActive(true);
                gmOverSoloNextLevelBtn.SetActive(false);
                string tempString = string.Empty;

                tempString = "BEST SCORE: " + ttBestScore;
                // A new best score is saved and shown with the "NEW" tag.
                if (scoreValue > ttBestScore)
                {
                    ttBestScore = scoreValue;
                    PlayerPrefs.SetInt("ttBestScore", ttBestScore);
                    tempString = "<color=#f90>NEW</color> BEST SCORE: " + ttBestScore;
                }

                gmOverSoloScoreBestText.text = tempString;
                gcSubmitScore(scoreValue, 3);
                Invoke("playGameWinSoundInvoke", 0.3f);
            }
            else if (gameMode == GAME_MODE.CHALLENGES)
            {
                gmOverSoloTitleText.text = string.Empty;
                gmOverSoloScoreTitle.text = string.Empty;
                gmOverSoloScoreBestText.text = string.Empty;
                if (bChallengeWon)
                {
                    gmOverSoloScoreText.text = "LEVEL COMPLETED";
                    gmOverSoloScoreParticleObj.SetActive(true);
                    gmOverSoloPlayAgainBtn.SetActive(false);
                    gmOverSoloNextLevelBtn.SetActive(true);
                    // Unlocks the next level, up to index 29. It is saved only when it beats the
                    // stored value and cheats are off.
                    curChallengeLevel = curChallengeLevel + 1;
                    if (curChallengeLevel > TOTAL_CHALLENGE_LEVELS - 1)
                    {
                        curChallengeLevel = TOTAL_CHALLENGE_LEVELS - 1;
                    }
                    if (!CHEAT_ENABLED && curChallengeLevel > PlayerPrefs.GetInt("curChallengeLevel"))
                    {
                        PlayerPrefs.SetInt("curChallengeLevel", curChallengeLevel);
                    }
                    Invoke("playGameWinSoundInvoke", 0.3f);
                }
                else
                {
                    gmOverSoloScoreText.text = "LEVEL FAILED";
                    gmOverSoloScoreParticleObj.SetActive(false);
                    gmOverSoloPlayAgainBtn.SetActive(true);
                    gmOverSoloNextLevelBtn.SetActive(false);
                }
            }
            switchScreen("GameOverSolo");
        }
        /// Not Solo Mode        
        // single player or 2 player    
        else
        {
            switchScreen("GameOver");
            gmOverAvatarObjs[0].GetComponent<Image>().sprite = avatarTexArray[chosenAvatar[0]];
            gmOverAvatarObjs[1].GetComponent<Image>().sprite = avatarTexArray[chosenAvatar[1]];
            gmOverNameTexts[0].text = playerNames[0];
            gmOverNameTexts[1].text = playerNames[1];
            gmOverWinnerParentTrans.SetParent(gmOverAvatarObjs[gameWinner].transform, false);
            gmOverTitleText.text = "Game Complete";
            gmOverBtnsText[0].text = "PLAY AGAIN";
            gmOverBtnsText[1].text = "MAIN MENU";
            gmOverNextAndAgainBtnImgs[0].SetActive(true);
            gmOverNextAndAgainBtnImgs[1].SetActive(false);
            gmOverRackText.text = string.Empty;

            // The win jingle plays for any two-player result, or when the human beats the AI.
            if (modeType == MODE_TYPE.TWO_PLAYER || (modeType == MODE_TYPE.SINGLE_PLAYER && gameWinner == 0))
            {
                Invoke("playGameWinSoundInvoke", 0.7f);
            }
        }
        if (modeType == MODE_TYPE.SINGLE_PLAYER && gameWinner == 0)
        {
            totalGamesWonSinglePlayer++;
            PlayerPrefs.SetInt("totalGamesWonSinglePlayer", totalGamesWonSinglePlayer);
            gcSubmitScore(totalGamesWonSinglePlayer, 0);
        }
        saveTotalTime();
        saveTotalBalls();
        // Two-player matches do not count toward games played.
        if (modeType == MODE_TYPE.SINGLE_PLAYER || modeType == MODE_TYPE.SOLO)
        {
            totalGamesPlayed++;
            PlayerPrefs.SetInt("totalGamesPlayed", totalGamesPlayed);
        }
        blurGameView(true);
    }

    // function to return pieces for solo modes practice and timetrial when a rack is complete
    void soloModesNextRack()
    {
        thisTransform.position = CUEBALL_START_POS;
        thisRigidbody.velocity = Vector3.zero;
        thisRigidbody.constraints |= RigidbodyConstraints.FreezePosition;
        cueParentObjTransform.position = thisTransform.position;
        cueBallPotted = false;
        replaceAllBalls();
        resetCueAndCamDirection();
    }


    // When game ends and player presses main main button
    void quitToMainMenu()
    {
        if (!bGameOver)
        {
            saveTotalTime();
            saveTotalBalls();
        }

        bGamePaused = false;
        bGameOver = false;
        Time.timeScale = 1f;
        // Reloads player 2's saved name, which drops the AI tag added by startGame.
        playerNames[1] = PlayerPrefs.GetString("playerNames1", playerNames[1]);
        cameraSwitchMode(CAMERA_MODE.MAIN_MENU);
        activateBalls(false);
        cueBallMeshObj.SetActive(false);
        toggleSelectedCue(false);
        ballInHandIndicatorObj.SetActive(false);
        showGuideWithType(GUIDE_TYPE.NO);
        hideBottomBlinkingText();

        CancelInvoke("guiBallDisplay8BallInvoke");
        CancelInvoke("doToss");

        setMenuMusicVol(musicVolMultiplierMenu);
        blurGameView(false);
        switchScreen("MainMenu");
        gameNameIn();
        rateGameMsgScriptComp.askToRate();
    }
    #endregion // All_StartGame_Stuffs

    #region AI Stuff
    /// <summary>
    /// Places the AI striker on its baseline at z = 9.5. If a capsule along it finds no pieces, x
    /// is random within ±8.4. Otherwise it searches for a clear spot, then nudges into the larger
    /// free side.
    /// </summary>
    void aiPlaceBall()
    {
        cueBallMeshTrans.parent = null;
        if (!Physics.CheckCapsule(new Vector3(-8.4f, CUEBALL_START_POS.y, -CUEBALL_START_POS.z), new Vector3(8.4f, CUEBALL_START_POS.y, -CUEBALL_START_POS.z), 0.7f, ballsLayerMask))
        {
            thisTransform.SetPositionX(getRandomOneOrMinusOne() * Random.Range(0, 8.4f));
        }
        else
        {
            Vector3 aiPosTemp = thisTransform.position;
            Collider[] aiSpotCheckArray;

            // Up to ten tries, moving inward from a random edge: x = s × 8.4 - s × 16.8 / i. i =
            // 10 gives ±6.72, i = 2 gives 0, and i = 1 gives the opposite edge.
            i = 10;
            do
            {
                int tempRand = getRandomOneOrMinusOne();
                aiPosTemp.x = (tempRand * 8.4f) + (tempRand * -1 * (16.8f / i));
                aiSpotCheckArray = Physics.OverlapSphere(aiPosTemp, strikerVerticalAnimTopVal, ballsLayerMask);
                i--;

                if (CHEAT_ENABLED)
                {
                    GameObject.Find("tempPlacementDebug").transform.position = aiPosTemp;
                }
            }
            while (aiSpotCheckArray.Length > 0 && i > 0);

            thisTransform.position = aiPosTemp;
            // Free space to each edge, cut to 0.75 short of the nearest piece found by a cast in
            // that direction.
            float[] aiClearSpace = new float[] { 8.4f + aiPosTemp.x, 8.4f - aiPosTemp.x };
            if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, -Vector3.right, out lineHit, aiClearSpace[0], ballsLayerMask))
            {
                aiClearSpace[0] = lineHit.distance - 0.75f;
            }
            if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, Vector3.right, out lineHit, aiClearSpace[1], ballsLayerMask))
            {
                aiClearSpace[1] = lineHit.distance - 0.75f;
            }

            float tempClear = Mathf.Max(aiClearSpace);

            if (tempClear == aiClearSpace[0])
            {
                thisTransform.SetPositionX(aiPosTemp.x - Random.Range(0, tempClear));
            }
            else
            {
                thisTransform.SetPositionX(aiPosTemp.x + Random.Range(0, tempClear));
            }
        }
        cueBallMeshTrans.parent = thisTransform;
        thisRigidbody.velocity = Vector3.zero;
        cueParentObjTransform.position = thisTransform.position;
    }

    /// <summary>
    /// Starts the AI's turn. If a notification is showing, the move waits until it closes.
    /// </summary>
    void aiStart()
    {
        aiPlaying = true;
        showBottomBlinkingText("Thinking...");
        cueDistance = 0f;

        if (notificationScript.notifText == string.Empty)
        {
            aiModeBasedCall();
        }
        else
        {
            scheduleAiModeBasedCallAfterNotif = true;
        }
    }

    void aiModeBasedCall()
    {
        scheduleAiModeBasedCallAfterNotif = false;

        // The AI places the striker and picks a shot only in classic mode; other modes schedule
        // nothing.
        switch (gameMode)
        {
            case GAME_MODE.CLASSIC:
                Invoke("aiPlaceBall", 0.5f);
                Invoke("aiStepCueBallTarget", 1f);
                break;
        }
    }

    /// <summary>
    /// Once the AI has pocketed a piece of its colour, it goes for the queen while the queen is on
    /// board; otherwise it takes the normal step.
    /// </summary>
    void aiStepCueBallTarget()
    {
        if (ballsPottedArray[(int)ballsAssignment[1]] > 0)
        {
            if (curQueenState == QUEEN_STATE.ON_BOARD)
            {
                aiTargetQueen();
            }
            else if (curQueenState == QUEEN_STATE.WAIT_COVER)
            {
                aiMainStep();
            }
            else if (curQueenState == QUEEN_STATE.POTTED_BY_P1 || curQueenState == QUEEN_STATE.POTTED_BY_P2)
            {
                aiMainStep();
            }
        }
        else
        {
            aiMainStep();
        }
    }

    /// <summary>
    /// For each of the AI's pieces (9..17) with a clear path, it finds the largest angle between
    /// piece→striker and piece→pocket over unblocked pockets; 180 means striker, piece and pocket
    /// lie in a line. Above 130 it shoots to that pocket, above 0 it just hits the piece, and
    /// otherwise it tries a rebound.
    /// </summary>
    void aiMainStep()
    {
        aiBestPossibleHoleNumPerBall = new int[TOTAL_BALLS_COUNT];
        aiBestPossibleHoleAnglePerBall = new float[TOTAL_BALLS_COUNT];
        int tempLoopFrom = (int)ballsAssignment[1] * 9;
        for (i = tempLoopFrom; i < tempLoopFrom + 9; i++)
        {
            if (ballsArray[i].activeSelf)
            {
                if (!Physics.SphereCast(thisTransform.position, sCastRadiusSm, ballsArray[i].transform.position - thisTransform.position, out lineHit, Vector3.Distance(thisTransform.position, ballsArray[i].transform.position) - 1f, ballLineLayerMask))
                {
                    aiAllPossibleHoleAngles = new float[TOTAL_HOLES_COUNT];
                    Vector3 vecToCueBall = cueParentObjTransform.position - ballsArray[i].transform.position;
                    for (j = 0; j < TOTAL_HOLES_COUNT; j++)
                    {
                        if (!Physics.SphereCast(ballsArray[i].transform.position + (holesTriggerPos[j] - ballsArray[i].transform.position).normalized, sCastRadiusSm, holesTriggerPos[j] - ballsArray[i].transform.position, out lineHit, Vector3.Distance(ballsArray[i].transform.position, holesTriggerPos[j]), ballsLayerMask))
                        {
                            Vector3 vecToHole = holesTriggerPos[j] - ballsArray[i].transform.position;
                            aiAllPossibleHoleAngles[j] = Vector3.Angle(vecToCueBall, vecToHole);
                        }
                    }

                    // Blocked pockets keep angle 0, so a piece with every pocket blocked scores 0.
                    float aiBestPossibleHoleAngle = Mathf.Max(aiAllPossibleHoleAngles);

                    for (j = 0; j < TOTAL_HOLES_COUNT; j++)
                    {
                        if (aiAllPossibleHoleAngles[j] == aiBestPossibleHoleAngle)
                        {
                            aiBestPossibleHoleNumPerBall[i] = j;
                            aiBestPossibleHoleAnglePerBall[i] = aiBestPossibleHoleAngle;
                        }
                    }
                }
                else
                {
                    aiBestPossibleHoleNumPerBall[i] = 0;
                    aiBestPossibleHoleAnglePerBall[i] = 0f;
                }
            }
            else
            {
                aiBestPossibleHoleNumPerBall[i] = 0;
                aiBestPossibleHoleAnglePerBall[i] = 0f;
            }
        }
        float aiBestAngleFromAllBalls = Mathf.Max(aiBestPossibleHoleAnglePerBall);
        if (aiBestAngleFromAllBalls > 130f)
        {
            for (i = tempLoopFrom; i < tempLoopFrom + 9; i++)
            {
                if (aiBestPossibleHoleAnglePerBall[i] == aiBestAngleFromAllBalls)
                {
                    aiBallNum = i;
                    // After 2 pots at level 0, or 4 at level 1, the AI stops aiming at pockets and
                    // only hits the piece.
                    if (aiDifficulty == 0 && aiBallsPottedInThisTurn > 1)
                    {
                        aiJustHitTargetBall();
                    }
                    else if (aiDifficulty == 1 && aiBallsPottedInThisTurn > 3)
                    {
                        aiJustHitTargetBall();
                    }
                    else
                    {
                        aiShoot(aiBestPossibleHoleNumPerBall[i]);
                    }
                }
            }
        }
        else if (aiBestAngleFromAllBalls > 0f)
        {
            // No straight line to a pocket, so it aims directly at the best piece with
            // aiJustHitTargetBall.
            for (i = tempLoopFrom; i < tempLoopFrom + 9; i++)
            {
                if (aiBestPossibleHoleAnglePerBall[i] == aiBestAngleFromAllBalls)
                {
                    aiAllPossibleHoleAngles = new float[TOTAL_HOLES_COUNT];
                    Vector3 vecToCueBall = cueParentObjTransform.position - ballsArray[i].transform.position;
                    for (j = 0; j < TOTAL_HOLES_COUNT; j++)
                    {
                        Vector3 vecToHole = holesTriggerPos[j] - ballsArray[i].transform.position;
                        aiAllPossibleHoleAngles[j] = Vector3.Angle(vecToCueBall, vecToHole);
                    }
                    float aiBestPossibleHoleAngle = Mathf.Max(aiAllPossibleHoleAngles);

                    for (j = 0; j < TOTAL_HOLES_COUNT; j++)
                    {
                        if (aiAllPossibleHoleAngles[j] == aiBestPossibleHoleAngle)
                        {
                            aiBallNum = i;
                            aiJustHitTargetBall();
                        }
                    }
                    break;
                }
            }
        }
        else
        {
            aiReboundShot();
        }
    }

    /// <summary>
    /// Targets the queen (index 18) if the striker-width path to it is clear, using the same angle
    /// tiers as aiMainStep. With the path blocked or no usable pocket, it nudges the queen once it
    /// has 7 pots, or otherwise plays a normal shot.
    /// </summary>
    void aiTargetQueen()
    {
        aiBallNum = 18;
        if (!Physics.SphereCast(thisTransform.position, sCastRadiusStriker, ballsArray[aiBallNum].transform.position - thisTransform.position, out lineHit, Vector3.Distance(thisTransform.position, ballsArray[aiBallNum].transform.position) - 1.5f, ballLineLayerMask))
        {
            aiGetAllPossibleHoleAngles();
            float aiBestPossibleHoleAngle = Mathf.Max(aiAllPossibleHoleAngles);

            // hit a random angle that will surely hit and go to hole
            if (aiBestPossibleHoleAngle > 130f)
            {
                for (i = 0; i < TOTAL_HOLES_COUNT; i++)
                {
                    if (aiAllPossibleHoleAngles[i] == aiBestPossibleHoleAngle)
                    {
                        aiShoot(i);
                        break;
                    }
                }
            }
            // a possible hole was found with the angle criteria
            else if (aiBestPossibleHoleAngle > 0f)
            {
                for (i = 0; i < TOTAL_HOLES_COUNT; i++)
                {
                    if (aiAllPossibleHoleAngles[i] == aiBestPossibleHoleAngle)
                    {
                        aiAllPossibleHoleAngles = new float[TOTAL_HOLES_COUNT];
                        Vector3 vecToStriker = cueParentObjTransform.position - ballsArray[aiBallNum].transform.position;
                        for (i = 0; i < TOTAL_HOLES_COUNT; i++)
                        {
                            Vector3 vecToHole = holesTriggerPos[i] - ballsArray[aiBallNum].transform.position;
                            aiAllPossibleHoleAngles[i] = Vector3.Angle(vecToStriker, vecToHole);
                        }
                        float aiBestPossibleHoleAngle2 = Mathf.Max(aiAllPossibleHoleAngles);

                        for (i = 0; i < TOTAL_HOLES_COUNT; i++)
                        {
                            if (aiAllPossibleHoleAngles[i] == aiBestPossibleHoleAngle2)
                            {
                                aiShoot(i);
                            }
                        }
                        break;
                    }
                }
            }
            else if (ballsPottedArray[(int)ballsAssignment[1]] >= 7)
            {
                aiJustHitTargetBall();
            }
            else
            {
                aiMainStep();
            }
        }
        else if (ballsPottedArray[(int)ballsAssignment[1]] >= 7)
        {
            aiJustHitTargetBall();
        }
        else
        {
            aiMainStep();
        }
    }

    /// <summary>
    /// Aims at the first of the AI's pieces still on board, then turns 0.8° every 0.01 s looking
    /// for a rail shot.
    /// </summary>
    void aiReboundShot()
    {
        aiBallNum = 0;
        int tempLoopFrom = (int)ballsAssignment[1] * 9;
        for (i = tempLoopFrom; i < tempLoopFrom + 9; i++)
        {
            if (ballsArray[i].activeSelf)
            {
                aiBallNum = i;
                break;
            }
        }
        cueParentObjTransform.LookAt(ballsArray[aiBallNum].transform);
        cueRotValueX = cueParentObjTransform.rotation.eulerAngles.y;
        aiReboundTurningStartCueX = cueRotValueX;
        aiReboundTargetFound = false;
        InvokeRepeating("aiReboundTurningInvoke", 0.1f, 0.01f);
    }

    /// <summary>
    /// When the aim hits a rail, it uses the reflected path from updateGuide and accepts a hit on
    /// any piece named 10 or above (black or the queen). Force is the total path length / 30. After
    /// a full turn with no hit, it just hits the piece.
    /// </summary>
    void aiReboundTurningInvoke()
    {
        cueRotValueX += 0.8f;
        cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);
        if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, cueParentObjTransform.forward, out lineHit, 100f, ballLineLayerMask))
        {
            if (lineHit.collider.tag == "colSideTag")
            {
                if (Physics.SphereCast(guideColRingPosVec, sCastRadiusStriker, guideReflectDirVec, out RaycastHit tempHit, 100f, ballsLayerMask))
                {
                    if (int.Parse(tempHit.collider.name) > 9)
                    {
                        aiReboundTargetFound = true;
                    }
                    if (aiReboundTargetFound)
                    {
                        CancelInvoke("aiReboundTurningInvoke");
                        aiHitForce = (Vector3.Distance(thisTransform.position, guideColRingPosVec) + Vector3.Distance(guideColRingPosVec, tempHit.point)) / 30f;
                        aiCueAnimStart();
                    }
                }
            }
        }

        if (cueRotValueX > aiReboundTurningStartCueX + 360f)
        {
            CancelInvoke("aiReboundTurningInvoke");
            aiJustHitTargetBall();
        }
    }

    /// <summary>
    /// Fills aiAllPossibleHoleAngles for aiBallNum; blocked pockets keep 0.
    /// </summary>
    void aiGetAllPossibleHoleAngles()
    {
        aiAllPossibleHoleAngles = new float[TOTAL_HOLES_COUNT];
        Vector3 vecToCueBall = cueParentObjTransform.position - ballsArray[aiBallNum].transform.position;
        for (i = 0; i < TOTAL_HOLES_COUNT; i++)
        {
            if (!Physics.SphereCast(ballsArray[aiBallNum].transform.position + (holesTriggerPos[i] - ballsArray[aiBallNum].transform.position).normalized, sCastRadiusSm, holesTriggerPos[i] - ballsArray[aiBallNum].transform.position, out lineHit, Vector3.Distance(ballsArray[aiBallNum].transform.position, holesTriggerPos[i]), ballsLayerMask))
            {
                Vector3 vecToHole = holesTriggerPos[i] - ballsArray[aiBallNum].transform.position;
                aiAllPossibleHoleAngles[i] = Vector3.Angle(vecToCueBall, vecToHole);
            }
        }
    }

    /// <summary>
    /// Aims at the piece, then uses the sign of the cross product's y to pick the turning direction
    /// toward the cut that sends the piece to the pocket. A zero result schedules no turning.
    /// </summary>
    void aiShoot(int targetHole)
    {
        cueParentObjTransform.LookAt(ballsArray[aiBallNum].transform);
        cueRotValueX = cueParentObjTransform.rotation.eulerAngles.y;
        Vector3 tempVec01 = cueParentObjTransform.position - ballsArray[aiBallNum].transform.position;
        Vector3 tempVec02 = holesTriggerPos[targetHole] - ballsArray[aiBallNum].transform.position;
        aisaTargetToHoleDir = tempVec02;
        aisaTargetHole = targetHole;

        if (Vector3.Cross(tempVec01, tempVec02).y > 0f)
        {
            aisaHoleIsOnLeft = true;
            InvokeRepeating("aiSetAngle", 0.1f, 0.01f);
        }
        else if (Vector3.Cross(tempVec01, tempVec02).y < 0f)
        {
            aisaHoleIsOnLeft = false;
            InvokeRepeating("aiSetAngle", 0.1f, 0.01f);
        }
    }

    /// <summary>
    /// Turns the aim a little each tick until the striker would hit the piece with its reversed
    /// normal within 2° of the pocket direction. The step is (1 - clamp(d/27, 0.05, 0.95)) / 4, so
    /// 0.125° at 13.5 units.
    /// </summary>
    void aiSetAngle()
    {
        if (aisaHoleIsOnLeft)
        {
            cueRotValueX += aiTurningSpeed;
            cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);
        }
        else
        {
            cueRotValueX -= aiTurningSpeed;
            cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);
        }
        if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, cueParentObjTransform.forward, out lineHit, 100, ballsLayerMask))
        {
            aiTurningSpeed = (1f - Mathf.Clamp(lineHit.distance / 27f, 0.05f, 0.95f)) / 4f;
            if (int.Parse(lineHit.collider.name) < 10) // an opponent coin is in the way, just hit the target
            {
                aiJustHitTargetBall();
                return;
            }
            if (Vector3.Angle(aisaTargetToHoleDir, -lineHit.normal) < 2f)
            {
                // Above level 0, a cut whose striker rebound reaches a pocket within 9 units is
                // dropped for a plain hit.
                if (aiDifficulty != 0 && Physics.Raycast(guideColRingPosVec, guideDirStrikerTrans.forward, out lineHit, 100, tableSideLayerMask) && lineHit.collider.tag == "colHoleTag" && lineHit.distance < 9f)
                {
                    aiJustHitTargetBall();
                    return;
                }
                CancelInvoke("aiSetAngle");
                // Force is the striker-to-piece plus piece-to-pocket distance, divided by 50.
                aiHitForce = (Vector3.Distance(thisTransform.position, ballsArray[aiBallNum].transform.position) + Vector3.Distance(ballsArray[aiBallNum].transform.position, holesTriggerPos[aisaTargetHole])) / 50f;
                aiCueAnimStart();
            }
        }
        else
        {
            aiJustHitTargetBall();
        }
    }

    /// <summary>
    /// Shows the cue and, after 1.1 s, animates the pull-back and push every 0.01 s. The striker is
    /// lowered to the board.
    /// </summary>
    void aiCueAnimStart()
    {
        toggleSelectedCue(true);
        aiCueAnimValue = 0.03f;
        InvokeRepeating("aiAnimateCue", 1.1f, 0.01f);
        strikerVerticalAnimTarget = 0f;
    }

    void aiAnimateCue()
    {
        cueDistance = cueDistance + aiCueAnimValue;
        if (cueDistance > 1f)
        {
            aiCueAnimValue = -0.065f;
        }
        if (cueDistance <= 0)
        {
            CancelInvoke("aiAnimateCue");
            // Fires when the cue returns to 0. Powder lowers force by 30 × powder, and the result
            // is clamped to 0.25..10, so 0.9 with powder 0.01 becomes 0.6.
            hitTheBall(Mathf.Clamp(aiHitForce - (powderAmountVal * 30), 0.25f, 10f));
        }
    }

    /// <summary>
    /// Aims at the piece ±1.5° at random, with force = distance × 1.5 / 40. Above level 0, the
    /// factor becomes 3.5 when the table side behind the striker is farther away than the piece.
    /// </summary>
    void aiJustHitTargetBall()
    {
        cueParentObjTransform.LookAt(ballsArray[aiBallNum].transform);
        cueRotValueX = cueParentObjTransform.rotation.eulerAngles.y;
        cueRotValueX += 1.5f * getRandomOneOrMinusOne();
        cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);

        float randomDivide = 1.5f;

        if (aiDifficulty != 0 && Physics.Raycast(cueParentObjTransform.position, -cueParentObjTransform.forward, out lineHit, 100f, tableSideLayerMask) && lineHit.distance > Vector3.Distance(thisTransform.position, ballsArray[aiBallNum].transform.position))
        {
            randomDivide = 3.5f;
        }

        // Called from inside aiSetAngle too, so its repeating turn is stopped here.
        CancelInvoke("aiSetAngle");
        aiHitForce = (Vector3.Distance(thisTransform.position, ballsArray[aiBallNum].transform.position) * randomDivide) / 40f;
        aiCueAnimStart();
    }

    #endregion // AI Stuff

    #region Game Core
    /// <summary>
    /// Launches the striker. It counts the shot, records the predicted contact for FixedUpdate and
    /// the rail snap, resets the per-shot flags, and hides the aiming UI.
    /// </summary>
    void hitTheBall(float shotPower)
    {
        if (bGameOver)
        {
            return;
        }

        // Counted before FixedUpdate runs, so the break test there sees 1 on the first shot.
        strikeCount++;
        guiBallDisplayObj.SetActive(false);
        thisColliderComp.isTrigger = false;
        cueBallPosOnHit = thisTransform.position;
        aimColRingPosOnHit = guideColRingPosVec;
        cueBallReboundVector = guideDirStrikerTrans.forward;

        float tempFloat = 1f;

        // Human bank shots get 1.5× speed when the aim first meets something other than a piece
        // and the reflected path runs more than 3 units.
        if (!aiPlaying)
        {
            if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, cueParentObjTransform.forward, out lineHit, 100, ballLineLayerMask))
            {
                if (lineHit.collider.tag != "ballTag")
                {
                    if (Physics.SphereCast(aimColRingPosOnHit, sCastRadiusStriker, cueBallReboundVector, out RaycastHit tempHit02, 100f, ballLineLayerMask))
                    {
                        if (tempHit02.distance > 3)
                        {
                            tempFloat = 1.5f;
                        }
                    }
                }
            }
        }

        // Launch speed is 90 × power × boost along the aim; a power of 0.77 gives 69.3.
        thisRigidbody.velocity = cueParentObjTransform.forward * 90f * shotPower * tempFloat;

        checkFixedUpdateBallTouch = false;
        // If the first thing in the path is a piece, the scripted contact data is recorded for
        // FixedUpdate.
        if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, cueParentObjTransform.forward, out lineHit, 100, ballLineLayerMask))
        {
            if (lineHit.collider.tag == "ballTag")
            {
                checkFixedUpdateBallTouch = true;
                velocityOnHit = thisRigidbody.velocity.magnitude;
                firstTargetBallToHit = lineHit.collider.gameObject;
                angleOnHit = Vector3.Angle(cueParentObjTransform.forward, -lineHit.normal);
                cueBallToAimColRingDistanceOnHit = Vector3.Distance(cueBallPosOnHit, aimColRingPosOnHit);
            }
        }

        playSoundFX(cueballHitSounds[Random.Range(0, cueballHitSounds.Length)], 1f);

        toggleSelectedCue(false);
        showGuideWithType(GUIDE_TYPE.NO);
        ballIsStanding = false;
        ballPottedInThisTurn = false;
        cueBallPotted = false;
        firstBallTouched = false;
        collidedWithSide = false;
        rackRotateTouchTriggerObj.SetActive(false);
        if (controlMode[(int)currentTurn] == CONTROLS.SET_POWER && !aiPlaying)
        {
            // Remembers the last human set-power shot.
            controlSetPowerLastPower = shotPower;
        }
        showPowerMeter(false);
        hideBottomBlinkingText();
        if (!aiPlaying)
        {
            switch (controlMode[(int)currentTurn])
            {
                // Each help hand stops showing after the first human shot with that control.
                case CONTROLS.POWER_FLICK:
                    if (showPowerFlickHelpHand)
                    {
                        showPowerFlickHelpHand = false;
                        helpHandPowerFlickRectTrans.gameObject.SetActive(false);
                    }
                    break;
                case CONTROLS.DRAG_CUE:
                    if (showDragCueHelpHand)
                    {
                        showDragCueHelpHand = false;
                        helpHandDragCueRectTrans.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    #endregion // Game Core

    #region Guide Line & Cue 
    /// <summary>
    /// Places the guide from a striker-width cast along the aim. It sets the contact ring, the
    /// striker's rebound arrow and the piece's travel arrow, and stores the vectors hitTheBall and
    /// the AI use.
    /// </summary>
    void updateGuide()
    {
        guideMainLineTransform.position = new Vector3(thisTransform.position.x, guideMainLineTransform.position.y, thisTransform.position.z);
        guideMainLineTransform.rotation = Quaternion.Euler(0f, cueParentObjTransform.rotation.eulerAngles.y, 0f);

        if (Physics.SphereCast(thisTransform.position, sCastRadiusStriker, cueParentObjTransform.forward, out lineHit, 100f, ballLineLayerMask))
        {
            guideReflectDirVec = Vector3.Reflect(cueParentObjTransform.forward, lineHit.normal).normalized;
            // The ring marks the striker's centre at contact: the hit point pushed out along the
            // normal by the striker radius.
            guideColRingPosVec = lineHit.point + (lineHit.normal * sCastRadiusStriker);
            guideColRingTransform.position = guideColRingPosVec;
            // On a piece, the striker arrow starts along the line of centres and turns sideways by
            // 90° × (cut / 50), fully 90° at 50° or more. The side comes from the cross product,
            // so a 25° cut turns it 45°.
            if (lineHit.collider.tag == "ballTag")
            {
                guideDirStrikerTrans.position = guideColRingPosVec;
                guideDirStrikerTrans.forward = -lineHit.normal;
                guideTempAngle = Vector3.Angle(cueParentObjTransform.forward, -lineHit.normal);
                Vector3 locEulAng = guideDirStrikerTrans.eulerAngles;
                if (Vector3.Cross(-lineHit.normal, thisTransform.position - (lineHit.point - lineHit.normal * sCastRadiusStriker)).y > 0f)
                {
                    if (guideTempAngle <= 50f)
                    {
                        locEulAng.y -= 90f * (guideTempAngle / 50f);
                    }
                    else
                    {
                        locEulAng.y -= 90f;
                    }
                }
                else if (Vector3.Cross(-lineHit.normal, thisTransform.position - (lineHit.point - lineHit.normal * sCastRadiusStriker)).y < 0f)
                {
                    if (guideTempAngle <= 50f)
                    {
                        locEulAng.y += 90f * (guideTempAngle / 50f);
                    }
                    else
                    {
                        locEulAng.y += 90f;
                    }
                }
                guideDirStrikerTrans.eulerAngles = locEulAng;
            }
            else
            {
                guideDirStrikerTrans.position = guideColRingPosVec;
                guideDirStrikerTrans.forward = guideReflectDirVec;
            }
            // The target arrow sits at the piece's centre, pointing away from the contact.
            guideDirTargetTrans.position = lineHit.point - lineHit.normal * sCastRadiusStriker;
            guideDirTargetTrans.forward = -lineHit.normal;
            lastTargetVector = guideDirTargetTrans.forward;

            // The aim line ends 0.54 before the contact.
            guideMainLineTransform.SetScaleZ(lineHit.distance - 0.54f);
            // With no guide, only the positions and vectors above are updated.
            if (guideType == GUIDE_TYPE.NO)
            {
                return;
            }

            if (lineHit.collider.tag == "ballTag")
            {
                // The piece arrow appears only with the LONG guide, on a piece hit, on a human
                // turn.
                if (guideType == GUIDE_TYPE.LONG && !aiPlaying && !guideDirTargetMesh.activeSelf)
                {
                    guideDirTargetMesh.SetActive(true);
                }
            }
            else
            {
                if (guideDirTargetMesh.activeSelf)
                {
                    guideDirTargetMesh.SetActive(false);
                }
            }
        }

        // The MED guide draws a plain line from the striker to the table side along the aim.
        if (guideType == GUIDE_TYPE.MED)
        {
            guideFullLineTransform.position = guideMainLineTransform.position;
            guideFullLineTransform.rotation = guideMainLineTransform.rotation;
            if (Physics.Raycast(thisTransform.position, cueParentObjTransform.forward, out lineHit, 100f, tableSideLayerMask))
            {
                guideFullLineTransform.SetScaleZ(lineHit.distance);
            }
        }
    }

    /// <summary>
    /// Turns guide parts on or off: MED shows only the full line, FULL adds the aim line and ring,
    /// and LONG adds both direction arrows at fixed lengths.
    /// </summary>
    void showGuideWithType(GUIDE_TYPE val)
    {
        switch (val)
        {
            case GUIDE_TYPE.NO:
                guideMainLineRenderer.enabled = false;
                guideColRingRenderer.enabled = false;
                guideDirStrikerMesh.SetActive(false);
                guideDirTargetMesh.SetActive(false);
                guideFullLineTransform.gameObject.SetActive(false);
                break;
            case GUIDE_TYPE.MED:
                guideMainLineRenderer.enabled = false;
                guideColRingRenderer.enabled = false;
                guideDirStrikerMesh.SetActive(false);
                guideDirTargetMesh.SetActive(false);
                guideFullLineTransform.gameObject.SetActive(true);
                break;
            case GUIDE_TYPE.FULL:
                guideMainLineRenderer.enabled = true;
                guideColRingRenderer.enabled = true;
                guideDirStrikerMesh.SetActive(false);
                guideDirTargetMesh.SetActive(false);
                guideFullLineTransform.gameObject.SetActive(false);
                break;
            case GUIDE_TYPE.LONG:
                guideMainLineRenderer.enabled = true;
                guideColRingRenderer.enabled = true;
                guideDirStrikerMesh.SetActive(true);
                guideDirTargetMesh.SetActive(true);
                guideFullLineTransform.gameObject.SetActive(false);
                guideDirStrikerScalerTrans.localScale = new Vector3(guideDirStrikerScalerTrans.localScale.x, guideDirStrikerScalerTrans.localScale.y, 1.6f);
                guideDirTargetScalerTrans.localScale = new Vector3(guideDirTargetScalerTrans.localScale.x, guideDirTargetScalerTrans.localScale.y, 4f);
                break;
        }
    }
    #endregion // Guide Line & Cue

    #region Some Functions
    /// <summary>
    /// Re-parents the camera and blends its projection back to the saved perspective over 5 s.
    /// Update's follow code then eases it into position.
    /// </summary>
    void cameraSwitchMode(CAMERA_MODE val)
    {
        switch (val)
        {
            case CAMERA_MODE.MAIN_MENU:
                cameraObjTransform.parent = camParentObjMainMenuTransform;
                BlendToMatrix(perspective, 5f);
                RenderSettings.ambientEquatorColor = camNormalAmbientColor;
                break;
            case CAMERA_MODE.NORMAL:
                cameraObjTransform.parent = camParentObjInGameTransform;
                BlendToMatrix(perspective, 5f);
                RenderSettings.ambientEquatorColor = camNormalAmbientColor;
                break;
        }
    }

    /// <summary>
    /// Sets isKinematic on every active piece except the one at index exception; pass 99 to include
    /// all of them.
    /// </summary>
    void setAllBallKinematic(bool val, int exception)
    {
        for (i = 0; i < TOTAL_BALLS_COUNT; i++)
        {
            if (exception != i && ballsArray[i].activeSelf)
            {
                ballsRigidbodyArray[i].isKinematic = val;
            }
        }
    }

    /// <summary>
    /// Puts a piece back on the board. It tries the queen's starting spot, then up to 11 random
    /// spots within ±2 of the centre, and uses the last one tried even if occupied. Other pieces
    /// freeze while three delayed checks separate overlaps.
    /// </summary>
    void returnPieceToBoard(int val)
    {
        ballToBePlaced = val;
        setAllBallKinematic(true, 99);

        Collider[] aiSpotCheckArray;
        Vector3 aiPosTemp = ballPositions[18];
        aiSpotCheckArray = Physics.OverlapSphere(aiPosTemp, 0.51f, ballsLayerMask);
        if (aiSpotCheckArray.Length > 0)
        {
            i = 11;
            do
            {
                aiPosTemp.x = Random.Range(-2f, 2f);
                aiPosTemp.z = Random.Range(-2f, 2f);
                aiSpotCheckArray = Physics.OverlapSphere(aiPosTemp, 0.51f, ballsLayerMask);
                i--;
            }
            while (aiSpotCheckArray.Length > 0 && i > 0);
        }

        ballsArray[ballToBePlaced].SetActive(true);
        ballsArray[ballToBePlaced].transform.position = aiPosTemp;
        ballsRigidbodyArray[ballToBePlaced].velocity = Vector3.zero;
        ballsRigidbodyArray[ballToBePlaced].constraints |= RigidbodyConstraints.FreezePosition;

        Invoke("checkBallPlacementCollision", 0.15f);
        Invoke("checkBallPlacementCollision", 0.3f);
        Invoke("checkBallPlacementCollision", 0.45f);
    }

    /// <summary>
    /// Pushes the placed piece out to 1.1 units from any active piece nearer than 1, then lets all
    /// pieces move again.
    /// </summary>
    void checkBallPlacementCollision()
    {
        for (i = 0; i < TOTAL_BALLS_COUNT; i++)
        {
            if (i != ballToBePlaced)
            {
                if (ballsArray[i].activeSelf)
                {
                    if (Vector3.Distance(ballsArray[ballToBePlaced].transform.position, ballsArray[i].transform.position) < 1f)
                    {
                        ballsArray[ballToBePlaced].transform.position = ballsArray[i].transform.position + ((ballsArray[ballToBePlaced].transform.position - ballsArray[i].transform.position).normalized * 1.1f);
                    }
                }
            }
        }
        setAllBallKinematic(false, 99);
    }

    /// <summary>
    /// Every 0.5 s, shows the colour sprite of the current shooter.
    /// </summary>
    void guiBallDisplay8BallInvoke()
    {
        if ((int)currentTurn == 0)
        {
            guiBallIntToDisplay = 0;
        }
        else
        {
            guiBallIntToDisplay = 1;
        }
        guiBallDisplayImg.sprite = guiBallsTex[guiBallIntToDisplay];
    }

    /// <summary>
    /// Sets the score and its on-screen text.
    /// </summary>
    void updateScore(int val)
    {
        scoreValue = val;
        guiScoreDisplayText.text = scoreValue + string.Empty;
    }

    /// <summary>
    /// Shows a notification with any pending prefix, which is used once.
    /// </summary>
    void showNotification(string msg, float timeout = 3f)
    {
        notificationScript.notifText = alertOptionalTextPrefix + msg;
        notificationScript.timeout = timeout;
        notifScriptComp.showNotification();
        alertOptionalTextPrefix = string.Empty;
    }

    /// <summary>
    /// Runs deferred actions when a notification ends: the toss start, the AI's move, then the end
    /// of the game.
    /// </summary>
    public void onNotificationComplete()
    {
        if (!tossDone)
        {
            gameStartAfterToss();
        }
        if (scheduleAiModeBasedCallAfterNotif)
        {
            aiModeBasedCall();
        }
        if (scheduleGameCompleteAfterNotif)
        {
            gameCompleteEvent();
        }
    }

    void showBottomBlinkingText(string val)
    {
        bottomBlinkingTextObj.SetActive(true);
        bottomBlinkingTextText.text = val;
    }

    void hideBottomBlinkingText()
    {
        bottomBlinkingTextObj.SetActive(false);
    }

    /// <summary>
    /// Turns the cue to face +z for player 1 or -z for player 2 and syncs the yaw values. It then
    /// reapplies the camera mode, which re-parents the camera detached here.
    /// </summary>
    void resetCueAndCamDirection()
    {
        cameraObjTransform.parent = null;
        cueParentObjTransform.LookAt(cueParentObjTransform.position + new Vector3(0f, 0f, 5 * ((int)currentTurn == 0 ? 1 : -1)));
        inputToRotTarget.x = cueParentObjTransform.eulerAngles.y;
        inputToRotValue.x = inputToRotTarget.x;
        cueObjectTransform.localEulerAngles = new Vector3(cueRotValueY, cueObjectTransform.localEulerAngles.y, cueObjectTransform.localEulerAngles.z);
        cueGroupTransform.localPosition = new Vector3(0, 0f, -(0.5f + (cueDistance * 3.5f)));
        cueRotValueX = inputToRotValue.x;
        cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);
        camParentRotation = Quaternion.Euler(camParentRotValueY, inputToRotValue.x, 0.0f);
        camParentObjInGameTransform.rotation = camParentRotation;
        cameraMode = cameraPrevMode;
        cameraSwitchMode(cameraMode);
    }

    /// <summary>
    /// Builds the pause screen's text (player and target colour, or mode details) in the static
    /// pauseStatsText. It pauses at once, while unpausing waits for the transition.
    /// </summary>
    void pauseGameFunction()
    {
        string tempStringD01 = string.Empty;

        switch (gameMode)
        {
            case GAME_MODE.CLASSIC:
                if (ballsAssignment[(int)currentTurn] == BALLS.WHITE)
                {
                    tempStringD01 = "\nTarget Coins:  White";
                }
                else
                {
                    tempStringD01 = "\nTarget Coins:  Black";
                }
                break;
            case GAME_MODE.CHALLENGES:
                tempStringD01 = "Playing Challenges\nLevel: " + (curChallengeLevel + 1);
                break;
            case GAME_MODE.TIME_TRIAL:
                tempStringD01 = "Playing Time Trial\nBest Score: " + ttBestScore;
                break;
            case GAME_MODE.PRACTICE:
                tempStringD01 = "Playing Practice Mode\nRack: " + (practiceCurRackNum + 1);
                break;
        }

        pauseStatsText = string.Empty;
        if (modeType != MODE_TYPE.SOLO)
        {
            pauseStatsText = pauseStatsText + "Player:  " + playerNames[(int)currentTurn];
        }
        pauseStatsText = pauseStatsText + tempStringD01;

        switchScreen("Pause");
        pauseUnpauseGame();
    }

    /// <summary>
    /// Pausing sets the time scale to 0, which freezes physics, invokes and Time.time timers.
    /// Resuming restores the human's controls when they may shoot.
    /// </summary>
    void pauseUnpauseGame()
    {
        bGamePaused = !bGamePaused;
        if (bGamePaused)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            showPowerMeter(false);
            blurGameView(true);
            Time.timeScale = 0f;
        }
        else
        {
            if (aiPlaying)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }

            if (modeType != MODE_TYPE.SINGLE_PLAYER || (int)currentTurn == 0)
            {
                switchControls();
                if (ballIsStanding && !bBallInHand && tossDone)
                {
                    showPowerMeter(true);
                }
            }
            if (ballIsStanding && !bBallInHand && !aiPlaying && tossDone)
            {
                toggleSelectedCue(true);
                showGuideWithType(guideType);
            }
            blurGameView(false);
            Time.timeScale = 1f;
        }
    }
    #endregion // Some Functions

    // AAA_GameStuff Start
    void replaceAllBalls()
    {
        strikeCount = 0;
        ballsPottedCount = 0;
        ballsPottedArray = new int[2];
        ballsReplaced = true;
        rackRotateTouchTriggerObj.SetActive(true);
        ballsAssignment = new BALLS[] { BALLS.WHITE, BALLS.BLACK };
        if (!aiPlaying)
        {
            showGuideWithType(guideType);
            toggleSelectedCue(true);
            showPowerMeter(true);
        }
        activateBalls(true);

        if (modeType == MODE_TYPE.SINGLE_PLAYER && currentTurn == TURN.PLAYER_2)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            aiStart();
        }
    }

    /// <summary>
    /// Lays out the rack with its position frozen. Standard modes use the saved layout of all 19
    /// pieces. Challenges place the level's own pieces from index 9 and, from level 2, enemy pieces
    /// from index 0, mapping each stored point to x and z.
    /// </summary>
    void activateBalls(bool val)
    {
        if (val)
        {
            switch (gameMode)
            {
                case GAME_MODE.CLASSIC:
                case GAME_MODE.TIME_TRIAL:
                case GAME_MODE.PRACTICE:
                    {
                        guiBallIntToDisplay = 0;
                        guiBallDisplayImg.sprite = guiBallsTex[guiBallIntToDisplay];
                        for (i = 0; i < TOTAL_BALLS_COUNT; i++)
                        {
                            if (!ballsArray[i].activeSelf)
                            {
                                ballsArray[i].SetActive(true);
                            }
                            ballsArray[i].transform.position = ballPositions[i];
                            ballsRigidbodyArray[i].velocity = Vector3.zero;
                            ballsRigidbodyArray[i].constraints |= RigidbodyConstraints.FreezePosition;
                        }
                    }
                    break;

                case GAME_MODE.CHALLENGES:
                    {
                        for (i = 0; i < TOTAL_BALLS_COUNT; i++)
                        {
                            ballsArray[i].SetActive(false);
                        }

                        for (i = 0; i < challengeArrays.normalPos[curChallengeLevel].Length; i++)
                        {
                            if (!ballsArray[9 + i].activeSelf)
                            {
                                ballsArray[9 + i].SetActive(true);
                            }
                            ballsArray[9 + i].transform.position = new Vector3(challengeArrays.normalPos[curChallengeLevel][i].x, BALLS_DEFAULT_Y_POS, challengeArrays.normalPos[curChallengeLevel][i].y);
                            ballsRigidbodyArray[9 + i].velocity = Vector3.zero;
                            ballsRigidbodyArray[9 + i].constraints |= RigidbodyConstraints.FreezePosition;
                        }

                        // if challenge select is greater than zero add enemy pieces
                        if (curChallengeLevel > 0)
                        {
                            for (i = 0; i < challengeArrays.enemyPos[curChallengeLevel].Length; i++)
                            {
                                if (!ballsArray[i].activeSelf)
                                {
                                    ballsArray[i].SetActive(true);
                                }
                                ballsArray[i].transform.position = new Vector3(challengeArrays.enemyPos[curChallengeLevel][i].x, BALLS_DEFAULT_Y_POS, challengeArrays.enemyPos[curChallengeLevel][i].y);
                                ballsRigidbodyArray[i].velocity = Vector3.zero;
                                ballsRigidbodyArray[i].constraints |= RigidbodyConstraints.FreezePosition;
                            }
                        }
                    }
                    break;
            }
            for (i = 0; i < TOTAL_BALLS_COUNT; i++)
            {
                // Each inner mesh starts at a random offset of 5..10 units on each axis, for the
                // entry animation; the int Random.Range excludes 11.
                ballsInnerMeshArray[i].transform.position = new Vector3(Random.Range(5, 11) * getRandomOneOrMinusOne(), 4.1f, Random.Range(5, 11) * getRandomOneOrMinusOne());
            }
            coinsComingIndexAnim = 18;
            CancelInvoke("coinsComingStartAnimInvoke");
            // Starts one piece's entry animation every 0.05 s, from 18 down to 0.
            InvokeRepeating("coinsComingStartAnimInvoke", 0f, 0.05f);
        }
        else
        {
            for (i = 0; i < TOTAL_BALLS_COUNT; i++)
            {
                ballsArray[i].SetActive(false);
            }
        }
    }

    void coinsComingStartAnimInvoke()
    {
        ballsInnerMeshArray[coinsComingIndexAnim].GetComponent<coinsComingAnim>().enabled = true;
        coinsComingIndexAnim--;
        if (coinsComingIndexAnim < 0)
        {
            CancelInvoke("coinsComingStartAnimInvoke");
        }
    }

    #region OnTriggerStuff
    /// <summary>
    /// Fires while the striker is a trigger (placement) or when it enters a trigger such as a
    /// pocket. Pockets give a foul, pocket sounds play, and touching a piece while placing blocks
    /// the shot.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (bGameOver)
        {
            return;
        }

        if (collision.GetComponent<Collider>().name == "holesTrigger")
        {
            cueBallPotted = true;
            thisRigidbody.velocity = Vector3.zero;
            if (gameMode == GAME_MODE.TIME_TRIAL)
            {
                showNotification("FOUL!\nStriker Pocketed", 3f);
                // A pocketed striker in time trial removes TOTAL_CHALLENGE_LEVELS (30) seconds,
                // clears the streak and takes 0.5 off the multiplier, but not below 1.
                ttCurrentTime -= TOTAL_CHALLENGE_LEVELS;
                ttBackToBackPots = 0;
                for (i = 0; i < 6; i++)
                {
                    ttBallsDisplayImgs[i].sprite = guiBallsTex[guiBallsTex.Length - 1];
                }
                ttScoreMultiplier -= 0.5f;
                if (ttScoreMultiplier < 1f)
                {
                    ttScoreMultiplier = 1f;
                }
                guiScoreMultiplierText.text = "x" + ttScoreMultiplier;
            }
            else
            {
                showNotification("FOUL!\nStriker Pocketed", 3f);
                // In challenges a pocketed striker ends the level as failed after the message.
                if (gameMode == GAME_MODE.CHALLENGES)
                {
                    bGameOver = true;
                    scheduleGameCompleteAfterNotif = true;
                    return;
                }
            }
        }

        if (collision.GetComponent<Collider>().name == "holesSoundTrigger")
        {
            playSoundFX(ballPocketSounds[Random.Range(0, ballPocketSounds.Length)], 1f);
        }

        // While a human places or aims, touching a piece marks the spot invalid until
        // OnTriggerExit clears it.
        if (ballIsStanding && collision.GetComponent<Collider>().tag == "ballTag" && !aiPlaying)
        {
            strikerPlaceble = false;
            golaErrorObj.SetActive(true);
            showPowerMeter(false);
            showBottomBlinkingText("Don't Touch The Coins");
        }
    }
    /// <summary>
    /// Clears the placement error only when no piece lies within 0.7 of the striker.
    /// </summary>
    void OnTriggerExit(Collider collision)
    {
        if (ballIsStanding && collision.GetComponent<Collider>().tag == "ballTag")
        {
            Collider[] tempStrikerPlacementCheckArray = Physics.OverlapSphere(transform.position, 0.7f, ballsLayerMask);
            if (tempStrikerPlacementCheckArray.Length == 0 && !aiPlaying)
            {
                strikerPlaceble = true;
                golaErrorObj.SetActive(false);
                showPowerMeter(true);
                hideBottomBlinkingText();
            }
        }
    }

    /// <summary>
    /// The first rail contact of a shot snaps the striker to the predicted contact point and turns
    /// it onto the predicted rebound at the same speed, so the bounce matches the guide. The y test
    /// limits this to contacts on the table.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (bGameOver)
        {
            return;
        }

        if (collision.collider.tag == "colSideTag")
        {
            if (thisTransform.position.y > 3.15f)
            {
                if (!collidedWithSide)
                {
                    thisTransform.position = aimColRingPosOnHit;
                    thisRigidbody.velocity = cueBallReboundVector * thisRigidbody.velocity.magnitude;
                    collidedWithSide = true;
                }
                // A rail sound plays only for hits less than 80° from the normal, with volume
                // speed / 45, clamped to 0.06..1, and not while one is playing.
                if (soundEnabled && !railHitAudioComponent.isPlaying && Vector3.Angle(thisRigidbody.velocity, collision.contacts[0].normal) < 80f)
                {
                    railHitAudioTransform.position = thisTransform.position;
                    railHitAudioComponent.volume = Mathf.Clamp(thisRigidbody.velocity.magnitude / 45f, 0.06f, 1f);
                    railHitAudioComponent.PlayOneShot(railHitSound);
                }
            }
        }
        if (collision.collider.tag == "ballTag")
        {
            if (!firstBallTouched && !bBallInHand)
            {
                if (!checkFixedUpdateBallTouch)
                {
                    // After a rail, the first piece contact counts as the first touch, unless the
                    // scripted contact is still pending.
                    if (collidedWithSide)
                    {
                        if (!ballIsStanding)
                        {
                            firstBallTouched = true;
                        }
                    }
                }
            }
            // Piece hits faster than 0.05 play a random hit sound.
            if (thisRigidbody.velocity.magnitude > 0.05f)
            {
                playSoundFX(ballsHitSound[Random.Range(0, ballsHitSound.Length)], Mathf.Clamp(thisRigidbody.velocity.magnitude / 30f, 0.04f, 1f));
            }
        }
    }

    /// <summary>
    /// Takes the pocketed piece's 1-based name (1..9 white, 10..18 black, 19 queen) and removes
    /// that piece. The mode's rules then apply.
    /// </summary>
    public void holesTriggerOnEnter(int ballName)
    {
        if (bGameOver)
        {
            return;
        }

        ballsArray[ballName - 1].SetActive(false);
        ballsRigidbodyArray[ballName - 1].constraints |= RigidbodyConstraints.FreezePosition;
        ballsPottedCount++;
        if (!aiPlaying)
        {
            totalBallsPocketed++;
        }
        switch (gameMode)
        {
            case GAME_MODE.CLASSIC:
                // Colour counts rise whoever pockets the piece; a pot keeps the turn only when it
                // matches the shooter's colour. An own pot covers a waiting queen.
                if (ballName < 10)
                {
                    if (ballsAssignment[(int)currentTurn] == BALLS.WHITE)
                    {
                        ballPottedInThisTurn = true;
                        if (curQueenState == QUEEN_STATE.WAIT_COVER)
                        {
                            curQueenState = QUEEN_STATE.POTTED_BY_P1;
                            showNotification("Queen covered by " + playerNames[0], 3f);
                        }
                    }
                    ballsPottedArray[0]++;
                }
                else if (ballName < TOTAL_BALLS_COUNT)
                {
                    if (ballsAssignment[(int)currentTurn] == BALLS.BLACK)
                    {
                        ballPottedInThisTurn = true;
                        if (curQueenState == QUEEN_STATE.WAIT_COVER)
                        {
                            curQueenState = QUEEN_STATE.POTTED_BY_P2;
                            showNotification("Queen covered by " + playerNames[1], 3f);
                        }
                    }
                    ballsPottedArray[1]++;
                }
                else
                {
                    // The queen always counts as the shooter's pot and then waits for cover.
                    ballPottedInThisTurn = true;
                    curQueenState = QUEEN_STATE.WAIT_COVER;
                    showNotification("Queen needs cover.", 3f);
                }
                break;
            case GAME_MODE.CHALLENGES:
                // The level is won when the pocketed count equals the number of the level's own
                // pieces. Pocketing an enemy piece (name 1..9) fails the level unless it is
                // already won.
                if (ballName > 9)
                {
                    if (ballsPottedCount == challengeArrays.normalPos[curChallengeLevel].Length)
                    {
                        if (!bGameOver)
                        {
                            bChallengeWon = true;
                            gameCompleteEvent();
                        }
                    }
                }
                else
                {
                    if (!bChallengeWon)
                    {
                        gameCompleteEvent();
                    }
                }
                break;
            case GAME_MODE.TIME_TRIAL:
                ballPottedInThisTurn = true;
                // Each pot scores 250 × multiplier (375 at 1.5) and adds 10 seconds minus the rack
                // number, at least 1.
                updateScore((int)(scoreValue + 250f * ttScoreMultiplier));
                int tempInt = 10 - ttCurrentRackNum;
                if (tempInt < 1)
                {
                    tempInt = 1;
                }
                ttCurrentTime += tempInt;
                ttBackToBackPots++;
                // The first six pots of a streak show their colour in the row.
                if (ttBackToBackPots <= 6)
                {
                    if (ballName < 10)
                    {
                        ttBallsDisplayImgs[ttBackToBackPots - 1].sprite = guiBallsTex[0];
                    }
                    else if (ballName < TOTAL_BALLS_COUNT)
                    {
                        ttBallsDisplayImgs[ttBackToBackPots - 1].sprite = guiBallsTex[1];
                    }
                    else
                    {
                        ttBallsDisplayImgs[ttBackToBackPots - 1].sprite = guiBallsTex[2];
                    }
                }
                break;
        }

        if (aiPlaying)
        {
            if (ballPottedInThisTurn)
            {
                // The AI counts pots only after the first shot of the rack.
                if (strikeCount > 1)
                {
                    aiBallsPottedInThisTurn++;
                }
            }
        }
    }

    public void holesSoundTriggerOnEnter()
    {
        playSoundFX(ballPocketSounds[Random.Range(0, ballPocketSounds.Length)], 1f);
    }
    #endregion // OnTriggerStuff

    #region Menu System
    /// <summary>
    /// Maps each screen name to its index and finds each screen under Canvas. Every screen except
    /// MainMenu is deactivated; switchScreen relies on that state.
    /// </summary>
    void setupMenuSystem()
    {
        curScreen = screensNameStringsArray[0];
        prevScreen = screensNameStringsArray[0];
        screensNameArray = new Hashtable();
        screensObjArray = new GameObject[screensNameStringsArray.Length];
        for (i = 0; i < screensObjArray.Length; i++)
        {
            screensNameArray.Add(screensNameStringsArray[i], i);
            screensObjArray[i] = GameObject.Find("Canvas/" + screensNameStringsArray[i]);
            if (i > 0)
            {
                screensObjArray[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Drives screen transitions with real time. btnAnimValue eases to 1, then the pending action
    /// runs by name, the screens swap, and the target returns to 0 so the new screen animates in.
    /// </summary>
    void updateMenuSystem()
    {
        dtTimeAtCurrentFrame = Time.realtimeSinceStartup;
        deltaTimeCustom = dtTimeAtCurrentFrame - dtTimeAtLastFrame;
        dtTimeAtLastFrame = dtTimeAtCurrentFrame;

        // Nothing animates in the first half second after load.
        if (Time.timeSinceLevelLoad > 0.5f)
        {
            if (curScreen != "InGame")
            {
                gameNamePos = Mathf.SmoothDamp(gameNamePos, gameNameTargetPos, ref gameNameVel, 0.15f, Mathf.Infinity, deltaTimeCustom);
            }
            // The finish tolerance is looser (0.05) when easing out to 1 than when easing in to 0
            // (0.003).
            btnAnimCompleteCheckVal = btnAnimTarget == 1f ? 0.05f : 0.003f;

            if (Mathf.Abs(btnAnimValue - btnAnimTarget) >= btnAnimCompleteCheckVal)
            {
                bAnimateGui = true;
                btnAnimValue = Mathf.SmoothDamp(btnAnimValue, btnAnimTarget, ref btnAnimVel, 0.15f, Mathf.Infinity, deltaTimeCustom);
            }
            else if (Mathf.Abs(btnAnimValue - btnAnimTarget) > 0f)
            {
                bAnimateGui = false;
                btnAnimValue = btnAnimTarget;

                if (whatToDoAfterMenuAnim != string.Empty)
                {
                    // The pending action is called by name with Invoke, so it must be a method on
                    // this class.
                    Invoke(whatToDoAfterMenuAnim, 0f);
                }

                if (screenToGoAfterMenuAnim != "null")
                {
                    screensObjArray[(int)screensNameArray[curScreen]].SetActive(false);
                    btnAnimTarget = 0f;
                    curScreen = screenToGoAfterMenuAnim;
                    screensObjArray[(int)screensNameArray[curScreen]].SetActive(true);
                }
                whatToDoAfterMenuAnim = string.Empty;
                screenToGoAfterMenuAnim = "null";
            }
        }
    }

    /// <summary>
    /// Asks for a screen change that happens after the out-animation. A value already at 1 drops to
    /// 0 so the animation replays. A second call before it finishes replaces the target.
    /// </summary>
    public void switchScreen(string targetScreen)
    {
        if (btnAnimValue == 1f)
        {
            btnAnimValue = 0f;
        }
        btnAnimTarget = 1f;
        prevScreen = curScreen;
        screenToGoAfterMenuAnim = targetScreen;
    }

    /// <summary>
    /// Runs a method by name after the transition, without changing the screen.
    /// </summary>
    void doThisAfterAnim(string action)
    {
        if (btnAnimValue == 1f)
        {
            btnAnimValue = 0f;
        }
        btnAnimTarget = 1f;
        whatToDoAfterMenuAnim = action;
    }

    /// <summary>
    /// Returns to the screen that was current at the last switchScreen call.
    /// </summary>
    void switchToPrevScreen()
    {
        if (btnAnimValue == 1f)
        {
            btnAnimValue = 0f;
        }
        btnAnimTarget = 1f;
        screenToGoAfterMenuAnim = prevScreen;
    }

    /// <summary>
    /// Slides the game title in (0) or out (1); it eases only while not in game.
    /// </summary>
    public void gameNameIn()
    {
        gameNameTargetPos = 0f;
    }
    public void gameNameOut()
    {
        gameNameTargetPos = 1f;
    }
    #endregion // Menu System

    #region Links
    public void goToTorvevanGamesSite()
    {
        Application.OpenURL("http://www.studio.example/");
    }
    public void goToFacebook()
    {
        Application.OpenURL("fb://page/100000000000");
    }
    public void goToTwitter()
    {
        Application.OpenURL("http://twitter.com/examplestudio");
    }
    public void goToYouTube()
    {
        Application.OpenURL("http://www.youtube.com/examplestudio");
    }
    public void goToGameCenter()
    {
        // Game Center is disabled
    }
    /// <summary>
    /// Opens the store page held in URL_PAID_GAME.
    /// </summary>
    public void onClickBuyAdFreeGame()
    {
        Application.OpenURL(URL_PAID_GAME);
    }
    #endregion // Links

    #region Audio
    /// <summary>
    /// Plays through the shared static source only when sound is on; the volume is set on the
    /// source right before the clip.
    /// </summary>
    public static void playSoundFX(AudioClip sClip, float vol)
    {
        if (soundEnabled)
        {
            audioComponent.volume = vol;
            audioComponent.PlayOneShot(sClip);
        }
    }

    public void playButtonClickSound()
    {
        playSoundFX(buttonClickSound, 1f);
    }
    #endregion // Audio

    #region Use_full_funcs
    /// <summary>
    /// Formats seconds as hours, minutes and seconds, leaving out zero parts: 3725 gives "1h 2m
    /// 5s", and 0 or less gives "- -".
    /// </summary>
    string formatTime(int curTime)
    {
        if (curTime > 0)
        {
            int TempH = curTime / 3600;
            int tempM = (curTime % 3600) / 60;
            int tempS = curTime % 60;
            return ((TempH > 0 ? TempH + "h " : string.Empty) + (tempM > 0 ? tempM + "m " : string.Empty) + (tempS > 0 ? tempS + "s" : string.Empty));
        }
        return "- -";
    }
    /// <summary>
    /// Formats seconds as m:ss, so 125 gives "2:05".
    /// </summary>
    string formatInGameTime(int curTime)
    {
        int minutes = curTime / 60;
        int seconds = curTime % 60;
        return minutes + ":" + ((seconds < 10) ? "0" + seconds : seconds.ToString());
    }

    /// <summary>
    /// The int Random.Range(1, 3) gives 1 or 2, which maps to -1 or 1.
    /// </summary>
    int getRandomOneOrMinusOne()
    {
        return (Random.Range(1, 3) * 2) - 3;
    }
    #endregion // Use_full_funcs

    #region Message_Box_Stuff
    public void askResetStats()
    {
        messageBoxCancelYes("Are you sure you want to reset the Stats?", string.Empty, "callbackResetStats", new string[] { "CANCEL", "YES" });
    }

    public void askRestartGame()
    {
        messageBoxCancelYes("Are you sure you want to restart the game? Game progress will be lost.", string.Empty, "callbackRestart", new string[] { "CANCEL", "YES" });
    }

    public void askQuitGame()
    {
        messageBoxCancelYes("Are you sure you want to quit the game?", string.Empty, "callbackQuit", new string[] { "CANCEL", "YES" });
    }

    public void askResetGame()
    {
        messageBoxCancelYes("All your progress and settings will be reset. Are you sure you want to do this?\n(Requires Restart)", string.Empty, "callbackResetGame", new string[] { "CANCEL", "YES" });
    }

    void messageBoxOk(string msg, string callback1)
    {
        messageBoxScript.msgText = msg;
        messageBoxScript.msgConfirmCallback1 = callback1;
        messageBoxScript.messageType = MESSAGE_TYPE.OK;
        switchScreen("MessageBox");
    }

    /// <summary>
    /// callback1 runs on cancel and callback2 on yes, invoked by name. An empty string means
    /// nothing runs.
    /// </summary>
    void messageBoxCancelYes(string msg, string callback1, string callback2, string[] btnsText)
    {
        messageBoxScript.msgText = msg;
        messageBoxScript.msgConfirmCallback1 = callback1;
        messageBoxScript.msgConfirmCallback2 = callback2;
        messageBoxScript.msgBtnsText[0] = btnsText[0];
        messageBoxScript.msgBtnsText[1] = btnsText[1];
        messageBoxScript.messageType = MESSAGE_TYPE.CANCEL_YES;
        switchScreen("MessageBox");
    }

    /// <summary>
    /// Runs the cancel callback if one is set, then returns to the screen that opened the box.
    /// </summary>
    void messageBoxOnCancel()
    {
        if (messageBoxScript.msgConfirmCallback1 != string.Empty)
        {
            Invoke(messageBoxScript.msgConfirmCallback1, 0f);
        }
        switchToPrevScreen();
    }

    public void messageBoxOnYes()
    {
        if (messageBoxScript.msgConfirmCallback2 != string.Empty)
        {
            Invoke(messageBoxScript.msgConfirmCallback2, 0f);
        }
        switchToPrevScreen();
    }

    #region Callbacks
    void callbackResetStats()
    {
        totalGamesWonSinglePlayer = 0;
        totalBallsPocketed = 0;
        totalTimePlayed = 0;
        totalTimeFormated = "- -";
        totalGamesPlayed = 0;
        PlayerPrefs.SetInt("totalGamesWonSinglePlayer", 0);
        PlayerPrefs.SetInt("totalBallsPocketed", 0);
        PlayerPrefs.SetInt("totalTimePlayed", 0);
        PlayerPrefs.SetInt("totalGamesPlayed", 0);
        ttBestScore = 0;
        PlayerPrefs.SetInt("ttBestScore", 0);
    }

    void callbackRestart()
    {
        startNewGame();
    }

    void callbackQuit()
    {
        quitToMainMenu();
    }

    /// <summary>
    /// Clears every saved key, then resets the in-memory stats. Other in-memory settings stay until
    /// restart.
    /// </summary>
    void callbackResetGame()
    {
        PlayerPrefs.DeleteAll();
        callbackResetStats();
    }

    void callbackCloseGame()
    {
        Application.Quit();
    }
    #endregion // Callbacks
    #endregion // Message_Box_Stuff

    #region Settings_And_Options_Stuff
    /// <summary>
    /// Fills the Settings screen from the loaded values. A left hand flips the control image with
    /// an x scale of -1.
    /// </summary>
    void setupSettings()
    {
        settingsControlImgs[0].sprite = controlsTexArray[(int)controlMode[0]];
        settingsControlImgs[1].sprite = controlsTexArray[(int)controlMode[1]];

        settingsControlImgs[0].gameObject.transform.SetScaleX(handMode[0] == HAND_MODE.Left ? -1 : 1);
        settingsControlImgs[1].gameObject.transform.SetScaleX(handMode[1] == HAND_MODE.Left ? -1 : 1);

        settingsControlTexts[0].text = controlNames[(int)controlMode[0]];
        settingsControlTexts[1].text = controlNames[(int)controlMode[1]];
        settingsHandModeTexts[0].text = handMode[0] + " Handed";
        settingsHandModeTexts[1].text = handMode[1] + " Handed";

        settingsGuideImg.sprite = guideSelectionTex[(int)guideType];
        settingsGuideText.text = guideNames[(int)guideType];

        GameObject.Find("Canvas/Settings/BG/Group0/MusicSlider").GetComponent<Slider>().value = musicVol;
        settingsSensitivitySlider.value = sensitivityValue;
        settingsPowderAmountSlider.value = powderAmountVal;

        switchSettingsGroup(0);
    }

    public void goToSettings()
    {
        switchScreen("Settings");
        cameraRenderTextureUIObj.SetActive(true);
    }

    /// <summary>
    /// Cycles that player's control 0→1→2→0 and marks the first-run control choice as done.
    /// </summary>
    public void onClickControlSelection(int val)
    {
        int temp01 = (int)controlMode[val];
        temp01++;
        if (temp01 > 2)
        {
            temp01 = 0;
        }
        controlMode[val] = (CONTROLS)temp01;
        settingsControlImgs[val].sprite = controlsTexArray[temp01];
        settingsControlTexts[val].text = controlNames[(int)controlMode[val]];
        if (!userSelControlDone)
        {
            PlayerPrefs.SetInt("userSelControlDone", 1);
            userSelControlDone = true;
        }
    }

    public void onClickHandModeSelect(int val)
    {
        if (handMode[val] == HAND_MODE.Right)
        {
            handMode[val] = HAND_MODE.Left;
        }
        else
        {
            handMode[val] = HAND_MODE.Right;
        }
        Vector3 tempScale = settingsControlImgs[val].gameObject.transform.localScale;
        tempScale.x = handMode[val] == HAND_MODE.Left ? -1 : 1;
        settingsControlImgs[val].gameObject.transform.localScale = tempScale;
        settingsHandModeTexts[val].text = handMode[val] + " Handed";
    }

    /// <summary>
    /// Cycles the guide NO→MED→FULL→LONG→NO.
    /// </summary>
    public void onClickGuideSelection()
    {
        guideType = guideType + 1;
        if ((int)guideType > 3)
        {
            guideType = GUIDE_TYPE.NO;
        }
        settingsGuideImg.sprite = guideSelectionTex[(int)guideType];
        settingsGuideText.text = guideNames[(int)guideType];
    }

    public void onRoomEnabledToggle(bool val)
    {
        roomEnabled = val;

        // Applies only once both room objects have been found, since this can be called before
        // Start.
        if (roomObj1 && roomObj0)
        {
            activateSelectedRoom();
        }
    }

    void activateSelectedRoom()
    {
        if (roomEnabled)
        {
            roomObj1.SetActive(true);
            roomObj0.SetActive(false);
        }
        else
        {
            roomObj0.SetActive(true);
            roomObj1.SetActive(false);
        }
    }

    public void onSoundEnabledToggle(bool val)
    {
        soundEnabled = val;
    }

    /// <summary>
    /// Paused uses the in-game multiplier and otherwise the menu one; a slider at 0.7 gives 0.42
    /// paused.
    /// </summary>
    public void onMusicSliderValueChange(float val)
    {
        musicVol = val;
        if (bGamePaused)
        {
            setMenuMusicVol(musicVolMultiplierInGame);
        }
        else
        {
            setMenuMusicVol(musicVolMultiplierMenu);
        }
    }
    void setMenuMusicVol(float val)
    {
        musicAudioSource.volume = musicVol * val;
    }

    public void goToIndivisualControlSelection()
    {
        goToSettings();
        cameFromEnterNameToSettings = true;
    }

    /// <summary>
    /// Values within 0.08 of 1 snap to exactly 1. Setting the slider can call this again with 1,
    /// which lands in the same branch.
    /// </summary>
    public void onSensitivitySliderValueChange(float val)
    {
        if (val < 1.08f && val > 0.92f)
        {
            settingsSensitivitySlider.value = 1f;
            sensitivityValue = 1f;
        }
        else
        {
            sensitivityValue = val;
        }
    }

    /// <summary>
    /// Values within 0.0016 of 0 snap to 0, so no friction change is applied by accident.
    /// </summary>
    public void onPowderAmountSliderValueChange(float val)
    {
        if (val < 0.0016f && val > -0.0016f)
        {
            settingsPowderAmountSlider.value = 0f;
            powderAmountVal = 0f;
        }
        else
        {
            powderAmountVal = val;
        }
    }

    /// <summary>
    /// Saves all settings; called when leaving the Settings screen.
    /// </summary>
    void saveSettings()
    {
        PlayerPrefs.SetFloat("musicVol", musicVol);
        PlayerPrefs.SetFloat("sensitivityValue", sensitivityValue);
        PlayerPrefs.SetFloat("powderAmountVal", powderAmountVal);
        PlayerPrefs.SetInt("controlMode0", (int)controlMode[0]);
        PlayerPrefs.SetInt("controlMode1", (int)controlMode[1]);
        PlayerPrefs.SetInt("handMode0", (int)handMode[0]);
        PlayerPrefs.SetInt("handMode1", (int)handMode[1]);
        PlayerPrefs.SetInt("selectedTable", selectedTable);
        PlayerPrefs.SetInt("selectedPattern", selectedPattern);
        PlayerPrefs.SetInt("roomEnabled", roomEnabled ? 1 : 0);
        PlayerPrefs.SetInt("soundEnabled", soundEnabled ? 1 : 0);
        PlayerPrefs.SetInt("guideType", (int)guideType);
    }

    /// <summary>
    /// Shows one settings tab. The arrow is moved to that tab and then deactivated and reactivated,
    /// which re-runs its OnEnable.
    /// </summary>
    public void switchSettingsGroup(int val)
    {
        for (i = 0; i < settingsGroupsArray.Length; i++)
        {
            if (i == val)
            {
                settingsGroupsArray[i].SetActive(true);
            }
            else
            {
                settingsGroupsArray[i].SetActive(false);
            }
        }
        settingsSelectedTabArrowTrans.SetParent(settingsTabBtnsTransArray[val], false);
        settingsSelectedTabArrowTrans.SetAsFirstSibling();
        settingsSelectedTabArrowTrans.gameObject.SetActive(false);
        settingsSelectedTabArrowTrans.gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves the choice, marks it done so later first matches skip this screen, and goes to Help.
    /// </summary>
    public void onClickSelControlContinue()
    {
        PlayerPrefs.SetInt("controlMode0", (int)controlMode[0]);
        PlayerPrefs.SetInt("controlMode1", (int)controlMode[1]);
        if (!userSelControlDone)
        {
            PlayerPrefs.SetInt("userSelControlDone", 1);
            userSelControlDone = true;
        }
        switchScreen("Help");
    }

    /// <summary>
    /// First-run choice: both players get the same control.
    /// </summary>
    public void onClickSelControlBtns(int val)
    {
        controlMode[0] = (CONTROLS)val;
        controlMode[1] = (CONTROLS)val;
        selControlSelectedTrans.SetParent(selControlBtnsTransArr[val], false);
        settingsControlImgs[0].sprite = controlsTexArray[val];
        settingsControlImgs[1].sprite = controlsTexArray[val];
        settingsControlTexts[0].text = controlNames[val];
        settingsControlTexts[1].text = controlNames[val];
    }

    public void switchRulesGroup(int val)
    {
        for (i = 0; i < rulesGroupaArray.Length; i++)
        {
            if (i == val)
            {
                rulesGroupaArray[i].SetActive(true);
            }
            else
            {
                rulesGroupaArray[i].SetActive(false);
            }
        }
        rulesSelectedTabArrowTrans.SetParent(rulesTabBtnsTransArray[val], false);
        rulesSelectedTabArrowTrans.SetAsFirstSibling();
        rulesSelectedTabArrowTrans.gameObject.SetActive(false);
        rulesSelectedTabArrowTrans.gameObject.SetActive(true);
    }
    #endregion // Settings_And_Options_Stuff

    #region Select_Avatar_Stuff
    /// <summary>
    /// Saves names first so the title shows what was just typed.
    /// </summary>
    public void goToSelectAvatar(int val)
    {
        avatarPlayerToChoose = val;
        savePlayersData();
        selectAvatarTitleText.text = "Choose Avatar [ " + playerNames[avatarPlayerToChoose] + " ]";
        switchScreen("SelectAvatar");
    }

    public void onAvatarSelected(int val)
    {
        // Allowed when it is the shared last avatar, differs from the opponent's, or in solo. The
        // name follows the new avatar only if it is empty or still the old avatar's default.
        if (val == 10 || val != chosenAvatar[avatarPlayerToChoose == 0 ? 1 : 0] || modeType == MODE_TYPE.SOLO)
        {
            if (modeType == MODE_TYPE.SOLO)
            {
                if (playerNames[avatarPlayerToChoose] == avatarNames[chosenAvatar[avatarPlayerToChoose]] || playerNames[avatarPlayerToChoose] == string.Empty)
                {
                    playerNames[avatarPlayerToChoose] = avatarNames[val];
                    enterSoloNamePlayerText.text = playerNames[avatarPlayerToChoose];
                    enterNamePlayerTexts[0].text = playerNames[avatarPlayerToChoose];
                }
                chosenAvatar[avatarPlayerToChoose] = val;
                enterSoloNameAvatarImg.sprite = avatarTexArray[chosenAvatar[avatarPlayerToChoose]];
                enterNameAvatars[0].sprite = avatarTexArray[chosenAvatar[avatarPlayerToChoose]];
                switchScreen("EnterNameSolo");
            }
            else
            {
                if (playerNames[avatarPlayerToChoose] == avatarNames[chosenAvatar[avatarPlayerToChoose]] || playerNames[avatarPlayerToChoose] == string.Empty)
                {
                    playerNames[avatarPlayerToChoose] = avatarNames[val];
                    enterNamePlayerTexts[avatarPlayerToChoose].text = playerNames[avatarPlayerToChoose];
                    if (avatarPlayerToChoose == 0)
                    {
                        enterSoloNamePlayerText.text = playerNames[avatarPlayerToChoose];
                    }
                }
                chosenAvatar[avatarPlayerToChoose] = val;
                enterNameAvatars[avatarPlayerToChoose].sprite = avatarTexArray[chosenAvatar[avatarPlayerToChoose]];
                if (avatarPlayerToChoose == 0)
                {
                    enterSoloNameAvatarImg.sprite = avatarTexArray[chosenAvatar[avatarPlayerToChoose]];
                }
                switchScreen("EnterName");
            }
            playButtonClickSound();
        }
        else
        {
            messageBoxOk("This Avatar is already chosen by your opponent. Please choose another one.", string.Empty);
        }
    }

    public void onAiLevelSelected(int val)
    {
        aiDifficulty = val;
        aiLevelSelectedObjTrans.SetParent(GameObject.Find("Canvas/EnterName/BG/Group/ForSinglePlayer/Ai" + aiDifficulty).transform, false);
        aiLevelSelectedObjTrans.SetAsFirstSibling();
    }
    #endregion // Select_Avatar_Stuff

    #region Select_Cue_Stuff
    /// <summary>
    /// The selection marker is moved onto the player's current cue.
    /// </summary>
    public void goToSelectCue(int val)
    {
        cuePlayerToChoose = val;
        selectCueTitleText.text = "Select Cue [ " + playerNames[cuePlayerToChoose] + " ]";
        switchScreen("SelectCue");
        selectCueSelectedObjTrans.SetParent(selectCueBtnObjsTrans[selectedCue[cuePlayerToChoose]], false);
    }

    public void onCueSelected(int val)
    {
        selectedCue[cuePlayerToChoose] = val;
        saveSelectedCue();
        playButtonClickSound();
        if (bGamePaused)
        {
            switchScreen("Pause");
        }
        else if (modeType == MODE_TYPE.SOLO)
        {
            switchScreen("EnterNameSolo");
        }
        else
        {
            switchScreen("EnterName");
        }
    }

    /// <summary>
    /// From pause, changes the current shooter's cue.
    /// </summary>
    public void onClickPauseSelectCueBtn()
    {
        goToSelectCue((int)currentTurn);
    }

    /// <summary>
    /// Shows or hides the current player's cue stick. A point 100 units behind the striker is cast
    /// forward to the bounding box, and that entry point, shifted sideways, is where the stick
    /// comes from or goes to. Update animates the slide.
    /// </summary>
    void toggleSelectedCue(bool val)
    {
        if (val)
        {
            for (i = 0; i < totalCueCount; i++)
            {
                if (i == selectedCue[(int)currentTurn])
                {
                    cuesObjArray[i].SetActive(true);
                    cueShadowMesh.SetActive(true);
                }
                else
                {
                    if (cuesObjArray[i].activeSelf)
                    {
                        cuesObjArray[i].SetActive(false);
                    }
                }
            }
            cueSetPosHoldingParentTrans.position = thisTransform.position + -cueParentObjTransform.forward * 100f;

            if (Physics.Raycast(cueSetPosHoldingParentTrans.position, cueParentObjTransform.forward, out lineHit, 100f, boundingBoxLayerMask))
            {
                cueSetPosHoldingParentTrans.position = lineHit.point;
                cueSetPosHoldingParentTrans.position = cueSetPosHoldingParentTrans.position + cueParentObjTransform.right * 1f;
            }
            cueSetPosHoldingParentTrans.forward = thisTransform.position - cueSetPosHoldingParentTrans.position;
            Vector3 tempVec = cueObjectTransform.localEulerAngles;
            tempVec.x = 0;
            cueObjectTransform.localEulerAngles = tempVec;
            cueSetPosTransform.parent = cueGroupTransform;
        }
        else
        {
            cueSetPosHoldingParentTrans.position = thisTransform.position + -cueParentObjTransform.forward * 100f;

            if (Physics.Raycast(cueSetPosHoldingParentTrans.position, cueParentObjTransform.forward, out lineHit, 100f, boundingBoxLayerMask))
            {
                cueSetPosHoldingParentTrans.position = lineHit.point;
                cueSetPosHoldingParentTrans.position = cueSetPosHoldingParentTrans.position + cueParentObjTransform.right * 4f;
            }
            else
            {
                if (Vector3.Distance(cueSetPosHoldingParentTrans.position, new Vector3(0, BALLS_DEFAULT_Y_POS, 0f)) > 32f)
                {
                    // If the cast misses, the parking spot is pulled to within 32 units of the
                    // board centre.
                    cueSetPosHoldingParentTrans.position = new Vector3(0, BALLS_DEFAULT_Y_POS, 0f) + ((cueSetPosHoldingParentTrans.position - new Vector3(0, BALLS_DEFAULT_Y_POS, 0f)).normalized * 32f);
                }
            }
            cueSetPosHoldingParentTrans.forward = thisTransform.position - cueSetPosHoldingParentTrans.position;
            cueSetPosTransform.parent = cueSetPosHoldingRotatorTrans;
        }
    }
    #endregion // Select_Cue_Stuff

    #region Select_Striker_Stuff
    public void goToStrikerSelect()
    {
        switchScreen("SelectStriker");
        selectStrikerSelectedObjTrans.SetParent(selectStrikerBtnObjsTrans[selectedStriker], false);
    }

    /// <summary>
    /// Switches all four copies of the striker skin, moves the selection marker and saves the
    /// choice.
    /// </summary>
    public void onStrikerSelected(int val)
    {
        strikerInGameMeshesArray[selectedStriker].SetActive(false);
        strikerEnterNameSoloMeshesArray[selectedStriker].SetActive(false);
        strikerEnterNameMeshesArray[selectedStriker].SetActive(false);
        strikerPauseMeshesArray[selectedStriker].SetActive(false);
        selectedStriker = val;
        strikerInGameMeshesArray[selectedStriker].SetActive(true);
        strikerEnterNameSoloMeshesArray[selectedStriker].SetActive(true);
        strikerEnterNameMeshesArray[selectedStriker].SetActive(true);
        strikerPauseMeshesArray[selectedStriker].SetActive(true);
        selectStrikerSelectedObjTrans.SetParent(selectStrikerBtnObjsTrans[selectedStriker], false);
        PlayerPrefs.SetInt("selectedStriker", selectedStriker);
    }
    #endregion // Select_Striker_Stuff

    #region Blur_Stuff
    public void onClickPlayAgainBtn()
    {
        if (modeType == MODE_TYPE.SOLO)
        {
            startNewGame();
        }
        else
        {
            startNewGame();
        }
    }
    /// <summary>
    /// Turns the camera's component named "BlurOptimized" on or off, behind pause and results
    /// screens.
    /// </summary>
    void blurGameView(bool val)
    {
        ((MonoBehaviour)cameraObjTransform.gameObject.GetComponent("BlurOptimized")).enabled = val;
    }
    #endregion // Blur_Stuff

    #region Main_Menu_Click_Stuff
    /// <summary>
    /// Sets the mode; only time trial and practice change the solo options title.
    /// </summary>
    public void setGameMode(int val)
    {
        gameMode = (GAME_MODE)val;
        switch (gameMode)
        {
            case GAME_MODE.TIME_TRIAL:
                enterSoloNameTitle.text = "Game Options - Time Trial";
                break;
            case GAME_MODE.PRACTICE:
                enterSoloNameTitle.text = "Game Options - Practice";
                break;
        }
    }
    public void setModeType(int val)
    {
        modeType = (MODE_TYPE)val;
        enterNameBottomGroupParent.SetActive(false);
    }
    #endregion // Main_Menu_Click_Stuff

    #region Ball_In_Hand_Stuff
    /// <summary>
    /// Puts the striker in hand: shows the indicator, the OK button and a prompt, hides the cue,
    /// guide and meter, and freezes every piece so the striker does not push them.
    /// </summary>
    void goToBallInHand()
    {
        bBallInHand = true;
        ballInHandIndicatorTrans.position = new Vector3(thisTransform.position.x, ballInHandIndicatorTrans.position.y, thisTransform.position.z);
        ballInHandIndicatorObj.SetActive(true);
        okBtnObj.SetActive(true);
        showBottomBlinkingText("Place the Cue Ball");
        toggleSelectedCue(false);
        showGuideWithType(GUIDE_TYPE.NO);
        showPowerMeter(false);
        setAllBallKinematic(true, 99);
        cueRotValueX = inputToRotValue.x;
        cueParentObjTransform.eulerAngles = new Vector3(0f, cueRotValueX, 0f);
    }

    /// <summary>
    /// Ends placement and shows the shooting controls; gameStartAfterToss also uses it to begin
    /// play. It does nothing once the game is over.
    /// </summary>
    public void onClickPlaceCueOkBtn()
    {
        if (bGameOver)
        {
            return;
        }
        bBallInHand = false;
        toggleSelectedCue(true);
        showGuideWithType(guideType);
        ballInHandIndicatorObj.SetActive(false);
        setAllBallKinematic(false, 99);
        if (modeType != MODE_TYPE.SOLO)
        {
            guiBallDisplayObj.SetActive(true);
        }
        okBtnObj.SetActive(false);
        hideBottomBlinkingText();
        showPowerMeter(true);
    }
    #endregion // Ball_In_Hand_Stuff

    #region Cheat Related Stuff
    /// <summary>
    /// Ten taps enable cheat mode and the fps display; further taps do nothing.
    /// </summary>
    public void onClickCheatBtn()
    {
        if (!CHEAT_ENABLED)
        {
            cheatTapCount++;
            if (cheatTapCount >= 10)
            {
                GameObject.Find("Canvas/fps").GetComponent<Text>().enabled = true;
                GameObject.Find("Canvas/fps").GetComponent<fps>().enabled = true;
                CHEAT_ENABLED = true;
                messageBoxOk("CHEAT ENABLED!", string.Empty);
            }
        }
    }
    #endregion // Cheat Related Stuff
}
