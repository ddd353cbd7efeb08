/*
 * Runs a two-dinosaur battle game with title, mode, multiplayer-setup, play and exit canvases, and
 * a three-round match: a six-sided die, a twelve-sided die, then five rock-paper-scissors throws,
 * each round lowering the loser's health slider. One button drives every round: the first press
 * (FIGHT) brings the round's pieces into view and the second (ATTACK) rolls them. FixedUpdate then
 * advances attackTimerCount and fires each stage at fixed-step thresholds, using flags that
 * goNextRound and initGameSettings clear. In multiplayer the left-side player hosts through
 * UnityEngine.Networking and the right side joins as client. Both roll locally and resend from
 * Update every 120 frames; the handlers store the opponent's values, and those values gate the
 * timers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using GoogleMobileAds.Api;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Created and loaded in Start, shown by selectDinoButtonFunc and hidden by exitPopupYesFunc.
    /// </summary>
    public static BannerView bannerView;
    /// <summary>
    /// True when the local player picked the left side, so the left dinosaur, leftResult and
    /// RPSLeftArray belong to this device; when false they belong to the opponent and this device
    /// owns the right side.
    /// </summary>
    public static bool g_ServerFlag;
    /// <summary>
    /// SINGLE_MODE or MULTI_MODE, set by singleButtonFunc or multiButtonFunc; 0 before either is
    /// pressed.
    /// </summary>
    public static int g_PlayMode;
    public static bool g_NetworkConnectingFlag;
    /// <summary>
    /// Set by the connect handshake: on the server by a valid request, on the client by a valid
    /// response. The player-info and disconnect handlers ignore messages until it is set, and
    /// Update uses it to stop the connect-request loop and to start the resends.
    /// </summary>
    public static bool g_NetworkConnectedFlag;
    public static bool g_RcvdBroadCastMsgFlag;
    public static string g_RcvdBroadCastFromAddress = string.Empty;
    public static string g_RcvdBroadCastData = string.Empty;
    /// <summary>
    /// Set after the handlers are unregistered, on both the local exit path and the remote
    /// disconnect path.
    /// </summary>
    public static bool g_NetworkCloseRequestFlag;

    /// <summary>
    /// Keeps registMsgHandler from registering again each frame. The client also waits for it
    /// before sending connect requests, so the response handler is already registered when the
    /// answer arrives.
    /// </summary>
    public static bool regHandlerFlag;
    public static bool matchJoinFlag;
    /// <summary>
    /// connectionId of the client the server accepted; every server-side send addresses only this
    /// connection.
    /// </summary>
    public static int g_connClientId;

    public GameObject[] dinosPrefab;
    public Camera mainCamera;

    public Canvas titleUICanvas;
    public Canvas modeUICanvas;
    public Canvas multiUICanvas;
    public Canvas playUICanvas;
    public Canvas exitUICanvas;

    public GameObject leftPlayerInfo;
    public GameObject rightPlayerInfo;
    /// <summary>
    /// Spawn points of the two dinosaurs, 131 units apart along x. The lightning, the fire path and
    /// the LookAt targets are all derived from these two points.
    /// </summary>
    private Vector3 leftDinoPosition = new Vector3 (-153.0f, 70.0f, 11.0f);
    private Vector3 rightDinoPosition = new Vector3 (-22.0f, 70.0f, 11.0f);

    public Button multiLeftDinoButton;
    public Button multiRightDinoButton;
    public Button multiGoButton;
    public Image multiWaitImage;
    public Image multiDinoSideImage;
    public Text multiUIInfoText;

    public GameObject dice6LeftObject;
    public GameObject dice6RightObject;
    public GameObject dice12LeftObject;
    public GameObject dice12RightObject;
    public GameObject[] RPSRolls;

    /// <summary>
    /// Dice sit at y 600 between rounds and are moved to the left or right spot when FIGHT is
    /// pressed in their round.
    /// </summary>
    private Vector3 diceInitPosition   = new Vector3 (-170.0f, 600.0f, 100.0f);
    private Vector3 diceLeftPosition   = new Vector3 (-170.0f, 110.0f, 100.0f);
    private Vector3 diceRightPosition  = new Vector3 (   0.0f, 110.0f, 100.0f);
    /// <summary>
    /// One entry per rock-paper-scissors piece. Piece i is parked at y 500 and moved to the same x
    /// at y 120 for round 3, so both arrays must keep the order of RPSRolls.
    /// </summary>
    private Vector3[] RPSInitPosition = new Vector3[5] { new Vector3 (-140.0f, 500.0f, 120.0f),
                                                        new Vector3 (-110.0f, 500.0f, 120.0f),
                                                        new Vector3 ( -80.0f, 500.0f, 120.0f),
                                                        new Vector3 ( -50.0f, 500.0f, 120.0f),
                                                        new Vector3 ( -20.0f, 500.0f, 120.0f) };
    private Vector3[] RPSPosition = new Vector3[5] {  new Vector3 (-140.0f, 120.0f, 120.0f),
                                                     new Vector3 (-110.0f, 120.0f, 120.0f),
                                                     new Vector3 ( -80.0f, 120.0f, 120.0f),
                                                     new Vector3 ( -50.0f, 120.0f, 120.0f),
                                                     new Vector3 ( -20.0f, 120.0f, 120.0f) };

    public GameObject lighteningEffectPrefab;
    public GameObject fireEffectPrefab;

    public AudioClip mainTrexRoar;
    public AudioClip startToFight;
    public AudioClip lightSound;
    public AudioClip fireSound;
    public AudioClip pointSound;

    /// <summary>
    /// The two camera positions differ only in z. The camera moves in when the dinosaurs meet in
    /// round 3, and initDicePosition moves it back.
    /// </summary>
    private Vector3 mainCameraInitPos = new Vector3(-84.7f, 94.2f, -127.0f);
    private Vector3 mainCameraZoomInPos = new Vector3(-84.7f, 94.2f, -85.0f);

    /// <summary>
    /// World units per second for the round-3 approach, scaled by Time.deltaTime inside
    /// FixedUpdate.
    /// </summary>
    private float fightMoveSpeed = 10.0f;

    /// <summary>
    /// Message ids registered in registMsgHandler. CONNECT_REQUEST is handled only by the server
    /// and CONNECT_RESPONSE only by the client; the other three are handled on both sides by the
    /// same methods.
    /// </summary>
    public const short MSG_TYPE_CONNECT_REQUEST = 101;
    public const short MSG_TYPE_CONNECT_RESPONSE = 102;
    public const short MSG_TYPE_PLAYER_INFO = 103;
    public const short MSG_TYPE_PLAY_CONTENT = 104;
    public const short MSG_TYPE_DISCONNECT_REQUEST = 105;
    /// <summary>
    /// Written into connect and disconnect messages; the receiving handlers act only on messages
    /// that carry the same value.
    /// </summary>
    public const int MAGIC_CODE = 15995599;
    public const int SINGLE_MODE = 1;
    public const int MULTI_MODE = 2;

    private GameObject networkManager;

    /// <summary>
    /// Side ids used by multiSideDirection, and also the winner values returned by checkRPSResult,
    /// where 0 means a tie.
    /// </summary>
    private const int LEFT_PLAYER = 1;
    private const int RIGHT_PLAYER = 2;

    /// <summary>
    /// Instances of dinosPrefab made by setDinoPlayersToGround and destroyed and nulled on exit.
    /// initGameSettings moves and animates them, so they must still exist when it runs.
    /// </summary>
    private GameObject leftDinoPlayer;
    private GameObject rightDinoPlayer;

    /// <summary>
    /// 1 to 8, one more than the index into dinosPrefab. The my* fields describe this player; the
    /// oppo* fields come from a random pick in single mode or from PLAYER_INFO in multiplayer.
    /// </summary>
    private int selectedMyDino;
    private int myWinCount;
    private int myLoseCount;
    /// <summary>
    /// This side's die for the current roll, resent by Update in multiplayer; 0 means there is
    /// nothing to send.
    /// </summary>
    private int myDiceValue;
    /// <summary>
    /// Copy of this side's five throws sent in round 3; null when there is none to send.
    /// </summary>
    private int[] myRPSValueArr;

    private int selectedOppoDino;
    private int oppoWinCount;
    private int oppoLoseCount;
    /// <summary>
    /// The opponent's die in multiplayer. It stays 0 until a PLAY_CONTENT message arrives, and
    /// FixedUpdate holds attackTimerCount while it is 0.
    /// </summary>
    private int oppoDiceValue;
    /// <summary>
    /// The opponent's five throws; null until they arrive, and FixedUpdate waits on it in round 3.
    /// </summary>
    private int[] oppoRPSValueArr;

    /// <summary>
    /// 0 when no match is running, otherwise the round from 1 to 3. FixedUpdate does nothing while
    /// it is 0.
    /// </summary>
    private int roundCount;

    /// <summary>
    /// Die values of each side for the current roll (1-6 in round 1, 1-12 in round 2).
    /// changeHealthBar turns their difference into points owed by the loser.
    /// </summary>
    private int leftResult;
    private int rightResult;

    /// <summary>
    /// Each side's five throws for round 3, values 1 to 3, allocated again on every round-3 roll.
    /// </summary>
    private int[] RPSLeftArray;
    private int[] RPSRightArray;

    /// <summary>
    /// Points still to take from each health slider; FixedUpdate removes one per fixed step per
    /// side.
    /// </summary>
    private int leftDecPoint;
    private int rightDecPoint;

    /// <summary>
    /// 0 until a side is picked, LEFT_PLAYER (this device becomes the server) or RIGHT_PLAYER (the
    /// client).
    /// </summary>
    private int multiSideDirection;

    /// <summary>
    /// Chooses what Update resends every 120 frames: 1 the player info, 2 or 3 the round-1 or
    /// round-2 die, 4 the throws, and 0 nothing. goNextRound leaves it unchanged; between rolls, a
    /// zero myDiceValue stops the sends instead.
    /// </summary>
    private int multiMsgState;

    /// <summary>
    /// Counts Update frames from Start. It enables the title button after 100 frames and paces the
    /// multiplayer resends on multiples of 120.
    /// </summary>
    private int startTimerCount;
    /// <summary>
    /// Fixed steps since ATTACK was pressed. In multiplayer it moves only after the opponent's
    /// value is in, so both devices pass the same thresholds on the same data.
    /// </summary>
    private int attackTimerCount;

    /// <summary>
    /// rpsNFlag means throw N has been resolved; each throw waits for the flag of the one before
    /// it.
    /// </summary>
    private bool rps1Flag;
    private bool rps2Flag;
    private bool rps3Flag;
    private bool rps4Flag;
    private bool rps5Flag;

    /// <summary>
    /// fightFlag: the round's pieces are in view and the next press rolls. attackFlag: a roll is in
    /// progress and presses are ignored. resultFlag: the pieces have been stopped on their results.
    /// finishFlag: the round's outcome has been played.
    /// </summary>
    private bool fightFlag;
    private bool attackFlag;
    private bool resultFlag;
    private bool finishFlag;

    /// <summary>
    /// startRPSFightFlag: the dinosaurs have met, so throws may resolve. changeHealthFlag: this
    /// round's damage is queued, which keeps it from being queued twice.
    /// </summary>
    private bool startRPSFightFlag;
    private bool changeHealthFlag;

    /// <summary>
    /// Makes the title button enable step run once.
    /// </summary>
    private bool enableStartButtonFlag;

    /// <summary>
    /// Set when this side picks a dinosaur in multiplayer. The first player info that arrives while
    /// it is set builds the play scene.
    /// </summary>
    private bool waitPlayerInfoMsgFlag;

    /// <summary>
    /// Shows only the title canvas, parks the dice, finds the NetworkManager object once for later
    /// closeNetwork calls, and requests a bottom banner ad.
    /// </summary>
    void Start () {

        startTimerCount = 0;

        enableStartButtonFlag = false;

        titleUICanvas.enabled = true;
        modeUICanvas.enabled = false;
        multiUICanvas.enabled = false;
        playUICanvas.enabled = false;
        exitUICanvas.enabled = false;

        initDicePosition ();

        networkManager = GameObject.Find("NetworkManager");

        bannerView = new BannerView("AD_UNIT_ID_PLACEHOLDER", AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    void Update () {

        // Escape works as a back key: on the title it quits, and on the mode canvas it returns to
        // the title. On the multi canvas it closes the network and clears the info text so the
        // connected message can show again. During play it sets timeScale to 0, which stops
        // FixedUpdate and freezes the round timers until the exit popup is answered.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (titleUICanvas.enabled == true) {
                Application.Quit();
            } else if (modeUICanvas.enabled == true) {
                modeUICanvas.enabled = false;
                titleUICanvas.enabled = true;
            } else if (multiUICanvas.enabled == true) {
                networkManager.GetComponent<NetworkManagerHUD_Custom> ().closeNetwork ();
                multiUIInfoText.text = string.Empty;
                multiUICanvas.enabled = false;
                titleUICanvas.enabled = true;
            } else if (playUICanvas.enabled == true) {
                Time.timeScale = 0.0f;
                exitUICanvas.enabled = true;
            }
        }

        startTimerCount++;

        // The start button stays non-interactable for the first 100 frames.
        if ((startTimerCount > 100) && (!enableStartButtonFlag)) {
            titleUICanvas.GetComponentInChildren<Button> ().interactable = true;
            enableStartButtonFlag = true;
        }

        // Retried every frame because the server or client may not be active yet on the frame
        // multiGoButtonFunc runs.
        registMsgHandler ();

        // The client sends a request every frame until a response sets g_NetworkConnectedFlag.
        // Once the server is connected, its handler ignores the repeats.
        if ((!g_ServerFlag) && (NetworkClient.active) && (regHandlerFlag) && (!g_NetworkConnectedFlag)) {
            SendConnectRequestMsgToServer ();
            multiDebugLog ("SendConnectRequestMsgToServer");
        }

        // The empty-text test limits this to once per connection, because it fills the text;
        // multiButtonFunc and Escape clear it again.
        if ((g_PlayMode == MULTI_MODE) && (g_NetworkConnectedFlag) && (multiUIInfoText.text.Length == 0)) {
            multiWaitImage.gameObject.SetActive (false);
            multiUIInfoText.enabled= true;
            multiUIInfoText.text = "NETWORK CONNECTED. SELECT DINO";
            enableMultiUIDinoButtons (true);
        }

        // Resending every 120 frames means a message that arrives before the other side is ready
        // is followed by another one. For example, player info sent before the opponent picks its
        // dinosaur is repeated until that happens.
        if ((g_PlayMode == MULTI_MODE) && (g_NetworkConnectedFlag) && ((startTimerCount % 120) == 0)) {

            // State 1 lasts until this side presses ATTACK in round 1, so the opponent keeps
            // receiving the info until both scenes are built.
            if (multiMsgState == 1) {

                SendPlayerInfoMsg ();

            } else if ((multiMsgState == 2) || (multiMsgState == 3)) {

                // myDiceValue is 0 until this side rolls and is 0 again after a tied roll and after
                // goNextRound, so no value from an earlier roll is sent.
                if (myDiceValue > 0) {
                    SendPlayContentMsg (myDiceValue, myRPSValueArr);
                }

            } else if (multiMsgState == 4) {

                // A five-element array exists only after a round-3 roll; goNextRound and
                // initGameSettings set it back to null.
                if ((myRPSValueArr != null) && (myRPSValueArr.Length == 5)) {
                    SendPlayContentMsg (myDiceValue, myRPSValueArr);
                }

            }

        }

    }

    void FixedUpdate () {

        if (roundCount > 0) {

            // Slider 0 on the play canvas is the left health bar and slider 1 the right one, both
            // read as whole points.
            int leftBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [0].value);
            int rightBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [1].value);

            // Owed points drain one per fixed step per side and stop at an empty bar. For example,
            // rightDecPoint 3 with the right bar at 10 takes three steps to reach 7, playing
            // pointSound on each step.
            if ((leftDecPoint > 0) && (leftBarValue > 0)) {
                leftBarValue--;
                playUICanvas.GetComponentsInChildren<Slider> () [0].value = leftBarValue;
                leftDecPoint--;
                AudioSource.PlayClipAtPoint(pointSound, mainCamera.transform.position);
            }
            if ((rightDecPoint > 0) && (rightBarValue > 0)) {
                rightBarValue--;
                playUICanvas.GetComponentsInChildren<Slider> () [1].value = rightBarValue;
                rightDecPoint--;
                AudioSource.PlayClipAtPoint(pointSound, mainCamera.transform.position);
            }
        }

        if (attackFlag == true) {

            // In single mode nothing is awaited. In multiplayer the timer stays where it is until
            // the opponent's value for this round has arrived.
            if (g_PlayMode == SINGLE_MODE) {

                attackTimerCount++;

            } else if ((roundCount == 1) || (roundCount == 2)) {

                if (oppoDiceValue > 0) {
                    attackTimerCount++;
                }

            } else if (roundCount == 3) {

                // Waiting for five throws also means the copy at step 301 never reads a null or
                // short oppoRPSValueArr.
                if (oppoRPSValueArr != null) {
                    if (oppoRPSValueArr.Length == 5) {
                        attackTimerCount++;
                    }
                }
            }

            // Rounds 1 and 2 share their ending. With timely data, the dice stop at step 301, the
            // effect plays at 361, damage is queued at 541 and goNextRound runs at 701. The 160
            // steps between them are enough to drain the largest twelve-sided difference, 11
            // points.
            if ((roundCount == 1) || (roundCount == 2)) {
                if ((changeHealthFlag == true) && (attackTimerCount > 700)) {
                    goNextRound();
                }
                if ((finishFlag == true) && (changeHealthFlag == false) && (attackTimerCount > 540)) {
                    changeHealthBar ();
                    changeHealthFlag = true;
                }
            }

            if (roundCount == 1) {

                // The lower result loses. Lightning appears 70 units above the losing dinosaur and
                // finishFlag marks the round as decided.
                if ((attackTimerCount > 360) && (resultFlag == true) && (finishFlag == false)) {
                    GameObject lightningObject = Instantiate (lighteningEffectPrefab);
                    if (leftResult < rightResult) {
                        Vector3 lightningPosition = leftDinoPosition;
                        lightningPosition.y += 70.0f;
                        lightningObject.transform.position = lightningPosition;
                        AudioSource.PlayClipAtPoint (lightSound, mainCamera.transform.position);
                        AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
                        finishFlag = true;
                    } else if (leftResult > rightResult) {
                        Vector3 lightningPosition = rightDinoPosition;
                        lightningPosition.y += 70.0f;
                        lightningObject.transform.position = lightningPosition;
                        AudioSource.PlayClipAtPoint (lightSound, mainCamera.transform.position);
                        AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
                        finishFlag = true;
                    } else {
                        // On a tie, the round's state is cleared and ATTACK is enabled again for a
                        // re-roll in the same round. fightFlag stays true, so the next press rolls
                        // without the FIGHT step, and the zeroed myDiceValue keeps the old value
                        // from being resent.
                        attackFlag = false;
                        resultFlag = false;
                        finishFlag = false;
                        attackTimerCount = 0;
                        myDiceValue = 0;
                        playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text = "ATTACK";
                        playUICanvas.GetComponentsInChildren<Button> () [0].interactable = true;
                        dice6LeftObject.GetComponent<SpinObject> ().ready ();
                        dice6RightObject.GetComponent<SpinObject> ().ready ();
                    }
                }

                // In multiplayer the opponent's value is copied into its side before the dice
                // stop: the right side on the server, the left on the client. In single mode both
                // results were already set when the roll was made.
                if ((attackTimerCount > 300) && (resultFlag == false)) {

                    if (g_PlayMode == MULTI_MODE) {
                        if (g_ServerFlag == true) {
                            rightResult = oppoDiceValue;
                        } else {
                            leftResult = oppoDiceValue;
                        }
                    }

                    dice6LeftObject.GetComponent<SpinObject> ().stopPosition (6, leftResult);
                    dice6RightObject.GetComponent<SpinObject> ().stopPosition (6, rightResult);
                    resultFlag = true;
                }

            } else if (roundCount == 2) {

                // The roar plays on exactly step 420, once the fire has been launched.
                if ((attackTimerCount == 420) && (resultFlag == true) && (finishFlag == true)) {
                    AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
                }

                if ((attackTimerCount > 360) && (resultFlag == true) && (finishFlag == false)) {
                    // MoveFireAttack receives the winner's position as startPos and the loser's as
                    // endPos.
                    GameObject fireAttackObject = Instantiate (fireEffectPrefab);
                    if (leftResult < rightResult) {
                        fireAttackObject.GetComponent<MoveFireAttack> ().startPos = rightDinoPosition;
                        fireAttackObject.GetComponent<MoveFireAttack> ().endPos = leftDinoPosition;
                        AudioSource.PlayClipAtPoint (fireSound, mainCamera.transform.position);
                        finishFlag = true;
                    } else if (leftResult > rightResult) {
                        fireAttackObject.GetComponent<MoveFireAttack> ().startPos = leftDinoPosition;
                        fireAttackObject.GetComponent<MoveFireAttack> ().endPos = rightDinoPosition;
                        AudioSource.PlayClipAtPoint (fireSound, mainCamera.transform.position);
                        finishFlag = true;
                    } else {
                        // A tie is handled as in round 1, re-arming the twelve-sided dice.
                        attackFlag = false;
                        resultFlag = false;
                        finishFlag = false;
                        attackTimerCount = 0;
                        myDiceValue = 0;
                        playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text = "ATTACK";
                        playUICanvas.GetComponentsInChildren<Button> () [0].interactable = true;
                        dice12LeftObject.GetComponent<SpinObject> ().ready ();
                        dice12RightObject.GetComponent<SpinObject> ().ready ();
                    }
                }

                if ((attackTimerCount > 300) && (resultFlag == false)) {

                    if (g_PlayMode == MULTI_MODE) {
                        if (g_ServerFlag == true) {
                            rightResult = oppoDiceValue;
                        } else {
                            leftResult = oppoDiceValue;
                        }
                    }

                    dice12LeftObject.GetComponent<SpinObject> ().stopPosition (12, leftResult);
                    dice12RightObject.GetComponent<SpinObject> ().stopPosition (12, rightResult);
                    resultFlag = true;
                }

            } else if (roundCount == 3) {

                // This runs once finishFlag is set and each bar has paid what it owes or is empty.
                // The REPLAY label set by processGameResult keeps the result from being recorded twice.
                if ((finishFlag == true) && ((leftDecPoint == 0) || (playUICanvas.GetComponentsInChildren<Slider> () [0].value == 0)) && ((rightDecPoint == 0) || (playUICanvas.GetComponentsInChildren<Slider> () [1].value == 0)) && (playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text != "REPLAY")) {
                    processGameResult ();
                }

                // Throws resolve at steps 601, 721, 841, 961 and 1081, each needing the previous
                // flag. The checks run in reverse order so a flag set on this step is read only on
                // the next one. If the dinosaurs meet after step 720, the remaining throws then
                // resolve one per step rather than all together. The fifth throw sets finishFlag.
                if ((attackTimerCount > 1080) && (rps4Flag == true) && (rps5Flag == false)) {
                    int winner = checkRPSResult(5, RPSLeftArray[4], RPSRightArray[4]);
                    processRPSWinner (winner);
                    rps5Flag = true;
                    finishFlag = true;
                }
                if ((attackTimerCount > 960) && (rps3Flag == true) && (rps4Flag == false)) {
                    int winner = checkRPSResult(4, RPSLeftArray[3], RPSRightArray[3]);
                    processRPSWinner (winner);
                    rps4Flag = true;
                }
                if ((attackTimerCount > 840) && (rps2Flag == true) && (rps3Flag == false)) {
                    int winner = checkRPSResult(3, RPSLeftArray[2], RPSRightArray[2]);
                    processRPSWinner (winner);
                    rps3Flag = true;
                }
                if ((attackTimerCount > 720) && (rps1Flag == true) && (rps2Flag == false)) {
                    int winner = checkRPSResult(2, RPSLeftArray[1], RPSRightArray[1]);
                    processRPSWinner (winner);
                    rps2Flag = true;
                }
                if ((attackTimerCount > 600) && (startRPSFightFlag == true) && (rps1Flag == false)) {
                    int winner = checkRPSResult(1, RPSLeftArray[0], RPSRightArray[0]);
                    processRPSWinner (winner);
                    rps1Flag = true;
                }

                // Runs on each step from the moment the pieces stop until the dinosaurs are close
                // enough to set startRPSFightFlag.
                if ((resultFlag == true) && (startRPSFightFlag == false)) {
                    fightMoveTowardsDinos ();
                }

                // Stops the five pieces on this device's throws (the left throws in single mode)
                // and fills the opponent side's array from oppoRPSValueArr.
                if ((attackTimerCount > 300) && (resultFlag == false)) {

                    if (g_PlayMode == SINGLE_MODE) {

                        for (int i = 0; i < 5; i++) {
                            RPSRolls [i].GetComponent<SpinObject> ().stopPosition (3, RPSLeftArray [i]);
                        }

                    } else {
                        if (g_ServerFlag == true) {
                            for (int i = 0; i < 5; i++) {
                                RPSRolls [i].GetComponent<SpinObject> ().stopPosition (3, RPSLeftArray [i]);
                            }
                            for (int i = 0; i < 5; i++) {
                                RPSRightArray [i] = oppoRPSValueArr [i];
                            }
                        } else {
                            for (int i = 0; i < 5; i++) {
                                RPSRolls [i].GetComponent<SpinObject> ().stopPosition (3, RPSRightArray [i]);
                            }
                            for (int i = 0; i < 5; i++) {
                                RPSLeftArray [i] = oppoRPSValueArr [i];
                            }
                        }
                    }

                    AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
                    resultFlag = true;
                }

            }

        }
        
    }

    /// <summary>
    /// Registers the four message handlers once, on NetworkServer for the left-side host or on the
    /// first entry of NetworkClient.allClients for the joining side, whenever that side is active
    /// in multiplayer.
    /// </summary>
    private void registMsgHandler() {
        if ((g_PlayMode == MULTI_MODE) && (regHandlerFlag == false)) {
            if ((g_ServerFlag == true) && (NetworkServer.active == true)) {
                NetworkServer.RegisterHandler (MSG_TYPE_CONNECT_REQUEST, RecvConnectRequestMsg_Handler);
                NetworkServer.RegisterHandler (MSG_TYPE_PLAYER_INFO, RecvPlayerInfoMsg_Handler);
                NetworkServer.RegisterHandler (MSG_TYPE_PLAY_CONTENT, RecvPlayContentMsg_Handler);
                NetworkServer.RegisterHandler (MSG_TYPE_DISCONNECT_REQUEST, RecvDisConnectReqMsg_Handler);
                regHandlerFlag = true;
                multiDebugLog ("registMsgHandler finished (Server)");
            }
            if ((g_ServerFlag == false) && (NetworkClient.active == true)) {
                NetworkClient.allClients[0].RegisterHandler (MSG_TYPE_CONNECT_RESPONSE, RecvConnectResponseMsg_Handler);
                NetworkClient.allClients[0].RegisterHandler (MSG_TYPE_PLAYER_INFO, RecvPlayerInfoMsg_Handler);
                NetworkClient.allClients[0].RegisterHandler (MSG_TYPE_PLAY_CONTENT, RecvPlayContentMsg_Handler);
                NetworkClient.allClients[0].RegisterHandler (MSG_TYPE_DISCONNECT_REQUEST, RecvDisConnectReqMsg_Handler);
                regHandlerFlag = true;
                multiDebugLog ("registMsgHandler finished (Client)");
            }
        }
    }

    /// <summary>
    /// Opens the mode canvas with both mode buttons enabled. Text 0 and the dinosaur list stay
    /// hidden until a mode is chosen.
    /// </summary>
    public void startButtonFunc() {
        titleUICanvas.enabled = false;
        modeUICanvas.GetComponentsInChildren<Button> () [0].interactable = true;
        modeUICanvas.GetComponentsInChildren<Button> () [1].interactable = true;
        modeUICanvas.GetComponentsInChildren<Text> () [0].enabled = false;
        modeUICanvas.enabled = true;
        enableModeUIDinoButtons (false);
    }

    public void OtherGameButtonFunc() {
        Application.OpenURL ("market://details?id=com.EldeNix.DinoKingCardBattle");
    }

    public void OtherGameButtonFunc2() {
        Application.OpenURL ("market://details?id=com.EldeNix.DinoKingStoneBattle");
    }

    /// <summary>
    /// Switches the scroll view and every button in it together, setting both interactability and
    /// the alpha of the button image and its label. Disabled buttons are therefore inert and also
    /// invisible.
    /// </summary>
    private void enableModeUIDinoButtons(bool flag) {

        ScrollRect scrollButtons = modeUICanvas.GetComponentInChildren<ScrollRect> ();
        scrollButtons.enabled = flag;
        Button[] buttons = scrollButtons.GetComponentsInChildren<Button> ();
        foreach (Button b in buttons) {
            b.interactable = flag;
            Color bColor = b.image.color;
            if (flag == true) {
                bColor.a = 255f;
            } else {
                bColor.a = 0f;
            }
            b.image.color = bColor;
            Color tColor = b.GetComponentInChildren<Text> ().color;
            if (flag == true) {
                tColor.a = 255f;
            } else {
                tColor.a = 0f;
            }
            b.GetComponentInChildren<Text> ().color = tColor;
        }
    }

    /// <summary>
    /// Does the same for the dinosaur list on the multi canvas, which Update enables once the
    /// connection is made.
    /// </summary>
    private void enableMultiUIDinoButtons(bool flag) {

        ScrollRect scrollButtons = multiUICanvas.GetComponentInChildren<ScrollRect> ();
        scrollButtons.enabled = flag;
        Button[] buttons = scrollButtons.GetComponentsInChildren<Button> ();
        foreach (Button b in buttons) {
            b.interactable = flag;
            Color bColor = b.image.color;
            if (flag == true) {
                bColor.a = 255f;
            } else {
                bColor.a = 0f;
            }
            b.image.color = bColor;
            Color tColor = b.GetComponentInChildren<Text> ().color;
            if (flag == true) {
                tColor.a = 255f;
            } else {
                tColor.a = 0f;
            }
            b.GetComponentInChildren<Text> ().color = tColor;
        }
    }

    /// <summary>
    /// Both modes load the saved win and loss counts for this player. Single mode picks a random
    /// opponent and builds the scene at once. Multiplayer only starts the player-info exchange, and
    /// RecvPlayerInfoMsg_Handler builds the scene. The banner is shown in both cases.
    /// </summary>
    public void selectDinoButtonFunc(int selDino) {

        selectedMyDino = selDino;

        myWinCount = SaveInfo.getSavedWinCount ();
        myLoseCount = SaveInfo.getSavedLoseCount ();

        if (g_PlayMode == SINGLE_MODE) {

            // Random.Range over integers excludes its upper bound, so the result is 1 to 8. For
            // example, 30005 % 8 is 5, giving dinosaur 6.
            selectedOppoDino = Random.Range (30000, 40000) % 8 + 1;
            oppoWinCount = SaveInfo.getSavedComWinCount ();
            oppoLoseCount = SaveInfo.getSavedComLoseCount ();

            roundCount = 1;

            setDinoPlayersToGround (selectedMyDino, selectedOppoDino);
            doDinoAction (leftDinoPlayer, selectedMyDino, "idle");
            doDinoAction (rightDinoPlayer, selectedOppoDino, "idle");
            AudioSource.PlayClipAtPoint (startToFight, mainCamera.transform.position);
            updatePlayerInfoPanel ();

            modeUICanvas.enabled = false;
            playUICanvas.enabled = true;

        } else if (g_PlayMode == MULTI_MODE) {

            multiMsgState = 1;
            waitPlayerInfoMsgFlag = true;
            multiWaitImage.gameObject.SetActive (true);

        }

        bannerView.Show ();
    }

    public void fightAttackButtonFunc() {

        // REPLAY can appear only in rounds 2 or 3. Bars start at 10 and six-sided dice differ by
        // at most 5, so round 1 cannot empty a bar. A match therefore ends in goNextRound from
        // round 2, or in round 3.
        if ((roundCount == 2) || (roundCount == 3)) {
            if (playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text == "REPLAY") {
                initGameSettings ();
                updatePlayerInfoPanel ();
                return;
            }
        }

        // First press of the round: the pieces move to their in-view positions and the label
        // becomes ATTACK.
        if ((fightFlag == false) && (attackFlag == false)) {

            if (roundCount == 1) {
                dice6LeftObject.transform.position = diceLeftPosition;
                dice6RightObject.transform.position = diceRightPosition;
                dice6LeftObject.GetComponent<SpinObject> ().setNewPosition (diceLeftPosition);
                dice6RightObject.GetComponent<SpinObject> ().setNewPosition (diceRightPosition);
                dice6LeftObject.GetComponent<SpinObject> ().ready ();
                dice6RightObject.GetComponent<SpinObject> ().ready ();
            } else if (roundCount == 2) {
                dice12LeftObject.transform.position = diceLeftPosition;
                dice12RightObject.transform.position = diceRightPosition;
                dice12LeftObject.GetComponent<SpinObject> ().setNewPosition (diceLeftPosition);
                dice12RightObject.GetComponent<SpinObject> ().setNewPosition (diceRightPosition);
                dice12LeftObject.GetComponent<SpinObject> ().ready ();
                dice12RightObject.GetComponent<SpinObject> ().ready ();
            } else if (roundCount == 3) {
                for (int i = 0; i < RPSRolls.Length; i++) {
                    RPSRolls[i].transform.position = RPSPosition[i];
                    RPSRolls[i].GetComponent<SpinObject>().setNewPosition(RPSPosition[i]);
                    RPSRolls[i].GetComponent<SpinObject> ().ready ();
                }
            }

            fightFlag = true;
            playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text = "ATTACK";

        } else if ((fightFlag == true) && (attackFlag == false)) {

            // Second press: rolls the pieces and fixes the results. In single mode both sides are
            // decided here; in multiplayer only this device's side is.
            if (roundCount == 1) {
                if (g_PlayMode == SINGLE_MODE) {
                    dice6LeftObject.GetComponent<SpinObject> ().roll ();
                    dice6RightObject.GetComponent<SpinObject> ().roll ();
                    // Integer Random.Range gives 1 to 9999. Reducing that modulo 6 and adding 1
                    // gives 1 to 6; for example, 9999 gives 3 and so 4.
                    leftResult = Random.Range (1, 10000) % 6 + 1;
                    rightResult = Random.Range (10000, 20000) % 6 + 1;
                } else {
                    // Clearing the opponent's value makes FixedUpdate wait for the value that
                    // belongs to this roll.
                    oppoDiceValue = 0;
                    if (g_ServerFlag == true) {
                        dice6LeftObject.GetComponent<SpinObject> ().roll ();
                        leftResult = Random.Range (1, 10000) % 6 + 1;
                        myDiceValue = leftResult;
                    } else {
                        dice6RightObject.GetComponent<SpinObject> ().roll ();
                        rightResult = Random.Range (10000, 20000) % 6 + 1;
                        myDiceValue = rightResult;
                    }
                    // State 2 makes Update resend myDiceValue every 120 frames.
                    multiMsgState = 2;
                }
            } else if (roundCount == 2) {
                if (g_PlayMode == SINGLE_MODE) {
                    dice12LeftObject.GetComponent<SpinObject> ().roll ();
                    dice12RightObject.GetComponent<SpinObject> ().roll ();
                    leftResult = Random.Range (1, 10000) % 12 + 1;
                    rightResult = Random.Range (10000, 20000) % 12 + 1;
                } else {
                    oppoDiceValue = 0;
                    if (g_ServerFlag == true) {
                        dice12LeftObject.GetComponent<SpinObject> ().roll ();
                        leftResult = Random.Range (1, 10000) % 12 + 1;
                        myDiceValue = leftResult;
                    } else {
                        dice12RightObject.GetComponent<SpinObject> ().roll ();
                        rightResult = Random.Range (10000, 20000) % 12 + 1;
                        myDiceValue = rightResult;
                    }
                    multiMsgState = 3;
                }
            } else if (roundCount == 3) {
                for (int i = 0; i < RPSRolls.Length; i++) {
                    RPSRolls [i].GetComponent<SpinObject> ().roll ();
                }
                RPSLeftArray = null;
                RPSRightArray = null;
                RPSLeftArray = new int[5];
                RPSRightArray = new int[5];
                if (g_PlayMode == SINGLE_MODE) {
                    for (int i = 0; i < 5; i++) {
                        // Each throw is 1 to 3, drawn from a separate range per index.
                        RPSLeftArray [i] = Random.Range (10000 * i, 10000 * (i + 1)) % 3 + 1;
                        RPSRightArray [i] = Random.Range (10000 * (i + 10), 20000 * (i + 11)) % 3 + 1;
                    }
                } else {
                    // The opponent's throws are cleared so the timer waits for this round's
                    // throws. The new myRPSValueArr is what Update sends in state 4.
                    oppoRPSValueArr = null;
                    myRPSValueArr = new int[5];
                    if (g_ServerFlag == true) {
                        for (int i = 0; i < 5; i++) {
                            RPSLeftArray [i] = Random.Range (10000 * i, 10000 * (i + 1)) % 3 + 1;
                            myRPSValueArr [i] = RPSLeftArray [i];
                        }
                    } else {
                        for (int i = 0; i < 5; i++) {
                            RPSRightArray [i] = Random.Range (10000 * i, 10000 * (i + 1)) % 3 + 1;
                            myRPSValueArr [i] = RPSRightArray [i];
                        }
                    }
                    multiMsgState = 4;
                }
            }

            // The button stays disabled until the round resolves: a tie, goNextRound or
            // processGameResult enables it again.
            attackTimerCount = 0;
            playUICanvas.GetComponentsInChildren<Button> () [0].interactable = false;
            attackFlag = true;
        }
    }

    /// <summary>
    /// Locks both mode buttons and shows the prompt text and the dinosaur list; picking a dinosaur
    /// then calls selectDinoButtonFunc.
    /// </summary>
    public void singleButtonFunc() {
        modeUICanvas.GetComponentsInChildren<Button> () [0].interactable = false;
        modeUICanvas.GetComponentsInChildren<Button> () [1].interactable = false;
        modeUICanvas.GetComponentsInChildren<Text> () [0].enabled = true;
        enableModeUIDinoButtons (true);
        g_PlayMode = SINGLE_MODE;
    }

    /// <summary>
    /// Resets the side choice and message state, enables the side and go buttons, and hides the
    /// dinosaur list until Update sees a connection.
    /// </summary>
    public void multiButtonFunc() {

        multiSideDirection = 0;
        multiMsgState = 0;
        multiWaitImage.gameObject.SetActive (true);
        multiLeftDinoButton.interactable = true;
        multiRightDinoButton.interactable= true;
        multiGoButton.interactable = true;
        multiWaitImage.gameObject.SetActive (false);
        enableMultiUIDinoButtons (false);
        waitPlayerInfoMsgFlag = false;

        multiUIInfoText.text = string.Empty;

        g_PlayMode = MULTI_MODE;

        modeUICanvas.enabled = false;
        multiUICanvas.enabled = true;
    }

    /// <summary>
    /// The left choice later makes this device the server in multiGoButtonFunc. It shows the first
    /// sprite of MultiSideDirection and makes the image opaque.
    /// </summary>
    public void multiLeftDinoButtonFunc() {
        multiSideDirection = LEFT_PLAYER;
        multiDinoSideImage.sprite = Resources.LoadAll<Sprite>("MultiSideDirection")[0];
        Color dinoSideColor = multiDinoSideImage.color;
        dinoSideColor.a = 255f;
        multiDinoSideImage.color = dinoSideColor;
    }

    /// <summary>
    /// The right choice makes this device the client; it shows the second sprite.
    /// </summary>
    public void multiRightDinoButtonFunc() {
        multiSideDirection = RIGHT_PLAYER;
        multiDinoSideImage.sprite = Resources.LoadAll<Sprite>("MultiSideDirection")[1];
        Color dinoSideColor = multiDinoSideImage.color;
        dinoSideColor.a = 255f;
        multiDinoSideImage.color = dinoSideColor;
    }

    /// <summary>
    /// Does nothing until a side is chosen. It then locks the side and go buttons, shows the wait
    /// image, and sets the role flag and the connecting flag.
    /// </summary>
    public void multiGoButtonFunc() {
        if (multiSideDirection > 0) {
            multiLeftDinoButton.interactable = false;
            multiRightDinoButton.interactable = false;
            multiGoButton.interactable = false;
            multiWaitImage.gameObject.SetActive (true);

            if (multiSideDirection == LEFT_PLAYER) {
                g_ServerFlag = true;
            } else if (multiSideDirection == RIGHT_PLAYER) {
                g_ServerFlag = false;
            }

            g_NetworkConnectingFlag = true;
        }
    }

    public void exitPopupYesFunc() {

        exitUICanvas.enabled = false;
        playUICanvas.enabled = false;

        // The disconnect message is sent while the connection is still open, and only then is the
        // network closed.
        if (g_PlayMode == MULTI_MODE) {
            SendDisConnectReqMsg ();
            networkManager.GetComponent<NetworkManagerHUD_Custom> ().closeNetwork ();
        }

        bannerView.Hide();

        titleUICanvas.enabled = true;
        // A REPLAY label means the match is already over and its result recorded.
        if (playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text != "REPLAY") {
            // In multiplayer addLoseCount also raises the stored multi-penalty count.
            addLoseCount ();
        }
        // initGameSettings changes the label back to FIGHT, so the loss check must come first. It
        // also moves the dinosaurs, so it must run before they are destroyed.
        initGameSettings ();
        // Setting roundCount to 0 makes FixedUpdate idle until the next match.
        roundCount = 0;

        Destroy (leftDinoPlayer.gameObject);
        Destroy (rightDinoPlayer.gameObject);
        leftDinoPlayer = null;
        rightDinoPlayer = null;

        if (g_PlayMode == MULTI_MODE) {
            if (g_ServerFlag == true) {
                NetworkServer.UnregisterHandler (MSG_TYPE_CONNECT_REQUEST);
                NetworkServer.UnregisterHandler (MSG_TYPE_PLAYER_INFO);
                NetworkServer.UnregisterHandler (MSG_TYPE_PLAY_CONTENT);
                NetworkServer.UnregisterHandler (MSG_TYPE_DISCONNECT_REQUEST);
            } else {
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_CONNECT_RESPONSE);
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_PLAYER_INFO);
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_PLAY_CONTENT);
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_DISCONNECT_REQUEST);
            }
            g_NetworkCloseRequestFlag = true;
        }

        // Restores the time scale that Escape set to 0.
        Time.timeScale = 1.0f;
    }

    public void exitPopupNoFunc() {
        Time.timeScale = 1.0f;
        exitUICanvas.enabled = false;
    }

    /// <summary>
    /// Restarts a match with the same dinosaurs. It clears every round flag and value, refills both
    /// bars to 10, returns to round 1, parks the pieces, and hides the result text and throw
    /// images. It also puts the dinosaurs back on their spawn points, idle, with FIGHT enabled.
    /// Both REPLAY and the exit paths use it.
    /// </summary>
    private void initGameSettings() {

        attackTimerCount = 0;
        rps1Flag = false;
        rps2Flag = false;
        rps3Flag = false;
        rps4Flag = false;
        rps5Flag = false;
        fightFlag = false;
        attackFlag = false;
        resultFlag = false;
        finishFlag = false;
        startRPSFightFlag = false;
        changeHealthFlag = false;

        attackTimerCount = 0;
        oppoDiceValue = 0;
        oppoRPSValueArr = null;
        myDiceValue = 0;
        myRPSValueArr = null;

        leftDecPoint = 0;
        rightDecPoint = 0;

        playUICanvas.GetComponentsInChildren<Slider> () [0].value = 10;
        playUICanvas.GetComponentsInChildren<Slider> () [1].value = 10;

        roundCount = 1;

        initDicePosition ();

        playUICanvas.GetComponentsInChildren<Text> () [0].text = "ROUND 1";
        playUICanvas.GetComponentsInChildren<Text> () [1].enabled = false;
        playUICanvas.GetComponentsInChildren<Image> () [0].enabled = false;
        playUICanvas.GetComponentsInChildren<Image> () [1].enabled = false;

        leftDinoPlayer.transform.position = leftDinoPosition;
        // These offsets must match the ones setDinoPlayersToGround applies by dinosaur number.
        if (leftDinoPlayer.name.StartsWith("veloci")) {
            Vector3 dinoPos = leftDinoPlayer.transform.position;
            dinoPos.y += 7.0f;
            leftDinoPlayer.transform.position = dinoPos;
        }
        if (leftDinoPlayer.name.StartsWith("bronto")) {
            Vector3 dinoPos = leftDinoPlayer.transform.position;
            dinoPos.y -= 3.0f;
            leftDinoPlayer.transform.position = dinoPos;
        }
        rightDinoPlayer.transform.position = rightDinoPosition;
        if (rightDinoPlayer.name.StartsWith("veloci")) {
            Vector3 dinoPos = rightDinoPlayer.transform.position;
            dinoPos.y += 7.0f;
            rightDinoPlayer.transform.position = dinoPos;
        }
        if (rightDinoPlayer.name.StartsWith("bronto")) {
            Vector3 dinoPos = rightDinoPlayer.transform.position;
            dinoPos.y -= 3.0f;
            rightDinoPlayer.transform.position = dinoPos;
        }

        doDinoAction (leftDinoPlayer, selectedMyDino, "idle");
        doDinoAction (rightDinoPlayer, selectedOppoDino, "idle");

        playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text = "FIGHT";
        playUICanvas.GetComponentsInChildren<Button> () [0].interactable = true;

        AudioSource.PlayClipAtPoint (startToFight, mainCamera.transform.position);
    }

    public void updateLeftValue() {
        // Writes the slider's value, cut to a whole number, into the third Text under the left
        // info panel.
        leftPlayerInfo.GetComponentsInChildren<Text> () [2].text = ((int)(leftPlayerInfo.GetComponentsInChildren<Slider> () [0].value)).ToString();
    }

    public void updateRightValue() {
        // Does the same for the right info panel.
        rightPlayerInfo.GetComponentsInChildren<Text> () [2].text = ((int)(rightPlayerInfo.GetComponentsInChildren<Slider> () [0].value)).ToString();
    }

    /// <summary>
    /// DinoPhotos holds the photos for the left side at indices 0-7 and those for the right side at
    /// 8-15; for example, dinosaur 3 on the right uses index 10. The local player is labelled YOU,
    /// on the left in single mode and for the server, and on the right for the client.
    /// </summary>
    private void updatePlayerInfoPanel() {

        Sprite[] dinoPhotos = Resources.LoadAll<Sprite> ("DinoPhotos");

        if (g_PlayMode == SINGLE_MODE) {

            leftPlayerInfo.GetComponentsInChildren<Image> () [1].sprite = dinoPhotos [selectedMyDino - 1];
            leftPlayerInfo.GetComponentsInChildren<Text> () [0].text = "YOU";
            leftPlayerInfo.GetComponentsInChildren<Text> () [1].text = myWinCount.ToString() + " / " + myLoseCount.ToString();
            rightPlayerInfo.GetComponentsInChildren<Image> () [1].sprite = dinoPhotos [selectedOppoDino + 8 - 1];
            rightPlayerInfo.GetComponentsInChildren<Text> () [0].text = "COM";
            rightPlayerInfo.GetComponentsInChildren<Text> () [1].text = oppoWinCount.ToString() + " / " + oppoLoseCount.ToString();

        } else if (g_PlayMode == MULTI_MODE) {

            if (g_ServerFlag == true) {

                leftPlayerInfo.GetComponentsInChildren<Image> () [1].sprite = dinoPhotos [selectedMyDino - 1];
                leftPlayerInfo.GetComponentsInChildren<Text> () [0].text = "YOU";
                leftPlayerInfo.GetComponentsInChildren<Text> () [1].text = myWinCount.ToString() + " / " + myLoseCount.ToString();
                rightPlayerInfo.GetComponentsInChildren<Image> () [1].sprite = dinoPhotos [selectedOppoDino + 8 - 1];
                rightPlayerInfo.GetComponentsInChildren<Text> () [0].text = "FRIEND";
                rightPlayerInfo.GetComponentsInChildren<Text> () [1].text = oppoWinCount.ToString() + " / " + oppoLoseCount.ToString();

            } else {

                leftPlayerInfo.GetComponentsInChildren<Image> () [1].sprite = dinoPhotos [selectedOppoDino - 1];
                leftPlayerInfo.GetComponentsInChildren<Text> () [0].text = "FRIEND";
                leftPlayerInfo.GetComponentsInChildren<Text> () [1].text = oppoWinCount.ToString() + " / " + oppoLoseCount.ToString();
                rightPlayerInfo.GetComponentsInChildren<Image> () [1].sprite = dinoPhotos [selectedMyDino + 8 - 1];
                rightPlayerInfo.GetComponentsInChildren<Text> () [0].text = "YOU";
                rightPlayerInfo.GetComponentsInChildren<Text> () [1].text = myWinCount.ToString() + " / " + myLoseCount.ToString();

            }

        }

    }

    /// <summary>
    /// Compares the two bars from the local player's side, which is left in single mode and for the
    /// server and right for the client. The loser plays "die" only if its bar is empty. Equal bars
    /// give NO WINNER and change no counts. The REPLAY label set at the end is what FixedUpdate,
    /// goNextRound and exitPopupYesFunc check to avoid recording a result twice.
    /// </summary>
    private void processGameResult() {

        int leftBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [0].value);
        int rightBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [1].value);

        if ((g_PlayMode == SINGLE_MODE) || ((g_PlayMode == MULTI_MODE) && (g_ServerFlag == true))) {

            if (leftBarValue > rightBarValue) {
                playUICanvas.GetComponentsInChildren<Text> () [1].text = "YOU WIN";
                if (rightBarValue == 0) {
                    doDinoAction (rightDinoPlayer, selectedOppoDino, "die");
                }
                addWinCount ();
            } else if (leftBarValue < rightBarValue) {
                playUICanvas.GetComponentsInChildren<Text> () [1].text = "YOU LOSE";
                if (leftBarValue == 0) {
                    doDinoAction (leftDinoPlayer, selectedMyDino, "die");
                }
                addLoseCount ();
            } else {
                playUICanvas.GetComponentsInChildren<Text> () [1].text = "NO WINNER";
            }

        } else if ((g_PlayMode == MULTI_MODE) && (g_ServerFlag == false)) {

            if (leftBarValue < rightBarValue) {
                playUICanvas.GetComponentsInChildren<Text> () [1].text = "YOU WIN";
                if (leftBarValue == 0) {
                    doDinoAction (leftDinoPlayer, selectedOppoDino, "die");
                }
                addWinCount ();
            } else if (leftBarValue > rightBarValue) {
                playUICanvas.GetComponentsInChildren<Text> () [1].text = "YOU LOSE";
                if (rightBarValue == 0) {
                    doDinoAction (rightDinoPlayer, selectedMyDino, "die");
                }
                addLoseCount ();
            } else {
                playUICanvas.GetComponentsInChildren<Text> () [1].text = "NO WINNER";
            }

        }

        playUICanvas.GetComponentsInChildren<Text> () [1].enabled = true;
        playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text = "REPLAY";
        playUICanvas.GetComponentsInChildren<Button> () [0].interactable = true;
    }

    /// <summary>
    /// Adds a win to the stored count and, in single mode, a loss to the computer's stored count.
    /// It also raises the in-memory counts shown in the panels.
    /// </summary>
    private void addWinCount() {
        
        int saveData = SaveInfo.getSavedWinCount ();
        saveData++;
        SaveInfo.saveWinCount (saveData);

        if (g_PlayMode == SINGLE_MODE) {
            saveData = SaveInfo.getSavedComLoseCount ();
            saveData++;
            SaveInfo.saveComLoseCount (saveData);
        }

        myWinCount++;
        oppoLoseCount++;
    }

    /// <summary>
    /// Adds a loss to the stored count. It also adds a win to the computer's stored count in single
    /// mode, or a multi-penalty loss in multiplayer.
    /// </summary>
    private void addLoseCount() {

        int saveData = SaveInfo.getSavedLoseCount ();
        saveData++;
        SaveInfo.saveLoseCount (saveData);

        if (g_PlayMode == SINGLE_MODE) {
            saveData = SaveInfo.getSavedComWinCount ();
            saveData++;
            SaveInfo.saveComWinCount (saveData);
        } else {
            saveData = SaveInfo.getSavedMultiPenaltyLoseCount ();
            saveData++;
            SaveInfo.saveMultiPenaltyLoseCount (saveData);
        }

        myLoseCount++;
        oppoWinCount++;
    }

    /// <summary>
    /// Returns 0 for a tie, LEFT_PLAYER when the left throw wins and RIGHT_PLAYER when the right
    /// throw wins. Throws are 1 to 3: 1 beats 3, 2 beats 1, and 3 beats 2.
    /// </summary>
    private int checkRPSResult(int count, int leftRPSValue, int rightRPSValue) {

        int leftBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [0].value);
        int rightBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [1].value);

        // If either bar is already empty, every remaining throw is marked done and the round
        // finishes. The method returns 0 without showing the throws, and processRPSWinner then
        // plays the tie animation.
        if ((leftBarValue == 0) || (rightBarValue == 0)) {
            rps1Flag = true;
            rps2Flag = true;
            rps3Flag = true;
            rps4Flag = true;
            rps5Flag = true;
            finishFlag = true;
            return 0;
        }

        // Images 0 and 1 on the play canvas show each throw's sprite at index value - 1, and Text
        // 1 shows the throw number.
        Image[] rpsImage = playUICanvas.GetComponentsInChildren<Image> ();
        rpsImage [0].enabled = true;
        rpsImage [1].enabled = true;
        rpsImage[0].sprite = Resources.LoadAll<Sprite> ("RPSSprite") [leftRPSValue - 1];
        rpsImage[1].sprite = Resources.LoadAll<Sprite> ("RPSSprite") [rightRPSValue - 1];

        playUICanvas.GetComponentsInChildren<Text> () [1].enabled = true;
        playUICanvas.GetComponentsInChildren<Text> () [1].text = count.ToString ();

        if (leftRPSValue == 1) {
            if (rightRPSValue == 1) {
                return 0;
            } else if (rightRPSValue == 2) {
                return RIGHT_PLAYER;
            } else if (rightRPSValue == 3) {
                return LEFT_PLAYER;
            }
        } else if (leftRPSValue == 2) {
            if (rightRPSValue == 1) {
                return LEFT_PLAYER;
            } else if (rightRPSValue == 2) {
                return 0;
            } else if (rightRPSValue == 3) {
                return RIGHT_PLAYER;
            }
        } else if (leftRPSValue == 3) {
            if (rightRPSValue == 1) {
                return RIGHT_PLAYER;
            } else if (rightRPSValue == 2) {
                return LEFT_PLAYER;
            } else if (rightRPSValue == 3) {
                return 0;
            }
        }

        // Values outside 1 to 3 fall through to a tie.
        return 0;
    }

    /// <summary>
    /// The winner plays its bite animation and the loser owes 3 points, drained later by
    /// FixedUpdate. For example, a left win on throws 1 and 3 adds 6 to rightDecPoint, taking the
    /// right bar from 10 to 4. On a tie both dinosaurs bite and nothing is owed.
    /// </summary>
    private void processRPSWinner(int winner) {

        // On the client the left dinosaur is the opponent's, which decides its clip names.
        int leftDino = ((g_PlayMode == MULTI_MODE) && (g_ServerFlag == false)) ? selectedOppoDino : selectedMyDino;
        int rightDino = ((g_PlayMode == MULTI_MODE) && (g_ServerFlag == false)) ? selectedMyDino : selectedOppoDino;

        if (winner == LEFT_PLAYER) {
            doDinoAction (leftDinoPlayer, leftDino, "bite");
            AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
            rightDecPoint += 3;
        } else if (winner == RIGHT_PLAYER) {
            doDinoAction (rightDinoPlayer, rightDino, "bite");
            AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
            leftDecPoint += 3;
        } else if (winner == 0) {
            doDinoAction (leftDinoPlayer, leftDino, "bite");
            doDinoAction (rightDinoPlayer, rightDino, "bite");
            AudioSource.PlayClipAtPoint (mainTrexRoar, mainCamera.transform.position);
        }

    }

    private void setDinoPlayersToGround(int leftDino, int rightDino) {

        // Runs only when both numbers are 1 to 8; otherwise nothing is spawned and the fields keep
        // their earlier values.
        if ((leftDino > 0) && (leftDino < 9) && (rightDino > 0) && (rightDino < 9)) {

            leftDinoPlayer = GameObject.Instantiate (dinosPrefab [leftDino - 1]);
            leftDinoPlayer.transform.position = leftDinoPosition;
            // Dinosaur 2 is raised 7 units and dinosaur 8 lowered 3. initGameSettings applies the
            // same offsets by name prefix.
            if (leftDino == 2) {
                Vector3 dinoPos = leftDinoPlayer.transform.position;
                dinoPos.y += 7.0f;
                leftDinoPlayer.transform.position = dinoPos;
            }
            if (leftDino == 8) {
                Vector3 dinoPos = leftDinoPlayer.transform.position;
                dinoPos.y -= 3.0f;
                leftDinoPlayer.transform.position = dinoPos;
            }

            rightDinoPlayer = GameObject.Instantiate (dinosPrefab [rightDino - 1]);
            rightDinoPlayer.transform.position = rightDinoPosition;
            if (rightDino == 2) {
                Vector3 dinoPos = rightDinoPlayer.transform.position;
                dinoPos.y += 7.0f;
                rightDinoPlayer.transform.position = dinoPos;
            }
            if (rightDino == 8) {
                Vector3 dinoPos = rightDinoPlayer.transform.position;
                dinoPos.y -= 3.0f;
                rightDinoPlayer.transform.position = dinoPos;
            }

            // Each dinosaur turns to face the other's spawn point.
            leftDinoPlayer.transform.LookAt (rightDinoPosition);
            rightDinoPlayer.transform.LookAt (leftDinoPosition);
        }

    }

    /// <summary>
    /// Clears the round state after damage has drained. If a bar is empty the match ends here
    /// without advancing roundCount. For example, with the left bar at 5 after round 1, a left 1
    /// against a right 12 owes 11, the bar stops at 0, and the result is shown while still in round
    /// 2.
    /// </summary>
    private void goNextRound() {

        fightFlag = false;
        attackFlag = false;
        resultFlag = false;
        finishFlag = false;
        changeHealthFlag = false;

        attackTimerCount = 0;
        oppoDiceValue = 0;
        oppoRPSValueArr = null;
        myDiceValue = 0;
        myRPSValueArr = null;

        initDicePosition ();

        int leftBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [0].value);
        int rightBarValue = (int)(playUICanvas.GetComponentsInChildren<Slider> () [1].value);

        if ((leftBarValue == 0) || (rightBarValue == 0)) {
            if (playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text != "REPLAY") {
                processGameResult ();
                return;
            }
        }

        // Advances only from rounds 1 and 2; round 3 ends through processGameResult in
        // FixedUpdate.
        if ((roundCount > 0) && (roundCount < 3)) {
            roundCount++;
            playUICanvas.GetComponentsInChildren<Text> () [0].text = "ROUND " + roundCount;
            AudioSource.PlayClipAtPoint (startToFight, mainCamera.transform.position);
        }
        playUICanvas.GetComponentsInChildren<Button> () [0].GetComponentInChildren<Text> ().text = "FIGHT";
        playUICanvas.GetComponentsInChildren<Button> () [0].interactable = true;
    }

    /// <summary>
    /// Parks the dice and rock-paper-scissors pieces at their high positions and returns the camera
    /// to its starting point.
    /// </summary>
    private void initDicePosition() {
        dice6LeftObject.transform.position = diceInitPosition;
        dice6RightObject.transform.position = diceInitPosition;
        dice12LeftObject.transform.position = diceInitPosition;
        dice12RightObject.transform.position = diceInitPosition;
        for (int i = 0; i < RPSRolls.Length; i++) {
            RPSRolls[i].transform.position = RPSInitPosition[i];
        }
        mainCamera.transform.position = mainCameraInitPos;
    }

    /// <summary>
    /// Assigns the difference rather than adding it; for example, left 9 against right 4 sets
    /// rightDecPoint to 5. Equal results change nothing.
    /// </summary>
    private void changeHealthBar() {
        if (leftResult > rightResult) {
            rightDecPoint = leftResult - rightResult;
        } else if (leftResult < rightResult) {
            leftDecPoint = rightResult - leftResult;
        }
    }

    /// <summary>
    /// Uses the Animation component on the object, or failing that one in a child. Generic "bite"
    /// and "run" are renamed to the clip names used by dinosaurs 3, 4, 5 and 8. dinoNumber must
    /// therefore match the object, which is why callers choose between the two selections by side.
    /// </summary>
    private void doDinoAction(GameObject objectDino, int dinoNumber, string action) {
        Animation dinoAnimation = objectDino.GetComponent<Animation> ();
        if (dinoAnimation == null) {
            dinoAnimation = objectDino.GetComponentInChildren<Animation> ();
        }

        if ((dinoNumber == 3) && (action == "bite")) {
            action = "swing2";
        }
        if ((dinoNumber == 4) && (action == "bite")) {
            action = "swing";
        }
        if ((dinoNumber == 5) && (action == "bite")) {
            action = "attack";
        }
        if ((dinoNumber == 8) && (action == "bite")) {
            action = "bite_or_attack";
        }
        if ((dinoNumber == 8) && (action == "run")) {
            action = "walk";
        }

        dinoAnimation.Play (action);
    }

    private void fightMoveTowardsDinos() {

        // On the client the left dinosaur is the opponent's, which decides its clip names.
        int leftDino = ((g_PlayMode == MULTI_MODE) && (g_ServerFlag == false)) ? selectedOppoDino : selectedMyDino;
        int rightDino = ((g_PlayMode == MULTI_MODE) && (g_ServerFlag == false)) ? selectedMyDino : selectedOppoDino;

        doDinoAction (leftDinoPlayer, leftDino, "run");
        doDinoAction (rightDinoPlayer, rightDino, "run");

        Vector3 leftPos = leftDinoPlayer.transform.position;
        Vector3 rightPos = rightDinoPlayer.transform.position;

        // Base gap of 17 units, widened by 10 when one dinosaur's name starts with "bronto" and by
        // 30 when both do.
        float stopDistance = 17.0f;
        if ((leftDinoPlayer.name.StartsWith ("bronto")) && (rightDinoPlayer.name.StartsWith ("bronto"))) {
            stopDistance += 30.0f;
        } else if ((leftDinoPlayer.name.StartsWith ("bronto")) || (rightDinoPlayer.name.StartsWith ("bronto"))) {
            stopDistance += 10.0f;
        }

        // Each step moves both dinosaurs toward each other by fightMoveSpeed times the step
        // length. At a 0.02 s fixed step that is 0.2 units each, so from 131 units apart a 17-unit
        // gap takes about 285 steps. When close enough they go idle, throws may start, and the
        // camera moves in.
        if (Vector3.Distance (leftPos, rightPos) > stopDistance) {

            Vector3 leftVector = rightPos - leftPos;
            Vector3 rightVector = leftPos - rightPos;
            leftVector.Normalize ();
            rightVector.Normalize ();

            leftDinoPlayer.transform.Translate (
                leftVector.x * fightMoveSpeed * Time.deltaTime,
                leftVector.y * fightMoveSpeed * Time.deltaTime,
                leftVector.z * fightMoveSpeed * Time.deltaTime,
                Space.World);

            rightDinoPlayer.transform.Translate (
                rightVector.x * fightMoveSpeed * Time.deltaTime,
                rightVector.y * fightMoveSpeed * Time.deltaTime,
                rightVector.z * fightMoveSpeed * Time.deltaTime,
                Space.World);

        } else {
            doDinoAction (leftDinoPlayer, leftDino, "idle");
            doDinoAction (rightDinoPlayer, rightDino, "idle");
            startRPSFightFlag = true;
            mainCamera.transform.position = mainCameraZoomInPos;
        }
    }

    private void multiDebugLog(string log) {
        // Writes to the Unity console through MonoBehaviour.print.
        print (log);
    }


    /// <summary>
    /// MULTI MODE Message Handler
    /// </summary>

    // Message Type
    // MSG_TYPE_CONNECT_REQUEST = 101;
    // MSG_TYPE_CONNECT_RESPONSE = 102;
    // MSG_TYPE_PLAYER_INFO = 103;
    // MSG_TYPE_PLAY_CONTENT = 104;
    // MSG_TYPE_DISCONNECT_REQUEST = 105;

    public void SendConnectRequestMsgToServer() {
        // Update sends this every frame until connected; the server acts only on requests that
        // carry MAGIC_CODE.
        ConnectRequestMessage connectReqMsg = new ConnectRequestMessage();
        connectReqMsg.magicCode = MAGIC_CODE;
        NetworkClient.allClients[0].Send(MSG_TYPE_CONNECT_REQUEST, connectReqMsg);
        multiDebugLog("\n SendConnectRequestMsgToServer");
    }

    /// <summary>
    /// The first valid request records the client's connection id, marks the server connected,
    /// stops the broadcast and replies. Repeats after that are ignored.
    /// </summary>
    public void RecvConnectRequestMsg_Handler(NetworkMessage msg) {
        ConnectRequestMessage connectReqMsg = msg.ReadMessage<ConnectRequestMessage>();
        if ((connectReqMsg.magicCode == MAGIC_CODE) && (!g_NetworkConnectedFlag)) {
            g_connClientId = msg.conn.connectionId;
            g_NetworkConnectedFlag = true;
            GameObject.Find ("NetworkManager").GetComponent<NetworkManagerHUD_Custom> ().stopBroadcast ();
            SendConnectResponseMsgToClient();
        }
        multiDebugLog ("\n RecvConnectRequestMsg_Handler");
    }

    /// <summary>
    /// Addressed only to the connection recorded by the request handler.
    /// </summary>
    public void SendConnectResponseMsgToClient() {
        ConnectResponseMessage connectResMsg = new ConnectResponseMessage();
        connectResMsg.magicCode = MAGIC_CODE;
        NetworkServer.SendToClient (g_connClientId, MSG_TYPE_CONNECT_RESPONSE, connectResMsg);
        multiDebugLog("\nSendConnectResponseMsgToClient");
    }

    /// <summary>
    /// A valid response marks the client connected, which stops its request loop in Update.
    /// </summary>
    public void RecvConnectResponseMsg_Handler(NetworkMessage msg) {
        ConnectResponseMessage connectResMsg = msg.ReadMessage<ConnectResponseMessage>();
        if ((connectResMsg.magicCode == MAGIC_CODE) && (!g_NetworkConnectedFlag)) {
            g_NetworkConnectedFlag = true;
        }
        multiDebugLog ("\n RecvConnectResponseMsg_Handler");
    }

    /// <summary>
    /// Sends this side's dinosaur and counts: the server to its recorded client, the client through
    /// its first NetworkClient.
    /// </summary>
    public void SendPlayerInfoMsg() {
        PlayerInfoMessage playerInfoMsg = new PlayerInfoMessage();
        playerInfoMsg.selectedDino = selectedMyDino;
        playerInfoMsg.winCount = myWinCount;
        playerInfoMsg.loseCount = myLoseCount;
        if (g_ServerFlag == true) {
            NetworkServer.SendToClient (g_connClientId, MSG_TYPE_PLAYER_INFO, playerInfoMsg);
        } else {
            NetworkClient.allClients [0].Send (MSG_TYPE_PLAYER_INFO, playerInfoMsg);
        }
        multiDebugLog ("\n SendPlayerInfoMsg");
    }

    /// <summary>
    /// The opponent's values are stored whenever connected, but the scene is built only once, while
    /// this side waits. If the info arrives before the local pick, it is only stored, and the scene
    /// waits for the opponent's next resend. The server owns the left dinosaur and the client
    /// places the opponent on the left.
    /// </summary>
    public void RecvPlayerInfoMsg_Handler(NetworkMessage msg) {

        PlayerInfoMessage playerInfoMsg = msg.ReadMessage<PlayerInfoMessage>();

        if (g_NetworkConnectedFlag) {

            selectedOppoDino = playerInfoMsg.selectedDino;
            oppoWinCount = playerInfoMsg.winCount;
            oppoLoseCount = playerInfoMsg.loseCount;

            if (waitPlayerInfoMsgFlag == true) {
                if (g_ServerFlag == true) {
                    setDinoPlayersToGround (selectedMyDino, selectedOppoDino);
                    doDinoAction (leftDinoPlayer, selectedMyDino, "idle");
                    doDinoAction (rightDinoPlayer, selectedOppoDino, "idle");
                } else {
                    setDinoPlayersToGround (selectedOppoDino, selectedMyDino);
                    doDinoAction (leftDinoPlayer, selectedOppoDino, "idle");
                    doDinoAction (rightDinoPlayer, selectedMyDino, "idle");
                }

                updatePlayerInfoPanel ();
                AudioSource.PlayClipAtPoint (startToFight, mainCamera.transform.position);

                roundCount = 1;
                multiUICanvas.enabled = false;
                playUICanvas.enabled = true;

                waitPlayerInfoMsgFlag = false;
                // The opponent is waiting for this side's info, and an ATTACK press ends its
                // resends, so it is sent at once.
                SendPlayerInfoMsg ();
            }
        }

        multiDebugLog ("\n RecvPlayerInfoMsg_Handler");
    }

    /// <summary>
    /// The round number travels with the data so the receiver can drop values from another round.
    /// Rounds 1 and 2 need a positive die and round 3 needs exactly five throws; otherwise nothing
    /// is sent. The throws are copied into a new array for the message.
    /// </summary>
    public void SendPlayContentMsg(int diceNumber, int[] rpsValueArr) {

        PlayContentMessage playContentMsg = new PlayContentMessage();
        playContentMsg.roundCount = roundCount;

        if ((roundCount == 1) || (roundCount == 2)) {
            if (diceNumber > 0) {
                playContentMsg.diceValue = diceNumber;
                if (g_ServerFlag == true) {
                    NetworkServer.SendToClient (g_connClientId, MSG_TYPE_PLAY_CONTENT, playContentMsg);
                } else {
                    NetworkClient.allClients [0].Send (MSG_TYPE_PLAY_CONTENT, playContentMsg);
                }
                multiDebugLog ("\n SendPlayContentMsg");
            }
        } else if (roundCount == 3) {
            if ((rpsValueArr != null) && (rpsValueArr.Length == 5)) {
                playContentMsg.RPSValues = new int[5];
                for (int i = 0; i < 5; i++) {
                    playContentMsg.RPSValues [i] = rpsValueArr [i];
                }
                if (g_ServerFlag == true) {
                    NetworkServer.SendToClient (g_connClientId, MSG_TYPE_PLAY_CONTENT, playContentMsg);
                } else {
                    NetworkClient.allClients [0].Send (MSG_TYPE_PLAY_CONTENT, playContentMsg);
                }
                multiDebugLog ("\n SendPlayContentMsg");
            }
        }
    }

    /// <summary>
    /// Starts the opponent's die spinning on this screen until FixedUpdate stops it on
    /// oppoDiceValue. In round 3 the five throws are copied into a new array.
    /// </summary>
    public void RecvPlayContentMsg_Handler(NetworkMessage msg) {
        PlayContentMessage playContentMsg = msg.ReadMessage<PlayContentMessage>();

        if (playContentMsg.roundCount == roundCount) {

            if (roundCount == 1) {
                oppoDiceValue = playContentMsg.diceValue;
                if (g_ServerFlag == true) {
                    dice6RightObject.GetComponent<SpinObject> ().roll ();
                } else {
                    dice6LeftObject.GetComponent<SpinObject> ().roll ();
                }
            } else if (roundCount == 2) {
                oppoDiceValue = playContentMsg.diceValue;
                if (g_ServerFlag == true) {
                    dice12RightObject.GetComponent<SpinObject> ().roll ();
                } else {
                    dice12LeftObject.GetComponent<SpinObject> ().roll ();
                }
            } else if (roundCount == 3) {
                oppoRPSValueArr = null;
                oppoRPSValueArr = new int[5];
                for (int i = 0; i < 5; i++) {
                    oppoRPSValueArr [i] = playContentMsg.RPSValues [i];
                }
            }

        }

        multiDebugLog ("\n RecvPlayContentMsg_Handler");
    }

    /// <summary>
    /// Sent in the direction that matches this device's role, before the network is closed.
    /// </summary>
    private void SendDisConnectReqMsg() {
        DisConnectRequestMessage disConnReqMsg = new DisConnectRequestMessage();
        disConnReqMsg.magicCode = MAGIC_CODE;
        if (g_ServerFlag == true) {
            NetworkServer.SendToClient (g_connClientId, MSG_TYPE_DISCONNECT_REQUEST, disConnReqMsg);
        } else {
            NetworkClient.allClients[0].Send(MSG_TYPE_DISCONNECT_REQUEST, disConnReqMsg);
        }
        multiDebugLog("\n SendDisConnectReqMsg");
    }

    /// <summary>
    /// Ends the match the way exitPopupYesFunc does: it resets and destroys the dinosaurs,
    /// unregisters this side's handlers and raises the close flag. It records no result and sends
    /// nothing back.
    /// </summary>
    public void RecvDisConnectReqMsg_Handler(NetworkMessage msg) {
        DisConnectRequestMessage disConnReqMsg = msg.ReadMessage<DisConnectRequestMessage>();
        if ((disConnReqMsg.magicCode == MAGIC_CODE) && (g_NetworkConnectedFlag)) {

            exitUICanvas.enabled = false;
            playUICanvas.enabled = false;
            titleUICanvas.enabled = true;
            initGameSettings ();
            roundCount = 0;

            Destroy (leftDinoPlayer.gameObject);
            Destroy (rightDinoPlayer.gameObject);
            leftDinoPlayer = null;
            rightDinoPlayer = null;

            if (g_ServerFlag == true) {
                NetworkServer.UnregisterHandler (MSG_TYPE_CONNECT_REQUEST);
                NetworkServer.UnregisterHandler (MSG_TYPE_PLAYER_INFO);
                NetworkServer.UnregisterHandler (MSG_TYPE_PLAY_CONTENT);
                NetworkServer.UnregisterHandler (MSG_TYPE_DISCONNECT_REQUEST);
            } else {
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_CONNECT_RESPONSE);
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_PLAYER_INFO);
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_PLAY_CONTENT);
                NetworkClient.allClients [0].UnregisterHandler (MSG_TYPE_DISCONNECT_REQUEST);
            }
            g_NetworkCloseRequestFlag = true;
        }
        multiDebugLog ("\n RecvDisConnectReqMsg_Handler");
    }

}
