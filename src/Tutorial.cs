#region Using Statements

using UnityEngine;
using System.Collections;

using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Audio;

#endregion

/// <summary>
/// Manages the tutorial.
/// </summary>
public class Tutorial : MonoBehaviour
{
    #region Fields

		// Constants
    public const float PANEL_PAD = 0.05f;
    /// <summary>
    /// Hide time matches show time because the hide path runs its counter from this value but
    /// measures progress against PANEL_SHOW_TIME.
    /// </summary>
    public const float PANEL_SHOW_TIME = 0.35f;
    public const float PANEL_HIDE_TIME = 0.35f;
    public const float ICON_PADDED_SCALE = 0.95f;

    public enum InstructionIcon
    {
            Jump,
            Crash,
            DoubleJump,
            Anchor,
            Count
    }
    /// <summary>
    /// Count also serves as "no icon"; next-panel slots set to it load nothing.
    /// </summary>
    public const InstructionIcon InstructionIconNone = InstructionIcon.Count;

		// Object References
    private Camera uiCamera;
    private float panelW;
    private float panelH;
    private float panelX;
    private float iconAreaRatio;
    private GameObject leftPanel;
    private GameObject rightPanel;
    private GameObject leftFrame;
    private GameObject rightFrame;
    private GameObject leftIcon;
    private GameObject rightIcon;
    private GameObject leftHandParent;
    private GameObject rightHandParent;
    private GameObject leftHandTapSpot;
    private GameObject rightHandTapSpot;
    private GameObject leftHand;
    private GameObject rightHand;
	public GameObject coinInstruction;
    private Vector3 coinInstructionScale;

    /// <summary>
    /// Each counter runs from its show or hide time down to 0; a side counts as hidden only when
    /// its flag is false and its counter is 0.
    /// </summary>
    private float leftPanelShowCtr;
    private bool leftPanelShowing;
    private float rightPanelShowCtr;
    private bool rightPanelShowing;
    private bool lastPanelShowing;

    private InstructionIcon leftPanelIcon;
    private InstructionIcon rightPanelIcon;

    private InstructionIcon nextLeftPanel;
    private InstructionIcon nextRightPanel;

    private bool nextLeftPanelOtherSide;
    private bool nextRightPanelOtherSide;

    private bool showingTutorial;
	public float maxShowingTime = 10f;
    private float showingTime;
    private bool exitTutorial;

    /// <summary>
    /// Indexed by InstructionIcon, so the paths and aspect ratios below must stay in enum order:
    /// Jump, Crash, DoubleJump, Anchor.
    /// </summary>
    private Material[] instructionMaterials = new Material[(int)InstructionIcon.Count];
    public readonly string[] InstructionMaterialPaths = new string[] {
            "Textures/UI/Instructions/Materials/Jump_Instruction_Button",
            "Textures/UI/Instructions/Materials/Crash_Instruction_Button",
            "Textures/UI/Instructions/Materials/Double_Jump_Instruction_Button",
            "Textures/UI/Instructions/Materials/Slam_Instruction_Button" };
    public readonly float[] InstructionMaterialAspectRatios = new float[] {
            1.35f,
            3.4f,
            1.4285715f,
            1.2916666f };
            
    #endregion

    #region Methods

        /// <summary>
        /// Returns whether the tutorial is showing.
        /// </summary>
        public bool IsShowing() { return showingTutorial; }

        public void Start()
        {
            // Store a shortcut to the UI camera
            uiCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
            // Store a shortcut to the pieces
            leftPanel = transform.GetChild(0).gameObject;
            // The child order under this object is fixed: panel, frame, icon, then hand parent,
            // tap spot and hand. Reordering the hierarchy breaks these lookups.
            rightPanel = transform.GetChild(1).gameObject;
            leftFrame = leftPanel.transform.GetChild(0).gameObject;
            rightFrame = rightPanel.transform.GetChild(0).gameObject;
            leftIcon = leftFrame.transform.GetChild(0).gameObject;
            rightIcon = rightFrame.transform.GetChild(0).gameObject;
            leftHandParent = leftPanel.transform.GetChild(1).gameObject;
            rightHandParent = rightPanel.transform.GetChild(1).gameObject;
            leftHandTapSpot = leftHandParent.transform.GetChild(0).gameObject;
            rightHandTapSpot = rightHandParent.transform.GetChild(0).gameObject;
            leftHand = leftHandTapSpot.transform.GetChild(0).gameObject;
            rightHand = rightHandTapSpot.transform.GetChild(0).gameObject;
            // The coin instruction's full scale, taken before any tween changes it
            coinInstructionScale = coinInstruction.transform.localScale;
            // Set the starting counter
            leftPanelShowCtr = 0;
            leftPanelShowing = false;
            rightPanelShowCtr = 0;
            rightPanelShowing = false;
            lastPanelShowing = false;
            // There are no pieces to load
            nextLeftPanel = InstructionIconNone;
            nextRightPanel = InstructionIconNone;
            // Disable the tutorial system by default
            showingTutorial = false;
            // InitPanelSizes reads the original frame and panel scales, so it must run before
            // those scales are overwritten.
            exitTutorial = false;
            // Initialize the instruction materials
            InitInstructionMaterials();
            // Initialize the panel sizes
            InitPanelSizes();
            // Hide the tutorial
            Hide();
        }

        public void Update()
        {
            // Do nothing if the tutorial isn't showing
            if (!showingTutorial) return;
            showingTime += Time.deltaTime;
            // A time cap: after maxShowingTime seconds the exit begins even if no panel was
            // tapped.
            if (showingTime >= maxShowingTime)
            {
                ExitTutorial();
            }
            // Do this stuff whenever we must exit the tutorial
            if (ShouldExitTutorial())
            {
                // Completely terminate the tutorial once all panels are hidden
                if (AreAllPanelsHidden())
                {
                    // Update the flag
                    exitTutorial = false;
                    // Hide the tutorial
                    Hide();
                    // Resume spawning the game
                    SpawnEngine.Instance.ResumeSpawning();
                    ScreenManager.Instance.ChangeTopCurrencyBar(true);
                }
            }
            else
            {
                // Hide a panel when the user clicks
                if (Input.GetMouseButtonDown(0))
                {
                    // Do a raycast to the UI camera
                    Ray uiRay = uiCamera.ScreenPointToRay(Input.mousePosition);
                    // Always hide the last panel on a touch
                    HideLastPanel();
                    // Perform the hiding
                    if (uiRay.origin.x <= 0)
                    {
                        HideLeftPanel();
                    }
                    else if (uiRay.origin.x > 0)
                    {
                        HideRightPanel();
                    }
                }
            }
            // Update the panels
            UpdatePanels();
        }

        /// <summary>
        /// Shows the tutorial.
        /// </summary>
        public void Show()
        {
            // Draw all tutorial pieces
            leftPanel.renderer.enabled = true;
            rightPanel.renderer.enabled = true;
            leftFrame.renderer.enabled = true;
            rightFrame.renderer.enabled = true;
            leftIcon.renderer.enabled = true;
            rightIcon.renderer.enabled = true;
            leftHandTapSpot.renderer.enabled = true;
            rightHandTapSpot.renderer.enabled = true;
            leftHand.renderer.enabled = true;
            rightHand.renderer.enabled = true;
            // Enable the tutorial system
            showingTutorial = true;
			// Restarting the timer here gives every Show a full maxShowingTime.
			showingTime = 0f;
            exitTutorial = false;
        }

        /// <summary>
        /// Hides the tutorial.
        /// </summary>
        public void Hide()
        {
            // Stop drawing all tutorial pieces
            leftPanel.renderer.enabled = false;
            rightPanel.renderer.enabled = false;
            leftFrame.renderer.enabled = false;
            rightFrame.renderer.enabled = false;
            leftIcon.renderer.enabled = false;
            rightIcon.renderer.enabled = false;
            leftHandTapSpot.renderer.enabled = false;
            rightHandTapSpot.renderer.enabled = false;
            leftHand.renderer.enabled = false;
            rightHand.renderer.enabled = false;
            // Disable the tutorial system
            showingTutorial = false;
            exitTutorial = false;
        }

        /// <summary>
        /// Exits the tutorial.
        /// </summary>
        public void ExitTutorial()
        {
            // Update the flags
            exitTutorial = true;
            // The next slots are emptied before hiding, so finished slide-outs load nothing new.
            SetNextLeftPanel(InstructionIconNone);
            SetNextRightPanel(InstructionIconNone);
            // Initiate the sliding of all panels
            HideLeftPanel();
            HideRightPanel();
            HideLastPanel();
        }

        /// <summary>
        /// Returns whether the tutorial should be exited.
        /// </summary>
        public bool ShouldExitTutorial()
        {
            // Also true once both sides are hidden with nothing queued, so the tutorial ends after
            // its last panel.
            return exitTutorial ||
                (AreAllPanelsHidden() &&
                nextLeftPanel == InstructionIconNone &&
                nextRightPanel == InstructionIconNone);
        }

        /// <summary>
        /// Returns whether all panels are hidden.
        /// </summary>
        public bool AreAllPanelsHidden()
        {
            return !leftPanelShowing && leftPanelShowCtr == 0 &&
                   !rightPanelShowing && rightPanelShowCtr == 0 &&
                   !lastPanelShowing;
        }

        /// <summary>
        /// Loads the left and right instructions for the start of the game.
        /// </summary>
        public void LoadStartPanels()
        {
            // Initialize the left panel
            LoadLeftPanelJump();
            // Set the next right panel
            SetNextLeftPanel(InstructionIcon.Crash, true);
        }

        /// <summary>
        /// Loads a left panel.
        /// </summary>
        private void LoadLeftPanel(InstructionIcon panel)
        {
            // Only Jump and DoubleJump load on the left; any other icon, including Count, does
            // nothing.
            if (panel == InstructionIcon.Jump)
            {
                LoadLeftPanelJump();
            }
            else if (panel == InstructionIcon.DoubleJump)
            {
                LoadLeftPanelDoubleJump();
            }
        }

        /// <summary>
        /// Loads a right panel.
        /// </summary>
        private void LoadRightPanel(InstructionIcon panel)
        {
            // Only Crash and Anchor load on the right; any other icon, including Count, does
            // nothing.
            if (panel == InstructionIcon.Crash)
            {
                LoadRightPanelCrash();
            }
            else if (panel == InstructionIcon.Anchor)
            {
                LoadRightPanelAnchor();
            }
        }

        /// <summary>
        /// Loads the left panel for jump instructions.
        /// </summary>
        private void LoadLeftPanelJump()
        {
            leftPanelIcon = InstructionIcon.Jump;
            SetupIcon(leftPanelIcon, leftIcon);
            ShowLeftPanel();
        }

        /// <summary>
        /// Loads the left panel for double jump instructions.
        /// </summary>
        private void LoadLeftPanelDoubleJump()
        {
            leftPanelIcon = InstructionIcon.DoubleJump;
            SetupIcon(leftPanelIcon, leftIcon);
            ShowLeftPanel();
        }

        /// <summary>
        /// Loads the right panel for crash instructions.
        /// </summary>
        private void LoadRightPanelCrash()
        {
            rightPanelIcon = InstructionIcon.Crash;
            SetupIcon(rightPanelIcon, rightIcon);
            ShowRightPanel();
        }

        /// <summary>
        /// Loads the right panel for anchor instructions.
        /// </summary>
        private void LoadRightPanelAnchor()
        {
            rightPanelIcon = InstructionIcon.Anchor;
            SetupIcon(rightPanelIcon, rightIcon);
            ShowRightPanel();
        }

        /// <summary>
        /// Sets up the underlying material for an icon quad.
        /// </summary>
        private void SetupIcon(InstructionIcon icon, GameObject iconGameObject)
        {
            // Assign the right material to the icon
            iconGameObject.renderer.material = GetMaterialByIcon(icon);
            // Adjust the icon scale to compensate for the texture aspect ratio
            float adjustedScale = iconAreaRatio / InstructionMaterialAspectRatios[(int)icon];
            // Fits the texture inside the frame. Example: ratio 1.35 and a Jump aspect of 1.35
            // give 1, so scale (1,1,1)×0.95. A wider texture shrinks y; a taller one shrinks x.
            if (adjustedScale <= 1)
            {
                iconGameObject.transform.localScale = new Vector3(1, adjustedScale, 1) * ICON_PADDED_SCALE;
            }
            else
            {
                iconGameObject.transform.localScale = new Vector3(1 / adjustedScale, 1, 1) * ICON_PADDED_SCALE;
            }
        }

        /// <summary>
        /// Sets the next left panel.
        /// </summary>
        private void SetNextLeftPanel(InstructionIcon icon, bool otherSide)
        {
            nextLeftPanel = icon;
            nextLeftPanelOtherSide = otherSide;
        }

        /// <summary>
        /// Overload for a bool default value.
        /// </summary>
        private void SetNextLeftPanel(InstructionIcon icon)
        {
            SetNextLeftPanel(icon, false);
        }

        /// <summary>
        /// Sets the next right panel.
        /// </summary>
        private void SetNextRightPanel(InstructionIcon icon, bool otherSide)
        {
            nextRightPanel = icon;
            nextRightPanelOtherSide = otherSide;
        }

        /// <summary>
        /// Overload for a bool default value.
        /// </summary>
        private void SetNextRightPanel(InstructionIcon icon)
        {
            SetNextRightPanel(icon, false);
        }

        /// <summary>
        /// Loads a pre-set next left panel.
        /// </summary>
        private void LoadNextLeftPanel()
        {
            // Get a copy of the next panel type and side
            InstructionIcon nextPanelIcon = nextLeftPanel;
            bool nextPanelOtherSide = nextLeftPanelOtherSide;
            // Reset the next left panel
            SetNextLeftPanel(InstructionIconNone);
            // Load with the specified side
            if (nextPanelOtherSide)
            {
                LoadRightPanel(nextPanelIcon);
            }
            else
            {
                LoadLeftPanel(nextPanelIcon);
            }
        }

        /// <summary>
        /// Loads a pre-set next right panel.
        /// </summary>
        private void LoadNextRightPanel()
        {
            // Get a copy of the next panel type and side
            InstructionIcon nextPanelIcon = nextRightPanel;
            bool nextPanelOtherSide = nextRightPanelOtherSide;
            // Reset the next right panel
            SetNextRightPanel(InstructionIconNone);
            // Load with the specified side
            if (nextPanelOtherSide)
            {
                LoadLeftPanel(nextPanelIcon);
            }
            else
            {
                LoadRightPanel(nextPanelIcon);
            }
        }

        /// <summary>
        /// Shows the left panel.
        /// </summary>
        private void ShowLeftPanel()
        {
            // Reset the show counter
            leftPanelShowCtr = PANEL_SHOW_TIME;
            // Update the flag
            leftPanelShowing = true;
            // Starts two panel heights above its rest position; UpdatePanels slides it down as the
            // counter falls.
            leftPanel.transform.localPosition = new Vector3(0, panelH * 2, 0);
        }

        /// <summary>
        /// Shows the right panel.
        /// </summary>
        private void ShowRightPanel()
        {
            // Reset the show counter
            rightPanelShowCtr = PANEL_SHOW_TIME;
            // Update the flag
            rightPanelShowing = true;
            rightPanel.transform.localPosition = new Vector3(0, panelH * 2, 0);
        }

        /// <summary>
        /// Shows the last panel.
        /// </summary>
        private void ShowLastPanel()
        {
            // Update the flag
            lastPanelShowing = true;
            coinInstruction.SetActive(true);

            // Grows from zero to the current scale over 0.5 s.
            iTween.ScaleFrom(coinInstruction, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "ease", iTween.EaseType.easeInCubic));
        }

        /// <summary>
        /// Animates the last panel.
        /// </summary>
        private IEnumerator animateLastPanelOut()
        {
            // The full scale taken at Start is restored after the shrink, so the next ScaleFrom grows
            // back to full size even when the panel was hidden while still growing.
            Vector3 maxScale = coinInstructionScale;
            iTween.ScaleTo(coinInstruction, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "ease", iTween.EaseType.easeOutCubic));
            yield return new WaitForSeconds(0.25f);
            coinInstruction.transform.localScale = maxScale;
            coinInstruction.SetActive(false);
        }

        /// <summary>
        /// Hides the last panel.
        /// </summary>
        private void HideLastPanel()
        {
            if (lastPanelShowing)
            {
                StartCoroutine(animateLastPanelOut());
                // Cleared before the 0.25 s shrink ends, so AreAllPanelsHidden can report hidden
                // while the coin panel is still animating out.
                lastPanelShowing = false;
            }
        }

        /// <summary>
        /// Hides the left panel.
        /// </summary>
        private void HideLeftPanel()
        {
            // Only initiate if the panel is actually showing
            if (leftPanelShowing)
            {
                // Actually perform the jump task
                if (leftPanelIcon == InstructionIcon.Jump)
                {
                    // A tap on the panel performs the move it teaches, so hiding Jump makes the
                    // player jump.
                    PlayerActions.Instance.TutorialJump();
                }
                // Reset the show counter
                leftPanelShowCtr = PANEL_HIDE_TIME;
                // Update the flag
                leftPanelShowing = false;
				AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Tut_Left);
            }
        }

        /// <summary>
        /// Hides the right panel.
        /// </summary>
        private void HideRightPanel()
        {
            // Only initiate if the panel is actually showing
            if (rightPanelShowing)
            {
                // Actually perform the crash task
                if (rightPanelIcon == InstructionIcon.Crash)
                {
                    PlayerActions.Instance.Attack();
                }
                // Reset the show counter
                rightPanelShowCtr = PANEL_HIDE_TIME;
                // Update the flag
                rightPanelShowing = false;
				AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Tut_Right);
				Debug.Log("SHOWING LAST PANEL!");
				// The coin instruction appears every time a right panel is dismissed.
				ShowLastPanel();
            }
        }

        /// <summary>
        /// Updates the panel positions.
        /// </summary>
        private void UpdatePanels()
        {
            // Update the left panel
            if (leftPanelShowCtr > 0)
            {
                // Countdown
                leftPanelShowCtr -= Time.deltaTime;
                // Clamped to exactly 0 because the loads and AreAllPanelsHidden test for equality
                // with 0.
                if (leftPanelShowCtr < 0) leftPanelShowCtr = 0;
                // Load the next panel
                if (!leftPanelShowing && leftPanelShowCtr == 0)
                {
                    LoadNextLeftPanel();
                }
            }
            // Update the right panel
            if (rightPanelShowCtr > 0)
            {
                // Countdown
                rightPanelShowCtr -= Time.deltaTime;
                if (rightPanelShowCtr < 0) rightPanelShowCtr = 0;
                // Load the next panel
                if (!rightPanelShowing && rightPanelShowCtr == 0)
                {
                    LoadNextRightPanel();
                }
            }
            // Move the panels as necessary
            if (leftPanelShowing)
            {
                float showT = GetLeftPanelShowT();
                // showT goes from 1 to 0 as the counter runs out, so the panel eases from 2·panelH
                // below down to rest.
                leftPanel.transform.localPosition = new Vector3(-panelX, -(panelH * 2) * showT, -0.1f);
                leftHandParent.transform.localPosition = new Vector3(-panelW / 5, (-panelH / 5), -0.2f);
            }
            else
            {
                float hideT = GetLeftPanelHideT();
                // Counter at 0.35 gives hideT 0; at 0 it gives 1, so the panel has slid 2·panelW
                // outward.
                leftPanel.transform.localPosition = new Vector3(-panelX - (panelW * 2) * hideT, 0, -0.1f);
                leftHandParent.transform.localPosition = new Vector3(-panelW / 5, (-panelH / 5), -0.2f);
            }
            if (rightPanelShowing)
            {
                float showT = GetRightPanelShowT();
                rightPanel.transform.localPosition = new Vector3(panelX, -(panelH * 2) * showT, -0.1f);
                rightHandParent.transform.localPosition = new Vector3(panelW / 5, (-panelH / 5), -0.2f);
            }
            else
            {
                float hideT = GetRightPanelHideT();
                rightPanel.transform.localPosition = new Vector3(panelX + (panelW * 2) * hideT, 0, -0.1f);
                rightHandParent.transform.localPosition = new Vector3(panelW / 5, (-panelH / 5), -0.2f);
            }
        }

        /// <summary>
        /// Gets the scale to show the left panel.
        /// </summary>
        private float GetLeftPanelShowT()
        {
            // Example: with 0.175 s left, the input is 0.5, so the panel is halfway through the
            // eased show.
            float inverseT = leftPanelShowCtr / (PANEL_SHOW_TIME);
            return MathFx.Hermite(0, 1, inverseT);
        }

        /// <summary>
        /// Gets the scale to hide the left panel.
        /// </summary>
        private float GetLeftPanelHideT()
        {
            float scaleInverse = (PANEL_SHOW_TIME - leftPanelShowCtr) / (PANEL_SHOW_TIME);
            return MathFx.Hermite(0, 1, scaleInverse);
        }

        /// <summary>
        /// Gets the scale to show the right panel.
        /// </summary>
        private float GetRightPanelShowT()
        {
            float inverseT = rightPanelShowCtr / (PANEL_SHOW_TIME);
            return MathFx.Hermite(0, 1, inverseT);
        }

        /// <summary>
        /// Gets the scale to hide the right panel.
        /// </summary>
        private float GetRightPanelHideT()
        {
            float scaleInverse = (PANEL_SHOW_TIME - rightPanelShowCtr) / (PANEL_SHOW_TIME);
            return MathFx.Hermite(0, 1, scaleInverse);
        }

        /// <summary>
        /// Initializes the panel sizes.
        /// </summary>
        private void InitPanelSizes()
        {
            // Do a raycast to the upper right corner
            Vector3 uiCornerWorld =
                uiCamera.ViewportToWorldPoint(new Vector3(1, 1, 0));
            // Adjust the panel size for padding
            float uiCornerPad = uiCornerWorld.x * PANEL_PAD;
            panelW = uiCornerWorld.x - uiCornerPad;
            // Doubled because the viewport corner's y is a half-height. Pad uses x for both axes,
            // e.g. corner x 2 gives pad 0.1, so panelW is 1.9.
            panelH = (uiCornerWorld.y - uiCornerPad) * 2;
            panelX = uiCornerWorld.x / 2;
            // Get the icon area ratio
            iconAreaRatio = ((leftFrame.transform.localScale.x * leftPanel.transform.localScale.x) /
                (leftFrame.transform.localScale.y * leftPanel.transform.localScale.y));
            // Resize the panels accordingly
            leftPanel.transform.localScale = new Vector3(panelW, panelH, 1);
            rightPanel.transform.localScale = new Vector3(panelW, panelH, 1);
            leftPanel.transform.localPosition = new Vector3(-panelX, 0, 0);
            rightPanel.transform.localPosition = new Vector3(panelX, 0, 0);
        }

        /// <summary>
        /// Initializes the instruction materials at the start of the level.
        /// </summary>
        private void InitInstructionMaterials()
        {
            // A mismatch is only logged. Fewer paths leave materials null, and more paths overflow
            // the array in the loop.
            if (InstructionMaterialPaths.Length != (int)InstructionIcon.Count)
            {
                Debug.LogError("Mismatch in InstructionIcon enum item count and InstructionMaterialPaths array.");
            }
            for (int icon = 0; icon < InstructionMaterialPaths.Length; ++icon)
            {
                // Resources.Load returns null for a missing path, and that null material gets
                // assigned to the icon.
                instructionMaterials[icon] = (Material)Resources.Load(InstructionMaterialPaths[icon]);
            }
        }

        /// <summary>
        /// Gets the material for the specified instruction icon.
        /// </summary>
        private Material GetMaterialByIcon(InstructionIcon icon)
        {
            return instructionMaterials[(int)icon];
        }

    #endregion
}
