/*
 * Drives the scrolling backdrop of a run and swaps between four themed looks. Start tiles the
 * background and road planes through their UVs, and Update scrolls their texture offsets by the
 * accumulated scroll distance times a parallax scale. BeginTransitionToNewBG places a transition
 * pipe beyond the track spawn span. Each frame, CheckForPipeInCenter switches to a random
 * different style once the pipe passes the screen center, then hides and rewinds the pipe once it
 * is far to the left. SetBackground recolors the top and bottom rects, loads textures, retextures
 * platforms and swaps the active scenery spawner, whose settings can change the parallax scales.
 */
using System;
using UnityEngine;

using ALRITRA.Engine.Localization;

namespace ALRITRA.Engine.Gfx
{
    public class BackgroundHandler : MonoBehaviour
    {
        /// <summary>
        /// Values double as indices 0 to Count-1 in GetRandomBackgroundStyle, so Count must stay
        /// last and new styles go before it.
        /// </summary>
        public enum BackgroundStyle : byte
        {
            Landfill = 0,
            Beach,
            Sewer,
            Alley,
            Count
        }

        private const BackgroundStyle StartingBackgroundStyle = BackgroundStyle.Landfill;

        /// <summary>
        /// Holds the last style passed to SetBackground, so the random pick can leave it out.
        /// </summary>
        private BackgroundStyle currentBGStyle = StartingBackgroundStyle;    
            
        public GameObject BGMovingPlane;
        public GameObject BGMovingRoadPlane;
        public GameObject TopRect;
        public GameObject BotRect;
        public GameObject PlatformParent;
        public GameObject TransitionPipe;
        /// <summary>
        /// isSpawned is true from BeginTransitionToNewBG until HideTransitionPipe, and every
        /// SetBackground sets hasTransitioned. Together they mean the pipe is out but the
        /// background has not yet been swapped.
        /// </summary>
        private bool isSpawned = false, hasTransitioned = false;
        /// <summary>
        /// World X the pipe had at Start; HideTransitionPipe puts it back there.
        /// </summary>
        private float pipeXStart;
        public float PipePadding;
        public float distanceForTransition;
        /// <summary>
        /// Running total of GlobalScrollSpeed times frame time while the game is not stopped; it is
        /// never reset here.
        /// </summary>
        private float scroll = 0.0f;
        /// <summary>
        /// True only during Start's first SetBackground, so platforms are not retextured then.
        /// </summary>
        private bool startUp = true;
        private ScenerySpawner currentScenerySpawner;
        private bool syncRoadParallaxToBG = false;
        /// <summary>
        /// Copied from the active scenery spawner in ChangeScenerySpawner; when enabled, it
        /// replaces parallaxScaleBG in ParallaxScaleBG.
        /// </summary>
        private float parallaxScaleBGOverride = 0.0f;
        private bool parallaxScaleBGOverrideEnabled = false;
        public int BGMovingPlaneRepeatCount = 5;
        public float parallaxScaleBG = 0.05f;
        public float parallaxScaleRoad = 0.1f;
        /// <summary>
        /// The plane's X scale divided by the repeat count, which is the world width of one texture
        /// tile; for example, a scale of 50 with 5 repeats gives 10.
        /// </summary>
        private float bgPlaneScaleMultiplier, bgRoadScaleMultiplier;

        public int DistanceForTransition
        {
            // Scales the serialized distance by the current scroll speed and truncates it to an
            // int; for example, 30 at speed 2.5 gives 75.
            get { return (int)(distanceForTransition * SpawnEngine.Instance.GlobalScrollSpeed); }
        }

        /// <summary>
        /// Gets a value indicating whether a pipe transition is in progress.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is pipe transition queued; otherwise, <c>false</c>.
        /// </value>
        public bool IsPipeTransitionQueued
        {
            get { return isSpawned && !hasTransitioned; }
        }

        /// <summary>
        /// The scene parallax scale for the background.
        /// </summary>
        /// <value>The scene parallax scale for the background.</value>
        public float ParallaxScaleBG
        {
            get { return parallaxScaleBGOverrideEnabled ? parallaxScaleBGOverride : parallaxScaleBG; }
        }

        /// <summary>
        /// The scene parallax scale for the road.
        /// </summary>
        /// <value>The scene parallax scale for the road.</value>
        public float ParallaxScaleRoad
        {
            // When the spawner asks for sync, the road uses the background scale, including any
            // override.
            get { return syncRoadParallaxToBG ? ParallaxScaleBG : parallaxScaleRoad; }
        }

        /// <summary>
        /// The local scale factor (relative to the parent GameObject) for the background plane.
        /// </summary>
        public float BGPlaneScaleMultiplier
        {
            get { return bgPlaneScaleMultiplier; }
        }

        /// <summary>
        /// The local scale factor (relative to the parent GameObject) for the road plane.
        /// </summary>
        public float BGRoadScaleMultiplier
        {
            get { return bgRoadScaleMultiplier; }
        }

        private BackgroundStyle[] randomStyleBuffer;     

        void Start()
        {
            // Three slots are enough because the random pick leaves out one of the four styles.
            randomStyleBuffer = new BackgroundStyle[3];

            MeshFilter BGPlaneMeshFilter = this.BGMovingPlane.GetComponent<MeshFilter>();
            // Unity needs one UV per vertex, so this four-entry array fits a four-vertex quad. U
            // runs from 0 to BGMovingPlaneRepeatCount, so a repeating texture shows that many
            // tiles across the plane.
            BGPlaneMeshFilter.mesh.uv = new Vector2[4] {
                new Vector2(0.0f, 0.0f),
                new Vector2(BGMovingPlaneRepeatCount, 0.0f), 
                new Vector2(0.0f, 1.0f),
                new Vector2(BGMovingPlaneRepeatCount, 1.0f)
            };

            MeshFilter RoadPlaneMeshFilter = this.BGMovingRoadPlane.GetComponent<MeshFilter>();
            RoadPlaneMeshFilter.mesh.uv = new Vector2[] {
                new Vector2(0.0f, 0.0f),
                new Vector2(BGMovingPlaneRepeatCount, 0.0f), 
                new Vector2(0.0f, 1.0f),
                new Vector2(BGMovingPlaneRepeatCount, 1.0f)
            };

            // determine X component of local scale factors for planes
            bgPlaneScaleMultiplier = this.BGMovingPlane.transform.localScale.x / BGMovingPlaneRepeatCount;
            bgRoadScaleMultiplier = this.BGMovingRoadPlane.transform.localScale.x / BGMovingPlaneRepeatCount;

            // Switches the road material to the built-in Transparent/Diffuse shader, so the
            // texture's alpha takes effect.
            this.BGMovingRoadPlane.renderer.material.shader = Shader.Find("Transparent/Diffuse");
            this.scroll = 0.0f;
            this.syncRoadParallaxToBG = false;

            this.parallaxScaleBGOverride = 0.0f;
            this.parallaxScaleBGOverrideEnabled = false;
            // This runs while startUp is still true, so platform retexturing is skipped but the
            // scenery spawner is still swapped in. Clearing startUp afterwards lets later calls
            // retexture platforms.
            this.SetBackground(StartingBackgroundStyle);
            this.startUp = false;
            // Recorded only after setup, so HideTransitionPipe can return the pipe here.
            pipeXStart = this.TransitionPipe.transform.position.x;
        }

        /// <summary>
        /// Returns to the starting style and clears hasTransitioned after SetBackground has set it.
        /// HideTransitionPipe then clears isSpawned, so a new transition can begin.
        /// </summary>
        public void ResetHandler()
        {
            this.SetBackground(StartingBackgroundStyle);
            this.startUp = false;
            this.hasTransitioned = false;

            HideTransitionPipe();
        }


        public void BeginTransitionToNewBG()
        {
            // Skip if we have already spawned a transition pipe and are waiting for it
            // to move onto the screen.
            if (this.isSpawned)
                return;

            //Track to get max Track length (not the actual track to place ONTO)
            SpawnEngine.Track track = SpawnEngine.Instance.GetTrackByNumber(0);

            // The pipe's center goes at track 0's X plus the value returned by
            // MoveAllTrackSpawnSpansToMax, plus half the pipe's X scale.
            float x = track.GetPos().x + SpawnEngine.Instance.MoveAllTrackSpawnSpansToMax() + (TransitionPipe.transform.localScale.x / 2); ;
            x += this.PipePadding;//Adds padding to pipe position

            Vector3 newPipePosition = new Vector3(x, this.TransitionPipe.transform.position.y, this.TransitionPipe.transform.position.z);
            newPipePosition.Set(newPipePosition.x, this.TransitionPipe.transform.position.y, this.TransitionPipe.transform.position.z);
            this.TransitionPipe.transform.position = newPipePosition;

            this.TransitionPipe.SetActive(true);
            // Reserves the pipe's width plus padding on both sides in the spawn span; for example,
            // a scale of 4 with padding 1 adds 6.
            float newMaxPlaceOffset = this.TransitionPipe.transform.localScale.x + (PipePadding * 2);
            SpawnEngine.Instance.AddMaxTrackSpawnSpan(newMaxPlaceOffset);

            // Clearing hasTransitioned here arms CheckForPipeInCenter to swap the background once.
            this.isSpawned = true;
            this.hasTransitioned = false;
        }

        /// <summary>
        /// Fills the buffer with every style except the current one, in enum order, and picks one
        /// uniformly. Integer Random.Range excludes its upper bound. For example, with Beach
        /// current the buffer holds Landfill, Sewer and Alley, and Range(0, 3) picks index 0, 1 or
        /// 2.
        /// </summary>
        public BackgroundStyle GetRandomBackgroundStyle()
        {
            int bufferEndIndex = 0;
            for (int i = 0; i < (int)BackgroundStyle.Count && bufferEndIndex < randomStyleBuffer.Length; ++i)
            {
                BackgroundStyle style = (BackgroundStyle)(byte)i;
                if (currentBGStyle != style)
                {
                    randomStyleBuffer[bufferEndIndex++] = style;
                }
            }

            return randomStyleBuffer[UnityEngine.Random.Range(0, bufferEndIndex)];

        }

        /// <summary>
        /// Applies one style's full look and marks the transition done. The SpawnEngine null check
        /// lets this run before that singleton exists, while the spawner swap still runs.
        /// </summary>
        public void SetBackground(BackgroundStyle bgStyle)
        {
            SpawnEngine se = SpawnEngine.Instance;

            currentBGStyle = bgStyle;

            switch(currentBGStyle)
            {
                case BackgroundHandler.BackgroundStyle.Landfill:
                    // Channel bytes are divided by 255 to reach Unity's 0 to 1 color range, with
                    // full alpha.
                    this.TopRect.renderer.material.SetColor("_Color", new Color(((float)(207)) / 255, ((float)(70)) / 255, ((float)(42)) / 255, 1.0f));
                    this.BotRect.renderer.material.SetColor("_Color", new Color(((float)(47)) / 255, ((float)(32)) / 255, ((float)(23)) / 255, 1.0f));
            
                    // Resources.Load paths are relative to a Resources folder and omit the file
                    // extension.
                    Texture2D BGPlaneTexture = (Texture2D)Resources.Load("Textures/Background/LandfillBG1_Tile");
                    this.BGMovingPlane.renderer.material.SetTexture("_MainTex", BGPlaneTexture);

                    Texture2D RoadPlaneTexture = (Texture2D)Resources.Load("Textures/Background/LandfillRoad_Tile");
                    this.BGMovingRoadPlane.renderer.material.SetTexture("_MainTex", RoadPlaneTexture);


                    // Scenery from the old theme is cleared before ChangeScenerySpawner
                    // repopulates with the new spawner.
                    if (se != null)
                        SpawnEngine.Instance.RemoveAllSceneryObjects();

                    UpdatePlatformTextures("Textures/Platforms/Landfill", "Landfill");
                    this.ChangeScenerySpawner("ScenerySpawnerLandfill");
                    break;
                case BackgroundHandler.BackgroundStyle.Beach:
                    this.TopRect.renderer.material.SetColor("_Color", new Color(((float)(71)) / 255, ((float)(166)) / 255, ((float)(26)) / 255, 1.0f));
                    this.BotRect.renderer.material.SetColor("_Color", new Color(((float)(204)) / 255, ((float)(219)) / 255, ((float)(172)) / 255, 1.0f));

                    BGPlaneTexture = (Texture2D)Resources.Load("Textures/Background/BeachBG1_Tile");
                    this.BGMovingPlane.renderer.material.SetTexture("_MainTex", BGPlaneTexture);

                    RoadPlaneTexture = (Texture2D)Resources.Load("Textures/Background/BeachRoad_Tile");
                    this.BGMovingRoadPlane.renderer.material.SetTexture("_MainTex", RoadPlaneTexture);


                    if (se != null)
                        SpawnEngine.Instance.RemoveAllSceneryObjects();

                    // The Beach style uses platform textures and a spawner named Ocean.
                    UpdatePlatformTextures("Textures/Platforms/Ocean", "Ocean");
                    this.ChangeScenerySpawner("ScenerySpawnerOcean");
                    break;
                case BackgroundHandler.BackgroundStyle.Sewer:
                    this.TopRect.renderer.material.SetColor("_Color", new Color(((float)(0)) / 255, ((float)(1)) / 255, ((float)(2)) / 255, 1.0f));
                    this.BotRect.renderer.material.SetColor("_Color", new Color(((float)(62)) / 255, ((float)(79)) / 255, ((float)(67)) / 255, 1.0f));

                    BGPlaneTexture = (Texture2D)Resources.Load("Textures/Background/SewerBG1_Tile");
                    this.BGMovingPlane.renderer.material.SetTexture("_MainTex", BGPlaneTexture);

                    RoadPlaneTexture = (Texture2D)Resources.Load("Textures/Background/SewerRoad_Tile");
                    this.BGMovingRoadPlane.renderer.material.SetTexture("_MainTex", RoadPlaneTexture);


                    if (se != null)
                        SpawnEngine.Instance.RemoveAllSceneryObjects();

                    UpdatePlatformTextures("Textures/Platforms/Sewer", "Sewer");
                    this.ChangeScenerySpawner("ScenerySpawnerSewer");
                    break;
                case BackgroundHandler.BackgroundStyle.Alley:
                    this.TopRect.renderer.material.SetColor("_Color", new Color(((float)(88)) / 255, ((float)(73)) / 255, ((float)(68)) / 255, 1.0f));
                    this.BotRect.renderer.material.SetColor("_Color", new Color(((float)(62)) / 255, ((float)(34)) / 255, ((float)(45)) / 255, 1.0f));

                    BGPlaneTexture = (Texture2D)Resources.Load("Textures/Background/AlleyBG1_Tile");
                    this.BGMovingPlane.renderer.material.SetTexture("_MainTex", BGPlaneTexture);

                    RoadPlaneTexture = (Texture2D)Resources.Load("Textures/Background/AlleyRoad_Tile");
                    this.BGMovingRoadPlane.renderer.material.SetTexture("_MainTex", RoadPlaneTexture);


                    if (se != null)
                        SpawnEngine.Instance.RemoveAllSceneryObjects();

                    UpdatePlatformTextures("Textures/Platforms/Alley", "Alley");
                    this.ChangeScenerySpawner("ScenerySpawnerAlley");
                    break;
                // Count, or any value outside the enum, changes nothing visible but still sets
                // hasTransitioned below.
                default:
                    break;
            }

            // Set on every call. ResetHandler clears it again right after its call.
            this.hasTransitioned = true;
        }

        /// <summary>
        /// Expects each child of PlatformParent to have a first child carrying a PlatformMeshMaker,
        /// which receives both the folder and the style name.
        /// </summary>
        void UpdatePlatformTextures(string newTexturePath, string style)
        {
            if (this.startUp)
                return;

            for (int i = 0; i < this.PlatformParent.transform.childCount; i++)
            {
                PlatformMeshMaker pmm = this.PlatformParent.transform.GetChild(i).GetChild(0).gameObject.GetComponent<PlatformMeshMaker>();
                pmm.ChangeToNewTexture(newTexturePath, style);
            }
        }

        void Update()
        {
            // Scrolling and pipe checks pause together while the game is stopped, so scroll does
            // not grow then.
            if (!SpawnManager.Instance.GameStopped)
            {
                float strPlane = BGMovingPlaneRepeatCount;
                scroll += SpawnEngine.Instance.GlobalScrollSpeed * Time.deltaTime;

                // The offset wraps at a whole number of tiles, so the jump is invisible. For
                // example, scroll 120 times 0.05 gives 6, and 6 modulo 5 gives 1.
                this.BGMovingPlane.renderer.material.mainTextureOffset = new Vector2((scroll * ParallaxScaleBG) % strPlane, 0.0f);
                this.BGMovingRoadPlane.renderer.material.mainTextureOffset = new Vector2((scroll * ParallaxScaleRoad) % strPlane, 0.0f);

                this.CheckForPipeInCenter();
            }
        }

        private void CheckForPipeInCenter()
        {
            // The swap fires at most once per pipe, because SetBackground sets hasTransitioned and
            // later frames skip this block.
            if (this.isSpawned && !this.hasTransitioned)
            {
                Vector3 viewportPipe = this.TransitionPipe.transform.position;

                // Only the X of this point is compared against the pipe.
                Vector3 viewportCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.0f, 0.0f));

                if (viewportPipe.x <= viewportCenter.x)
                {
                    this.SetBackground(this.GetRandomBackgroundStyle());
                }
            }

            // Reset pipe once it has scrolled off the left of the screen
            if (this.isSpawned)
            {
                Vector3 viewportPipe = this.TransitionPipe.transform.position;

                // Viewport X of -2.5 lies two and a half screen widths left of the left edge, so
                // the pipe is far off screen before reset.
                Vector3 viewPortLeft = Camera.main.ViewportToWorldPoint(new Vector3(-2.5f, 0.0f, 0.0f));

                if (viewportPipe.x <= viewPortLeft.x)
                {
                    this.HideTransitionPipe();
                    // Hiding clears isSpawned, so this runs once per pipe before PlayerActions
                    // sets a new transition distance.
                    PlayerActions.Instance.SetNewTransitionDistance();
                }

            }
        }

        /// <summary>
        /// Keeps Y and Z, restores the Start X and clears isSpawned, so BeginTransitionToNewBG may
        /// spawn the pipe again.
        /// </summary>
        public void HideTransitionPipe()
        {
            this.TransitionPipe.SetActive(false);
            this.TransitionPipe.transform.position = new Vector3(this.pipeXStart, this.TransitionPipe.transform.position.y, this.TransitionPipe.transform.position.z);
            this.isSpawned = false;
        }
        
        /// <summary>
        /// Deactivates any current spawner first, then finds the named GameObject, activates its
        /// ScenerySpawner, copies its parallax settings and repopulates it.
        /// </summary>
        private void ChangeScenerySpawner(string spawnerName)
        {
            if (this.currentScenerySpawner)
            {
                this.currentScenerySpawner.Deactivate();
                this.currentScenerySpawner = null;
            }

            if (spawnerName == null)
                return;

            this.currentScenerySpawner = GameObject.Find(spawnerName).GetComponent<ScenerySpawner>();
            if (this.currentScenerySpawner != null)
                this.currentScenerySpawner.Activate();

            this.syncRoadParallaxToBG = this.currentScenerySpawner.SyncRoadParallaxToBG;
            this.parallaxScaleBGOverrideEnabled = this.currentScenerySpawner.OverrideParallaxBGScale;
            if (this.parallaxScaleBGOverrideEnabled)
            {
                // Dividing by the tile width turns the spawner's rate into tiles of offset per
                // unit scrolled; for example, 0.5 with a multiplier of 10 gives 0.05.
                this.parallaxScaleBGOverride = this.currentScenerySpawner.ParallaxBGScale / BGPlaneScaleMultiplier;
            }
            else
            {
                this.parallaxScaleBGOverride = 0.0f;
            }

            this.currentScenerySpawner.Repopulate();
        }

    }
}
