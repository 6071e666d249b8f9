/*
 * Drives the first-run tutorial while Var.tutorialCompleted is false. It shows hint text and a
 * hold-hand prompt, side-line arrows that steer the player past two obstacles, and a jump prompt
 * that slows time to a stop. Update reads player position and input each frame to move between
 * these stages, and GetResetPoint gives the checkpoint to restart from. EnableJumpTutorial and
 * DisableJumpTutorial ramp Time.timeScale with coroutines, and the shouldShowGradient flag makes
 * them take turns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rennotra.Math;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{ 
    public Animator tutorialHandHold;
    public Animator flipTutorialAnimator;
    public Text tutorialText;
    bool shouldShowGradient = true;
    public int jumpsFailed = 3;
    public GameObject tutorialObject;
    public TrackScript tutorialPieceLeft;
    public TrackScript tutorialPieceRight;

    public TrackScript tutorialCoinsL;
    public TrackScript tutorialCoinsR;

    public TrackScript tutorialJump;

    public TrackScript tutorialJump2;

    public TrackScript tutorialRamps;

    public TrackScript tutorialObstacle;

    public Animator TutorialLine;

    public CanvasGroup tutorialComplete;

    bool holdToSpeedActive = true;
    private CanvasGroup tutorialTextCanvas;
    private bool passedFirstObstacle;
    private bool passedSecondObstacle;
    bool holdToFlipShown;
    bool tutorialHandEnabled;
    private string switchText = string.Empty;
    internal int jumpsCleared = 0;
    private float lineTutorialHideTimer;

    internal List<TrackScript> tutorialWaves = new List<TrackScript>();
    private bool turningTutorialEnabled = false;

    /// <summary>
    /// Registers as The.tutorial and sets jumpsFailed to 3, overriding the inspector value.
    /// </summary>
    void Awake()
    {
        The.tutorial = this;
        jumpsFailed = 3;
    }

    void Start ()
    {
        tutorialObject.SetActive(!Var.tutorialCompleted);
        if (!Var.tutorialCompleted)
        {
            tutorialTextCanvas = tutorialText.GetComponent<CanvasGroup>();
            
            The.guiControl.HideCurrency();
            flipTutorialAnimator.gameObject.SetActive(false);
            tutorialHandHold.gameObject.SetActive(false);
            TutorialLine.gameObject.SetActive(false);
            ShowHoldHand();
            ShowTutorialText();
        }
    }

    /// <summary>
    /// Checkpoint for a restart. Below z 440 it is the current spot; above that it is 440, 580 or
    /// 810 by band, so z 700 returns 580.
    /// </summary>
    public float GetResetPoint()
    {
        float resetZ = The.playerControl.transform.position.z;
        if (resetZ < 440)
        {
            return The.playerControl.transform.position.z;
        }
        else if (resetZ < 600)
        {
            return 440;
        }
        else if (resetZ < 820)
        {
            return 580;
        }
        else
        {
            return 810;
        }
    }
    
    void Update ()
    {
        if(Var.tutorialCompleted)
            return;
        
        // The first press fades out the hint text once; every press hides the hand.
        if (The.playerControl.ActionInput())
        {
            if (holdToSpeedActive)
            {
                holdToSpeedActive = false;
                StartCoroutine(HideTutorialText());
            }

            HideHoldHand(true);
        }

        if (lineTutorialHideTimer > 0)
            lineTutorialHideTimer -= Time.deltaTime;


        // shouldShowGradient turns false only after the jump slowdown finishes, so releasing input
        // after that point restores normal time.
        if (!shouldShowGradient && !The.playerControl.ActionInput())
        {
            DisableJumpTutorial();
        }

        // Between z 40 and 150 a right arrow shows while x is below 2. After that, until z 330, a
        // left arrow shows while x is above -2. An x of exactly 2 or -2 leaves the line as it is.
        if (!passedFirstObstacle)
        {
            if (The.playerControl.transform.position.z > 40)
            {
                if (The.playerControl.transform.position.x < 2)
                {
                    lineTutorialHideTimer = 0.5f;
                    ShowLine(1);
                }
                else if (The.playerControl.transform.position.x > 2)
                {
                    HideLine();
                }
            }

            if (The.playerControl.transform.position.z > 150)
            {
                passedFirstObstacle = true;
                HideLine();
            }
        }
        else if (!passedSecondObstacle)
        {
            if (The.playerControl.transform.position.z < 330)
            {
                if (The.playerControl.transform.position.x > -2)
                {
                    lineTutorialHideTimer = 0.5f;
                    ShowLine(-1);
                }
                else if (The.playerControl.transform.position.x < -2)
                {
                    HideLine();
                }
            }

            if (The.playerControl.transform.position.z > 330)
            {
                passedSecondObstacle = true;
                HideLine();
            }
        }
        else if (passedFirstObstacle && passedSecondObstacle)
        {
            HideLine();
        }

        // The hand prompt returns once, when the player passes z 400.
        if (The.playerControl.transform.position.z > 400 && !holdToFlipShown)
        {
            holdToFlipShown = true;
            ShowHoldHand();
        }

        
        // Queued text is shown only after the hold-to-speed hint has been dismissed.
        if (!holdToSpeedActive)
        {
            if (switchText != string.Empty)
            {
                tutorialText.text = switchText;
                switchText = string.Empty;
            }
        }
    }

    public void ShowTutorialText()
    {
        holdToSpeedActive = true;
        tutorialText.gameObject.SetActive(true);
        tutorialTextCanvas.alpha = 1;
    }

    /// <summary>
    /// Fades over half a second of unscaled time, so it still finishes while timeScale is 0. It
    /// does nothing if the text is already inactive.
    /// </summary>
    IEnumerator HideTutorialText()
    {
        if (tutorialText.gameObject.activeSelf)
        {
            float t = 0;
            while (t < 1)
            {
                t += (Time.unscaledDeltaTime * 2);
                tutorialTextCanvas.alpha = 1 - t;
                yield return null;
            }
            tutorialText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Direction -1 fires the Left trigger and any other value fires Right. The object is activated
    /// only if it is inactive.
    /// </summary>
    void ShowLine(int dir)
    {
        if (!TutorialLine.gameObject.activeSelf)
        {
            turningTutorialEnabled = true;
            TutorialLine.gameObject.SetActive(true);
        }
        TutorialLine.SetBool("Visible", true);
        if (dir == -1)
        {
            TutorialLine.SetTrigger("Left");
        }
        else
        {
            TutorialLine.SetTrigger("Right");
        }
    }
    void HideLine()
    {
        turningTutorialEnabled = false;
        TutorialLine.SetBool("Visible", false);
    }

    /// <summary>
    /// The slowdown is skipped once one has finished and not yet been undone; jumpsFailed is reset
    /// either way.
    /// </summary>
    public void EnableJumpTutorial()
    {
        jumpsFailed = 0;

        if (shouldShowGradient)
        {
            HideHoldHand(true);
            HideLine();

            flipTutorialAnimator.gameObject.SetActive(true);

            StartCoroutine(EnableJumpTutorialSequence());
        }
    }

    public void DisableJumpTutorial()
    {
        // Setting the flag first stops Update from calling this again on the next frame.
        shouldShowGradient = true;
        flipTutorialAnimator.SetTrigger("Disable");

        StartCoroutine(DisableJumpTutorialSequence());
    }

    /// <summary>
    /// Eases Time.timeScale from 1 to 0 over about half a second. It steps by unscaled time because
    /// scaled delta shrinks toward zero as time slows.
    /// </summary>
    IEnumerator EnableJumpTutorialSequence()
    {
        float t = 0;
        AnimationCurve curve = Curves.CreateSmoothCurve();
        while (t < 1)
        {
            t += (2 * Time.unscaledDeltaTime);
            Time.timeScale = Mathf.Lerp(1, 0, curve.Evaluate(t));
            yield return null;
        }

        shouldShowGradient = false;
    }

    /// <summary>
    /// Ramps timeScale back from 0 to 1, then hides the jump prompt.
    /// </summary>
    IEnumerator DisableJumpTutorialSequence()
    {
        float t = 0;
        AnimationCurve curve = Curves.CreateSmoothCurve();
        while (t < 1)
        {
            t += (2 * Time.unscaledDeltaTime);
            Time.timeScale = Mathf.Lerp(0, 1, curve.Evaluate(t));
            yield return null;
        }
        flipTutorialAnimator.gameObject.SetActive(false);
    }

    public void ShowHoldHand()
    {
        if (tutorialHandEnabled)
            return;

        tutorialHandEnabled = true;
        
        tutorialHandHold.gameObject.SetActive(true);
    }

    /// <summary>
    /// forceHide sends the Disable trigger even when the hand was never shown. Clearing the flag
    /// lets ShowHoldHand show the hand again.
    /// </summary>
    public void HideHoldHand(bool forceHide = false)
    {
        if (!tutorialHandEnabled && !forceHide)
            return;

        tutorialHandEnabled = false;
        tutorialHandHold.SetTrigger("Disable");
    }
}
