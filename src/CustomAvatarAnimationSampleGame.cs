/*
 * Holds the game's state and performs its startup setup. The fields cover rendering, the camera,
 * levels, enemies, loot, audio, avatar animation and UI. The constructor asks for a 1280x720 back
 * buffer and sets the multisample count to 4 through the PreparingDeviceSettings event. It then
 * creates the particle systems and the bloom component and registers them, with a gamer services
 * component, in Components so the game loop runs them. Finally it subscribes to sign-in events and
 * configures the chase camera. When a gamer signs in on the watched controller, LoadAvatar is
 * called for that gamer.
 */
#region Using Statements
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;
#endregion

namespace TheNeverEndingGame
{
    public partial class CustomAvatarAnimationSampleGame : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;

        private Model groundModel;
        private Matrix world;
        private Matrix view;
        private Matrix projection;
        /// <summary>
        /// The camera starts at the CameraDefault values below, so a reset returns it to where it
        /// began.
        /// </summary>
        private float cameraArc = CameraDefaultArc;
        private float cameraRotation = CameraDefaultRotation;
        private float cameraDistance = CameraDefaultDistance;
        private const float CameraDefaultArc = -0.5711987f;
        /// <summary>
        /// 3.1415927f is π as a float, so the default rotation is a half turn in radians.
        /// </summary>
        private const float CameraDefaultRotation = 3.1415927f;
        private const float CameraDefaultDistance = 25f;
        private IAvatarAnimation aniTargetAnimation = null;
        public int aniCurrent = 0;
        public int aniTarget = 0;
        private const float CEILING_TILE_FACTOR = 8f;
        private const float FLOOR_PLANE_SIZE = 1024f;
        private const float FLOOR_TILE_FACTOR = 8f;
        /// <summary>
        /// Equals CAMERA_BOUNDS_MAX_X. Numerically, half of FLOOR_PLANE_SIZE is 512, and 512 minus
        /// CAMERA_BOUNDS_PADDING (30) is 482.
        /// </summary>
        private const float FLOOR_CLIP_BOUNDS = 482f;
        private const float WALL_HEIGHT = 256f;
        private const float WALL_TILE_FACTOR_X = 8f;
        private const float WALL_TILE_FACTOR_Y = 2f;
        InstancedModelManager IMM = new InstancedModelManager();

        /// <summary>
        /// These three arrays share a fixed length of 5000, so any index valid for one is valid for
        /// the other two. Nothing here resizes them.
        /// </summary>
        private Matrix[] instanceTransforms = new Matrix[5000];
        private Vector3[] instanceOffset = new Vector3[5000];
        private bool[] instanceTransformsISWALL = new bool[5000];

        private Model modBoss = null;
        private Model[] instancedModel = new Model[10];

        public float SHADER_FOGNEAR = 10f;
        public float SHADER_FOGFAR = 15f;

        private Model modKey = null;
        private Texture2D sinCover = null;

        private const float CAMERA_FOVX = 85f;
        /// <summary>
        /// The far/near ratio is 2048 / 0.01 = 204800. A near plane this small spreads depth
        /// precision thin over the far range.
        /// </summary>
        private const float CAMERA_ZNEAR = 0.01f;
        private const float CAMERA_ZFAR = 2048f;
        private const float CAMERA_PLAYER_EYE_HEIGHT = 110f;
        private const float CAMERA_ACCELERATION_X = 800f;
        private const float CAMERA_ACCELERATION_Y = 800f;
        private const float CAMERA_ACCELERATION_Z = 800f;
        private const float CAMERA_VELOCITY_X = 200f;
        private const float CAMERA_VELOCITY_Y = 200f;
        private const float CAMERA_VELOCITY_Z = 200f;
        private const float CAMERA_BOUNDS_PADDING = 30f;
        /// <summary>
        /// With the matching Z limits, the camera bounds form a square from -482 to 482. That is
        /// the same extent as FLOOR_CLIP_BOUNDS.
        /// </summary>
        private const float CAMERA_BOUNDS_MIN_X = -482f;
        private const float CAMERA_BOUNDS_MAX_X = 482f;
        private const float CAMERA_BOUNDS_MIN_Y = 0f;
        /// <summary>
        /// The vertical limit equals WALL_HEIGHT (256), so the bounds reach from the floor at 0 to
        /// the top of the walls.
        /// </summary>
        private const float CAMERA_BOUNDS_MAX_Y = 256f;
        private const float CAMERA_BOUNDS_MIN_Z = -482f;
        private const float CAMERA_BOUNDS_MAX_Z = 482f;
        private Microsoft.Xna.Framework.Matrix[] instancedModelBones;
        private Microsoft.Xna.Framework.Graphics.DynamicVertexBuffer instanceVertexBuffer;
        private Microsoft.Xna.Framework.Graphics.SpriteFont spriteFont;
        private Loot loot = new Loot(28);

        private Ship ship = new Ship();

        private Texture2D texHow2Play = null;
        private Texture2D texHow2Play2 = null;
        /// <summary>
        /// Sized by GameManager.maxLevelSize, the same length as colorArray and offset further
        /// down.
        /// </summary>
        public Color[] colorArrayInstanced = new Color[GameManager.maxLevelSize];

        private EnemyGroupN enemyGroupN = new EnemyGroupN(10, 0, 10f, 0.2f, 2f, 0.0175f, 50f, 1f, 5f);
        /// <summary>
        /// This differs from enemyGroupN only in the fourth (0.15 vs 0.2), sixth (0.0125 vs 0.0175)
        /// and seventh (100 vs 50) constructor arguments.
        /// </summary>
        private EnemyGroupN enemyGroupN2 = new EnemyGroupN(10, 0, 10f, 0.15f, 2f, 0.0125f, 100f, 1f, 5f);
        private EnemyManager enemyManager = new EnemyManager(25);
        private Model[] enemyModels = new Model[5];
        private System.Random random = new System.Random();
        private List<Matrix> bonesWorldSpace;

        private const float CAMERA_RUNNING_MULTIPLIER = 2f;
        private const float CAMERA_RUNNING_JUMP_MULTIPLIER = 1.5f;

        private bool aniLoop = false;

        private bool avatarColorModBOOL = false;
        private Vector3 avatarColorMod = new Vector3(2, -1, -1);

        private IAvatarAnimation[] animations;
        private eeAnimationType currentType;

        private InputManager inputManager = new InputManager();
        /// <summary>
        /// Static, so every instance of this game class shares one declaration.
        /// </summary>
        private static VertexDeclaration instanceVertexDeclaration;
        private int bloomSettingsIndex = 0;
        private EnemyGroupN enemyGroup = new EnemyGroupN(10, 0, 1f, 1f, 1f, 0.1f, 0f, 1f, 1f);
        private int framesRunning = 0;
        private int framesIdle = 0;
        private Gems gems = new Gems(50);
        /// <summary>
        /// Sized by SoundManager.numSounds, so SoundManager's constants set the valid sound
        /// indices.
        /// </summary>
        private SoundEffect[] sounds = new SoundEffect[SoundManager.numSounds];
        private Song[] songs = new Song[3];

        private AvatarRenderer avatarRenderer;
        private AvatarDescription avatarDescription;
        private AvatarExpression expression = new AvatarExpression();

        float moveX = 0;
        float moveZ = 0;
        float rotate = 0;
        Color clearColor = Color.Black;

        Random ran = new Random();
        int runOnceMesh = 0;
        float modUD = 1;
        private Model modCrossHair;

        Color ouchColor = new Color(1, 1, 1, 1);
        float ouchTranBase = 0.0f;
        float ouchTranFade = 0.0225f;
        float tranFinal = 0.0f;
        Color ouchColorN = new Color(1f, 1f, 1f, 0.75f);
        float how2PlayColorFade = 0.0f;

        private RuneManager runeManager = new RuneManager();
        private Texture2D texUIRed = null;
        private Texture2D texUIBlue = null;

        /// <summary>
        /// Paired with offset below, both of length GameManager.maxLevelSize.
        /// </summary>
        private Color[] colorArray = new Color[GameManager.maxLevelSize];
        private Vector3[] offset = new Vector3[GameManager.maxLevelSize];
        private Random ranCoord = new Random();
        private Model modSoulBecon = null;

        private Matrix matPick = Matrix.Identity;
        float rotateM = 0;
        Matrix matTrueFront = Matrix.Identity;
        public int lastChangedAni = 0;
        public int currentAniUsing = 0;
        /// <summary>
        /// Holds one matrix per avatar bone, so its length follows AvatarRenderer.BoneCount.
        /// </summary>
        Matrix[] avatarBones = new Matrix[AvatarRenderer.BoneCount];
        public Texture2D[] texShots = new Texture2D[4];
        public Texture2D[] texRunes = new Texture2D[RuneStatic.RUNES_TYPES];
        public Texture2D[] texRunesN = new Texture2D[RuneStatic.RUNES_TYPES];

        public Model[] modRunes = new Model[3];

        public TimeSpan blendCurrentTime;
        /// <summary>
        /// The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so this is
        /// 250 ms.
        /// </summary>
        public TimeSpan blendTotalTime = new TimeSpan(0, 0, 0, 0, 250);

        private MenuManager menuManager = new MenuManager();
        private FirstPersonCamera cameraFPS = null;
        private LevelGrid levelGrid = new LevelGrid();
        SpriteBatch spriteBatch = null;
        private SpriteFont spriteFountN = null;
        bool walkAniPlayed = false;
        bool idleAniNow = false;
        public int framesAMoving = 0;
        public int framesAIdle = 0;
        public int framesLimit = 20;
        private Model normModel = null;

        private Model[] treasureModels = new Model[3];

        Texture2D cloudTex = null;
        private Texture2D texOuch = null;

        Model spheres = null;
        Vector4 lightColor = new Vector4(0.375f, 0.125f, 0.375f, 1);
        /// <summary>
        /// The red component is negative (-0.375), unlike lightColor above, whose red is positive.
        /// </summary>
        Vector4 ambientLightColor = new Vector4(-0.375f, 0.375f, 0.375f, 1);
        PlayerIndex playerIndex = PlayerIndex.One;

        Matrix[] gemBones = null;

        //Gun Manager
        GunManager gunManager = new GunManager();

        public Texture2D[] weaponTextures = new Texture2D[10];
        public Texture2D[] weaponTexturesN = new Texture2D[10];

        float shininess = 2f;
        float specularPower = 100;

        Treasure treasure = new Treasure();
        float ranCoordFloat = 0;

        private Model modPlane = null;
        private Texture2D[] texLevels = new Texture2D[10];

        public Model[] gunModels = new Model[2];
        public Model[] modTreasures = new Model[5];
        public Texture2D texDiagBack = null;

        private Texture2D texDim;
        private Model modBullet;
        private Model modArrow;
        private int runOnceCam = 0;

        public int gameState = 0;

        private float elapsedTime = 0f;
        /// <summary>
        /// FOVMOD starts at 179, four above FOVBASE (175).
        /// </summary>
        public float FOVMOD = 179f;
        private float FOVBASE = 175f;


        #region Initialization

        public CustomAvatarAnimationSampleGame()
        {
            // XNA expects the GraphicsDeviceManager to be created in the Game constructor. A
            // manager created later would not be in place when the device is set up.
            graphics = new GraphicsDeviceManager(this);
            // Paths passed to Content.Load, and to the particle systems that receive Content,
            // resolve under this folder.
            Content.RootDirectory = "Content";

            // These are preferences, applied when the device is created. They give a 16:9 back
            // buffer of 1280x720.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // This must be set before the device is created, because the PreparingDeviceSettings
            // handler below only acts on that setup.
            graphics.PreferMultiSampling = true;
            // XNA took the samples the device offers; MonoGame asks for 32, which a device with
            // fewer refuses, so ask for the Xbox 360's 4.
            graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;


            // The bloom component is created here, but it is added to Components only after the
            // particle systems and the gamer services component.
            bloom = new BloomComponent(this);


            // Each particle system receives the game and its ContentManager. They are all built
            // before any is added to Components.
            explosionParticles = new ExplosionParticleSystem(this, Content);
            partRun = new ProjectileTrailParticleSystem(this, Content);
            partGems = new FireParticleSystem(this, Content);
            ps_RedBig = new PS_RedBig(this, Content);
            ps_RedVeryBig = new PS_RedVeryBig(this, Content);
            ps_RedMatrix = new PS_RedMatrix(this, Content);
            ps_Soul = new PS_Soul(this, Content);

            // A component reaches Update and Draw only once it is in Components. A particle system
            // left out would never run.
            Components.Add(ps_RedMatrix);
            Components.Add(ps_RedVeryBig);
            Components.Add(ps_RedBig);
            Components.Add(ps_Soul);
            Components.Add(explosionParticles);
            Components.Add(partRun);
            Components.Add(partGems);

            // Add a gamer services component; this will let the game call gamer services method such as SignedInGamer.SignIn
            Components.Add(new GamerServicesComponent(this));

            // add the bloom component
            Components.Add(bloom);

            // Event subscription for signing-in
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);

            // The chase camera is configured fully before UpdateCameraChaseTarget and Reset are
            // called, so both see the final offsets and clip planes.
            camera = new ChaseCamera();
            camera.DesiredPositionOffset = new Vector3(0, 100, 1.1f);

            camera.LookAtOffset = new Vector3(0f, 1f, 0f);

            // The far/near ratio here is 100000 / 0.5 = 200000.
            camera.NearPlaneDistance = 0.5f;
            camera.FarPlaneDistance = 100000f;
            this.UpdateCameraChaseTarget();
            // Reset comes after UpdateCameraChaseTarget, so it works from the target values that
            // call has just set.
            this.camera.Reset();

        }

        public void CameraSwitcher()
        {

        }

        ChaseCamera camera;

        /// <summary>
        /// SignedIn fires for a gamer on any controller. Only a gamer on playerIndex
        /// (PlayerIndex.One unless it is changed) leads to LoadAvatar. Sign-ins on other
        /// controllers are ignored.
        /// </summary>
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // check if the signedin gamer is the one we are using.
            if (e.Gamer.PlayerIndex == playerIndex)
            {
                this.LoadAvatar(e.Gamer);
            }
        }
        #endregion

        ParticleSystem explosionParticles;
        ParticleSystem partRun;
        ParticleSystem partGems;
        ParticleSystem ps_RedBig;
        ParticleSystem ps_RedVeryBig;
        ParticleSystem ps_RedMatrix;
        ParticleSystem ps_Soul;



        GamePadState currentGamePadState;
        GamePadState lastGamePadState;

        Model gemModel;


        BloomComponent bloom;


        TimeSpan timeSpanForAni;

        StorageDevice device;
        IAsyncResult result;
        object stateobj;

        float ccurrentCamPos = 0f;
        float ccamInc = 6f;
        float ccdesiredCamZoomOut = 175f;
        float ccdesiredCamZoomIn = 1f;

        /// <summary>
        /// Together with runOnceU and runOnceD below, these counters start at 0.
        /// </summary>
        int runOnceStorage = 0;

        int runOnceU = 0;
        int runOnceD = 0;

        int timeRightMoved = 0;
        /// <summary>
        /// These flags start in opposite states: wasUp is false and wasDown is true.
        /// </summary>
        bool wasUp = false;
        bool wasDown = true;
    }
}
