/*
 * Builds a small test level entirely in code and plays a scripted run through it, because the stub
 * engine has no scenes or physics. Build creates each object through Make and keeps the components
 * it needs in fields. Make adds a box collider when a width is given, and makes it a trigger on
 * layer 0. Contact hands trigger and collision messages straight to the scripts with SendMessage,
 * and Main moves the falling player by hand. Main clears the scene first, then alternates input,
 * contacts and Engine.Play frames, printing state after each stage.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 示例关卡：代替 Unity 场景，在代码中搭建关卡，并代替物理引擎移动物体、发送接触消息
/// </summary>
public class Level
{
    /// <summary>
    /// The player masks are built as 1 &lt;&lt; layer, so GroundLayer gives 256; colliders on these
    /// layers are solid because Make only makes layer-0 colliders triggers.
    /// </summary>
    public const int GroundLayer = 8;
    public const int BridgeLayer = 9;
    public const int BarrierLayer = 10;

    public PlayerController Player;
    public CapsuleCollider2D PlayerCollider;
    public Joystick Joystick;
    public JumpButton JumpButton;
    public HealthsController Healths;
    public Text Finish;
    public Text Tip;
    public AudioSource Back;
    public BoxCollider2D BridgeTop;
    public Spike Spike;
    public DoorController Door;
    public BossAirWall BossWall;
    public CrankLeftAndRight CrankLeftRight;
    public CrankUpAndDown CrankUpDown;
    public PlatformLeftRight PlatformLeftRight;
    public PlatformUpDown PlatformUpDown;
    public HideVisible Blinking;
    public Block Block;
    public Archive Archive;
    public BridgeBottom BridgeBottom;
    public BoxCollider2D Ladder;

    /// <summary>
    /// 搭建关卡：地面在 y = 0，玩家站在 x = 0，其余物体依次排在右边
    /// </summary>
    public static Level Build()
    {
        var level = new Level();
        level.Joystick = Make("Joystick", 0, 0, tag: "joystick").AddComponent<Joystick>();
        level.JumpButton = Make("JumpButton", 0, 0, tag: "jumpButton").AddComponent<JumpButton>();
        var healths = Make("Healths", 0, 0, tag: "healths");
        // Three hearts become children at world x = 0, 1 and 2; HealthsController shows the first
        // n children, so this count is the most health it can display.
        for (int i = 0; i < 3; i++)
        {
            Make("Heart", i, 0, parent: healths.transform);
        }
        // AddComponent runs Awake at once on an active object, so the hearts are created before
        // the controller is added; the player below keeps the same order, adding its other
        // components before PlayerController.
        level.Healths = healths.AddComponent<HealthsController>();
        level.Finish = Make("GameOver", 0, 0, tag: "Finish").AddComponent<Text>();
        level.Finish.enabled = false;
        Make("GameOverText", 0, 0, parent: level.Finish.transform).SetActive(false);
        level.Tip = Make("Tip", 0, 0, tag: "tip").AddComponent<Text>();
        level.Tip.gameObject.AddComponent<Animator>();
        level.Back = Make("BackMusic", 0, 0, tag: "back").AddComponent<AudioSource>();
        // Centred at x = 50 and 200 wide, the ground spans x = -50 to 150; with height 1 at y =
        // -0.5, its top is at y = 0.
        Make("Ground", 50, -0.5f, 200, 1, layer: GroundLayer);
        level.BridgeTop = Make("BridgeTop", 60, 6, 2, 0.5f, "bridgetop", BridgeLayer).GetComponent<BoxCollider2D>();
        // On layer 0 the ladder is a trigger spanning y = 0 to 6, which reaches the underside of
        // BridgeTop (5.75 to 6.25).
        level.Ladder = Make("Ladder", 60, 3, 1, 6, "bridge").GetComponent<BoxCollider2D>();
        level.BridgeBottom = Make("BridgeBottom", 60, 0.5f, 1, 1).AddComponent<BridgeBottom>();

        // At y = 1 with sprite bounds 2 high, the player's lower edge rests on the ground top at y
        // = 0; Main's landing loop uses the same y = 1 as the floor.
        var player = Make("Player", 0, 1, tag: "Player");
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>();
        level.PlayerCollider = player.AddComponent<CapsuleCollider2D>();
        player.AddComponent<SpriteRenderer>().bounds = new Bounds { size = new Vector3(1, 2) };
        level.Player = player.AddComponent<PlayerController>();
        level.Player.jumpAudio = player.AddComponent<AudioSource>();
        level.Player.hurtAudio = player.AddComponent<AudioSource>();
        level.Player.groundMask = 1 << GroundLayer;
        level.Player.bridgeMask = 1 << BridgeLayer;
        level.Player.barrierMask = 1 << BarrierLayer;

        level.Spike = Make("Spike", 5, 0.5f, 1, 1).AddComponent<Spike>();
        var door = Make("Door", 10, 1, 1, 2, "nextdoor");
        // Main reports this renderer's enabled flag as whether the door is open, so the door
        // starts hidden.
        door.AddComponent<SpriteRenderer>().enabled = false;
        level.Door = door.AddComponent<DoorController>();
        level.Door.OpenAudio = door.AddComponent<AudioSource>();
        level.Door.CloseAudio = door.AddComponent<AudioSource>();
        var bossWall = Make("BossAirWall", 15, 2, 1, 4);
        // Boss is the wall's first child and starts inactive; Main prints its activeSelf.
        Make("Boss", 17, 1, parent: bossWall.transform).SetActive(false);
        var bossMusic = bossWall.AddComponent<AudioSource>();
        bossMusic.enabled = false;
        level.BossWall = bossWall.AddComponent<BossAirWall>();
        level.BossWall.audioSource = bossMusic;
        level.CrankLeftRight = Crank<CrankLeftAndRight, PlatformLeftRight>(20, out level.PlatformLeftRight);
        level.PlatformLeftRight.gameObject.AddComponent<SetChildPlayer>();
        level.CrankUpDown = Crank<CrankUpAndDown, PlatformUpDown>(30, out level.PlatformUpDown);
        var blinking = Make("HideVisible", 40, 2);
        for (int i = 0; i < 3; i++)
        {
            // Make keeps world positions, so with the parent at x = 40 these platforms sit at
            // local x = -1, 0 and 1.
            Make("BlinkingPlatform", 39 + i, 2, 1, 0.5f, layer: GroundLayer, parent: blinking.transform);
        }
        level.Blinking = blinking.AddComponent<HideVisible>();
        var block = Make("Block", 50, 3, 1, 1, layer: GroundLayer);
        block.AddComponent<Rigidbody2D>().gravityScale = 0;
        level.Block = block.AddComponent<Block>();
        level.Archive = Make("Archive", 55, 1, 1, 2, "archive").AddComponent<Archive>();
        return level;
    }

    /// <summary>
    /// 摇杆：平台在 parent 的第一个子物体，摇杆有左右两个精灵子物体
    /// </summary>
    private static TCrank Crank<TCrank, TPlatform>(float x, out TPlatform platform)
        where TCrank : Component, new()
        where TPlatform : Behaviour, new()
    {
        var group = Make(typeof(TCrank).Name + "Group", x, 0);
        // The platform is created before the crank so that it is child 0. It is solid on
        // GroundLayer with its top at y = 3.25, and disabled so Engine.Play skips it until
        // something enables it.
        platform = Make(typeof(TPlatform).Name, x, 3, 3, 0.5f, layer: GroundLayer, parent: group.transform).AddComponent<TPlatform>();
        platform.enabled = false;
        var crank = Make(typeof(TCrank).Name, x + 2, 0.5f, 1, 1, parent: group.transform);
        Make("Sprite", x + 2, 0.5f, parent: crank.transform).AddComponent<SpriteRenderer>();
        Make("Sprite", x + 2, 0.5f, parent: crank.transform).AddComponent<SpriteRenderer>().enabled = false;
        return crank.AddComponent<TCrank>();
    }

    /// <summary>
    /// 新物体；给出宽高时带盒子碰撞器，默认层上的碰撞器是触发器
    /// </summary>
    private static GameObject Make(string name, float x, float y, float width = 0, float height = 0,
        string tag = "Untagged", int layer = 0, Transform parent = null)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.position = new Vector3(x, y);
        // SetParent keeps the world position, so x and y are world coordinates even when a parent
        // is given.
        go.transform.SetParent(parent);
        // Only the width decides whether a collider is added; a zero width gives none, whatever
        // the height.
        if (width > 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = layer == 0;
        }
        return go;
    }

    /// <summary>
    /// 手指拖动摇杆（摇杆在原点）
    /// </summary>
    public void Drag(float x, float y)
    {
        Joystick.OnDrag(new PointerEventData { position = new Vector2(x, y) });
    }

    /// <summary>
    /// 代替物理引擎：触发消息发给玩家与另一物体双方，碰撞消息只发给另一物体（玩家没有碰撞回调）
    /// </summary>
    public void Contact(string message, Component other)
    {
        // No overlap is tested, so the player's position plays no part in which scripts receive
        // the message.
        if (message.StartsWith("OnCollision"))
        {
            // The Collision2D carries the player's collider, so the other object's handler sees
            // the player as what hit it.
            other.gameObject.SendMessage(message, new Collision2D { collider = PlayerCollider });
            return;
        }
        other.gameObject.SendMessage(message, PlayerCollider);
        // GetComponent finds the other object's first Collider2D, which is the box Make added;
        // every MonoBehaviour on each side is tried, and one without a matching method ignores the
        // message.
        Player.gameObject.SendMessage(message, other.GetComponent<Collider2D>());
    }

    /// <summary>
    /// 显示着的子物体个数
    /// </summary>
    public static int Shown(Component parent)
    {
        // Counts activeSelf rather than activeInHierarchy, so a child counts as shown even under
        // an inactive parent.
        return Enumerable.Range(0, parent.transform.childCount).Count(i => parent.transform.GetChild(i).gameObject.activeSelf);
    }

    public static void Main()
    {
        // Clears every object, pending destroy and queued Invoke left in the static lists, and
        // sets the active scene to 0, the index the last line is read against.
        SceneManager.LoadScene(0);
        var level = Build();
        var player = level.Player;
        var body = player.GetComponent<Rigidbody2D>();
        // The first frame runs Start on every script, then FixedUpdate and Update.
        Engine.Play(1);

        level.Drag(1, 0);
        Engine.Play(2);
        Console.WriteLine($"run: velocity.x = {body.velocity.x}, facing {player.transform.localScale.x}");
        level.Joystick.OnPointerUp(null);

        level.JumpButton.OnPointerDown(null);
        Engine.Play(2);
        Console.WriteLine($"jump: velocity.y = {body.velocity.y}, jumps = {player.JumpCount}");
        int frames = 0;
        do
        {
            //代替物理引擎：按速度和重力移动玩家，落到地面为止
            body.velocity = new Vector2(0, body.velocity.y - 9.81f * body.gravityScale * Time.deltaTime);
            player.transform.position += new Vector3(0, body.velocity.y * Time.deltaTime);
            // y = 1 is standing height; clamping there and zeroing the velocity ends the loop.
            // Because this is a do-while, at least one frame runs even if the player never left
            // the ground.
            if (player.transform.position.y <= 1)
            {
                player.transform.position = new Vector3(0, 1);
                body.velocity = Vector2.zero;
            }
            Engine.Play(1);
            frames++;
        } while (player.transform.position.y > 1);
        Console.WriteLine($"landed after {frames} frames: jumps = {player.JumpCount}");

        player.transform.position = new Vector3(5, 1);
        level.Contact("OnTriggerEnter2D", level.Spike);
        Engine.Play(1);
        Console.WriteLine($"spike: healths = {player.Healths}, hearts shown = {Shown(level.Healths)}");

        // All of these contacts happen with the player still at x = 5; only the messages matter,
        // not where the objects are.
        level.Contact("OnTriggerEnter2D", level.BossWall);
        level.Contact("OnTriggerEnter2D", level.CrankLeftRight);
        level.Contact("OnTriggerEnter2D", level.CrankUpDown);
        level.Contact("OnTriggerEnter2D", level.Archive);
        level.Contact("OnTriggerEnter2D", level.Ladder);
        level.Contact("OnTriggerEnter2D", level.BridgeBottom);
        level.Contact("OnCollisionEnter2D", level.Block);
        // The platform's top is at 3 + 0.5 / 2 = 3.25 and the player's half height is 1, so y =
        // 4.25 stands on it.
        player.transform.position = new Vector3(20, 4.25f);
        level.Contact("OnCollisionEnter2D", level.PlatformLeftRight);
        // 50 frames at 0.02 s each make the 1 s reported below, with the player in contact the
        // whole time.
        Engine.Play(50);
        level.Contact("OnCollisionExit2D", level.PlatformLeftRight);
        Console.WriteLine($"boss shown: {level.BossWall.transform.GetChild(0).gameObject.activeSelf}, back music on: {level.Back.enabled}");
        Console.WriteLine($"platforms after 1 s: x = {level.PlatformLeftRight.transform.position.x}, y = {level.PlatformUpDown.transform.position.y}, carried player x = {player.transform.position.x}");
        Console.WriteLine($"checkpoint: {level.Archive.archive}, block gravity = {level.Block.GetComponent<Rigidbody2D>().gravityScale}, blinking platforms shown = {Shown(level.Blinking)}");

        player.transform.position = new Vector3(10, 1);
        level.Contact("OnTriggerEnter2D", level.Door);
        Console.WriteLine($"door: open = {level.Door.GetComponent<SpriteRenderer>().enabled}, tip = \"{level.Tip.text}\"");
        level.Drag(0, 1);
        Engine.Play(1);
        // A value other than 0 means something loaded another scene after the LoadScene(0) at the
        // start.
        Console.WriteLine($"next stage: active scene = {SceneManager.GetActiveScene().buildIndex}");
    }
}
