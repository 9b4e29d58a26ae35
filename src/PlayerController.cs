/*
 * Runs a joystick-driven platformer character. Update samples the joystick and jump button into
 * hor, ver and JumpPressed, and handles crouching, death by falling, bridge animation flags and
 * moving to another scene; FixedUpdate turns these into velocities, tunes gravity, runs
 * overlap-box checks for ground, bridge and ceiling, and handles jumps, damage and ladder
 * climbing. Flags set by trigger callbacks here and in Spike and BridgeBottom are consumed in
 * FixedUpdate. Several methods rewrite the Rigidbody constraints in one step, so the last
 * assignment decides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [Header("血量")]
    public int Healths = 3;
    [Header("移动速度")]
    public float MoveSpeed = 10f;
    [Header("跳跃力")]
    public float JumpForce = 10f;
    [Header("自然降落重力")]
    public float FallGravity = 3;
    [Header("跳跃上升重力")]
    public float JumpUpGravity = 2;
    [Header("地面检测层")]
    public LayerMask groundMask;
    [Header("地面检测盒子的高度")]
    public float BoxHeight = 0.1f;
    [Header("最大可以连跳的次数")]
    public int MaxJumpCount = 1;
    [Header("桥检测层")]
    public LayerMask bridgeMask;
    [Header("头顶障碍检测层")]
    public LayerMask barrierMask;
    [Header("跳跃音频")]
    public AudioSource jumpAudio;
    [Header("受伤音频")]
    public AudioSource hurtAudio;
    [Header("受伤的冲击力")]
    public float HurtImpactForce = 5;
    [Header("受伤后无敌时间")]
    public float InvicibleTime = 2;
    [Header("攀爬速度")]
    public float ClimbSpeed = 10f;
    private Joystick joystick;
    [HideInInspector]
    public int JumpCount = 0;
    [HideInInspector]
    public bool JumpPressed;
    /// <summary>
    /// Refreshed only while not climbing, so during a climb it keeps its last value.
    /// </summary>
    private float hor;
    private float ver;
    /// <summary>
    /// True while inside a nextdoor trigger; together with up on the joystick it loads another
    /// scene.
    /// </summary>
    private bool readyNext;

    private Animator _animator;
    private Rigidbody2D _rigidbody2D;
    private CapsuleCollider2D _capsuleCollider2D;
    /// <summary>
    /// Collected once in Awake; their BoxCollider2D is switched between solid and trigger during
    /// play.
    /// </summary>
    private GameObject[] BridgeTop;
    private JumpButton jumpButton;
    private HealthsController healthscontroller;
    private Text gameover;
    /// <summary>
    /// World-space sprite size at Awake, used to place and size the overlap boxes.
    /// </summary>
    private Vector2 playersize;
    private Vector2 boxsize;
    private bool isCrouch = false;
    /// <summary>
    /// Set by StopCrouch, cleared by Crouch; FixedUpdate restores the standing collider only while
    /// this is false.
    /// </summary>
    private bool crouchToIdle = false;
    /// <summary>
    /// 1 selects the standing capsule and 0 the crouching one in UpdateCollider.
    /// </summary>
    private int currentCollider = 1;
    [HideInInspector]
    public bool isHurt = false;
    /// <summary>
    /// Blocks Hurt from the first hit until RecoverFromHurt runs InvicibleTime seconds later.
    /// </summary>
    private bool isInvicible = false;
    private bool isOnLadder = false;
    [HideInInspector]
    public bool isClimb = false;
    [HideInInspector]
    public bool bridgeBottom = false;
    [HideInInspector]
    public bool bridgeTop = false;
    private Text Tips;

    /// <summary>
    /// 动画切换事件ID
    /// </summary>
    int id_run = -1;
    /// <summary>
    /// 动画向上跳
    /// </summary>
    int id_jump = -1;
    /// <summary>
    /// 动画向下落
    /// </summary>
    int id_fall = -1;
    /// <summary>
    /// 动画向上爬
    /// </summary>
    int id_climbup = -1;
    /// <summary>
    /// 动画向下爬
    /// </summary>
    int id_climbdown = -1;
    /// <summary>
    /// 动画在梯子上
    /// </summary>
    int id_onladder = -1;
    /// <summary>
    /// 动画爬桥底部
    /// </summary>
    int id_bridgebottom = -1;
    /// <summary>
    /// 动画爬桥上部
    /// </summary>
    int id_bridgetop = -1;
    /// <summary>
    /// 动画蹲
    /// </summary>
    int id_crouch = -1;
    /// <summary>
    /// 头顶有障碍
    /// </summary>
    int id_underbarrier = -1;
    /// <summary>
    /// 动画受伤
    /// </summary>
    int id_hurt = -1;

    private Vector2 OriginalPosition;
    void Awake()
    {
        // If any looked-up tag is missing, the following GetComponent call throws, so the
        // joystick, healths, jumpButton, Finish and tip objects must exist.
        _animator = GetComponent<Animator>();
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _capsuleCollider2D = GetComponent<CapsuleCollider2D>();
        playersize = GetComponent<SpriteRenderer>().bounds.size;
        // Check boxes are 20% of the sprite width by BoxHeight; width 1 and BoxHeight 0.1 give 0.2
        // by 0.1.
        boxsize = new Vector2(playersize.x * 0.2f, BoxHeight);

        joystick = GameObject.FindGameObjectWithTag("joystick").GetComponent<Joystick>();

        healthscontroller = GameObject.FindGameObjectWithTag("healths").GetComponent<HealthsController>();

        BridgeTop = GameObject.FindGameObjectsWithTag("bridgetop");

        jumpButton = GameObject.FindGameObjectWithTag("jumpButton").GetComponent<JumpButton>();

        gameover=GameObject.FindGameObjectWithTag("Finish").GetComponent<Text>();

        Tips = GameObject.FindGameObjectWithTag("tip").GetComponent<Text>();

        OriginalPosition = transform.position;

        // Hashing the parameter names once lets every SetBool call pass an int.
        id_run = Animator.StringToHash("run");
        id_jump = Animator.StringToHash("jump");
        id_fall = Animator.StringToHash("fall");
        id_climbup = Animator.StringToHash("climbup");
        id_climbdown = Animator.StringToHash("climbdown");
        id_onladder = Animator.StringToHash("onladder");
        id_bridgebottom = Animator.StringToHash("bridgebottom");
        id_bridgetop = Animator.StringToHash("bridgetop");
        id_crouch = Animator.StringToHash("crouch");
        id_underbarrier = Animator.StringToHash("underbarrier");
        id_hurt = Animator.StringToHash("hurt");
    }

    // Update is called once per frame
    void Update()
    {
        // Input is sampled only while health remains; at zero the last hor and ver stay in effect.
        if (Healths > 0)
        {
            if (isClimb==true)
            {
                // Freezing X keeps ladder movement vertical.
                _rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX;
                _rigidbody2D.freezeRotation = true;
            }
            if (isClimb == false)
            {
                //获取水平轴信息
                hor = joystick.Horizontal;
                _rigidbody2D.constraints = RigidbodyConstraints2D.None;
                _rigidbody2D.freezeRotation = true;
            }
            //获取竖直轴信息
            ver = joystick.Vertical;

            //如果其水平轴向量小于0.15不视为移动
            if (Mathf.Abs(hor) <= 0.15f)
            {
                // Inside the 0.15 dead zone horizontal motion stops by freezing X; outside it
                // FixedUpdate moves at full MoveSpeed.
                StopRun();
            }

            //检测跳跃键是否被按下
            if (jumpButton.jumpButtonPressed)
            {
                // Clearing the button flag makes one press give one jump.
                jumpButton.jumpButtonPressed = false;
                JumpPressed = true;
            }
        }
        //监听下蹲
        if (ver < -0.15f && !bridgeTop && IsOnGround() && Healths > 0 && Time.timeScale != 0)
        {
            // Crouching needs a downward push, ground underfoot and no bridge top, and is skipped
            // while time is paused.
            Crouch();
        }
        //监听下蹲后手指离开进行站起的动作
        if (ver >= -0.15f && Time.timeScale != 0)
        {
            // The crouch animation ends at once, but the crouched collider stays while a barrier
            // is overhead; FixedUpdate restores it once the barrier is gone, since crouchToIdle is
            // still false.
            _animator.SetBool(id_crouch, false);
            //不是头顶有障碍才站起
            if (!IsUnderBarrier())
            {
                StopCrouch();
            }
        }

        if (transform.position.y < -10f)
        {
            // Falling below y = -10 kills outright and shows the game-over text and its first
            // child; Destroy takes effect after the frame, so the rest of Update still runs.
            Healths = 0;
            healthscontroller.DropDie();

            Destroy(gameObject);
            gameover.enabled = true;
            gameover.transform.GetChild(0).gameObject.SetActive(true);
        }
        if (Healths == 0)
        {
            // Reached from the fall above or from repeated Hurt calls.
            _capsuleCollider2D.enabled = false;
        }
        //当玩家站在桥上方时，设置动画
        if (bridgeTop)
        {
            // Standing on a bridge top or under a bridge cancels climbing.
            isClimb = false;
            _animator.SetBool(id_bridgetop, true);
        }
        //当玩家站在桥下方时，设置动画
        if (bridgeBottom)
        {
            isClimb=false;
            _animator.SetBool(id_bridgebottom,true);
        }
        else
        {
            _animator.SetBool(id_bridgebottom, false);
        }
        if (readyNext && ver > 0.15f)
        {
            // Indices below 4 go to the next one, 5 goes to 4, above 5 go back 4, and 4 loads
            // nothing; e.g. 2 loads 3, 7 loads 3.
            if (SceneManager.GetActiveScene().buildIndex < 4)
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            else if (SceneManager.GetActiveScene().buildIndex == 5)
                SceneManager.LoadScene(4);
            else if (SceneManager.GetActiveScene().buildIndex > 5)
                //第五关返回第一关，第六关返回第二关，依次类推
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 4);
        }
    }
    private void FixedUpdate()
    {
        //存在水平移动量
        if (Mathf.Abs(hor) > 0.15f)
        {
            // Only the sign of hor counts: hor -0.3 with MoveSpeed 10 gives x velocity -10,
            // vertical kept. Run then leaves only rotation frozen, releasing an X freeze.
            _rigidbody2D.velocity = new Vector2(hor / Mathf.Abs(hor) * MoveSpeed, _rigidbody2D.velocity.y);
            Run();
        }
        BetterJump();
        if (IsOnGround())
        {
            // The ground box touching groundMask resets jumps and clears jump and fall animations.
            StopFall();
            
            _animator.SetBool(id_climbdown,false);
            // Update reassigns bridgebottom from the bridgeBottom flag every frame.
            _animator.SetBool(id_bridgebottom,true);
        }
        //判断玩家是否位于桥上
        if(IsOnBridge())
        {
            //上桥后立即下落
            StopFall();
            //设置为站在桥上
            bridgeTop=true;
            //桥上碰撞器为物理实体
            foreach(GameObject bridge in BridgeTop)
            {
                // Standing on a bridge top makes all top colliders solid so the player stays on
                // it.
                bridge.GetComponent<BoxCollider2D>().isTrigger=false;
            }
            _animator.SetBool(id_climbup,false);
            _animator.SetBool(id_crouch,false);
        }else
        {
            //不在桥上
            bridgeTop = false;
            //桥碰撞器作为触发器
            foreach (GameObject bridge in BridgeTop)
            {
                // Off the bridge, tops become triggers so the player can pass up through them.
                bridge.GetComponent<BoxCollider2D>().isTrigger = true;
            }
            _animator.SetBool(id_bridgetop,false);
        }
        //处理头顶障碍
        if (IsUnderBarrier())
        {
            _animator.SetBool(id_underbarrier,true);
        }else
        {
            _animator.SetBool(id_underbarrier,false);
            // Restores the standing collider only when the crouch animation is off and it has not
            // already been restored.
            if (!_animator.GetBool(id_crouch)&&!crouchToIdle)
            {
                StopCrouch();
            }
        }
        //单段跳
        if (JumpPressed && IsOnGround() || (JumpPressed && !IsOnGround() && JumpCount <= MaxJumpCount))
        {
            // Grounded presses always jump; airborne ones only while JumpCount <= MaxJumpCount, so
            // with MaxJumpCount 1 and JumpCount 0 two air jumps are allowed. A refused press stays
            // latched until a jump is allowed.
            Jump();
        }
        if(isHurt&&!isInvicible)
        {
            // Damage comes at most once per invincibility window, however often Spike sets isHurt.
            Hurt();
        }

        //梯子
        if (isOnLadder)
        {
            _animator.SetBool(id_onladder, true);

            //水平移动
            if (Mathf.Abs(hor) > 0.15f)
            {
                _rigidbody2D.velocity = new Vector2(hor / Mathf.Abs(hor) * MoveSpeed, _rigidbody2D.velocity.y);
                Run();
            }
            else
            {
                //冲刺过程中，直接松开手指会停下来
                StopRun();
            }

            //在桥下面先向上移动，要特判不能同时在下面和上面
            if(ver>0.15f&&bridgeBottom)
            {
                ClimbUp();
            }else if(ver<-0.15f&&bridgeTop)
            {//在桥上面下落
                foreach (GameObject bridge in BridgeTop)
                {
                    // Climbing down from the top needs the bridge colliders as triggers so the
                    // player can pass through.
                    bridge.GetComponent<BoxCollider2D>().isTrigger = true;
                }
                ClimbDown();
            }
            else if (ver > 0.15f&&!bridgeTop)
            {
                ClimbUp();
            }
            //处理角色在梯子下落问题
            else if (ver < -0.15f&&!bridgeBottom)
            {
                ClimbDown();
            }

            //对于在梯子上不动，取消攀爬动画
            if (Mathf.Abs(ver) <= 0.15f&&isClimb)
            {
                // StopClimb freezes all motion, so the player hangs on the ladder when the stick
                // is centred.
                StopClimb();
            }
        }
        else
        {
            _animator.SetBool(id_onladder, false);
            //触发器取消
            foreach (GameObject bridge in BridgeTop)
            {
                // Runs after the bridge check, so away from a ladder the bridge tops end each step
                // solid.
                bridge.GetComponent<BoxCollider2D>().isTrigger = false;
            }
        }
    }
    /// <summary>
    /// 奔跑
    /// </summary>
    private void Run()
    {
        //水平轴大于0面向前方，小于0转身
        _rigidbody2D.transform.localScale = new Vector3(hor / Mathf.Abs(hor), 1, 1);
        //重置X轴，Z轴重力，Y轴重力
        _rigidbody2D.constraints = RigidbodyConstraints2D.None;
        //锁死Y轴和Z轴，不让角色受重力从斜坡上滑下来
        _rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        //处理动画，目前角色就两种状态，所以这种切换方式可以保持动画的切换，使其状态改变可以在一定时间内进行缓冲
        _animator.SetBool(id_run, true);
    }

    /// <summary>
    /// 冲刺停止
    /// </summary>
    private void StopRun()
    {
        //锁死X轴，让角色不在冲刺
        _rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX;
        // Setting freezeRotation adds the rotation freeze on top of the X freeze.
        _rigidbody2D.freezeRotation = true;
        _animator.SetBool(id_run, false);
    }
    /// <summary>
    /// 检测角色是否落在地面
    /// </summary>
    /// <returns></returns>
    public bool IsOnGround()
    {
        //创建盒子碰撞器
        var _position = (Vector2)transform.position + Vector2.down * playersize.y * 0.5f;
        // The box sits half the sprite height below the position; a non-null hit converts to true.
        // SetChildPlayer also calls this.
        return Physics2D.OverlapBox(_position, boxsize, 0, groundMask);
    }
    /// <summary>
    /// 检测角色是否站在桥上
    /// </summary>
    /// <returns></returns>
    private bool IsOnBridge()
    {
        //创建盒子碰撞器
        var _position = (Vector2)transform.position + Vector2.down * playersize.y * 0.5f;
        return Physics2D.OverlapBox(_position, boxsize, 0, bridgeMask);
    }
    /// <summary>
    /// 检测角色上方是否有障碍物
    /// </summary>
    /// <returns></returns>
    private bool IsUnderBarrier()
    {
        // The ceiling box sits 0.2 of the sprite height above the position, same size as the
        // ground box.
        var _position= (Vector2)transform.position+ Vector2.up*playersize.y*0.2f;
        return Physics2D.OverlapBox(_position, boxsize, 0, barrierMask);
    }
    /// <summary>
    /// 跳跃方法
    /// </summary>
    public void Jump()
    {
        // Clearing the latch first keeps one press from jumping on several steps.
        JumpPressed= false;
        JumpCount++;
        jumpAudio.Play();
        // Horizontal velocity becomes raw hor, e.g. 0.8 rather than MoveSpeed; the next step's
        // movement code overwrites it when hor leaves the dead zone.
        _rigidbody2D.velocity = new Vector2(hor, JumpForce);
        _animator.SetBool(id_jump, true);
        _animator.SetBool(id_fall, false);
    }
    /// <summary>
    /// 取消自由下落
    /// </summary>
    private void StopFall()
    {
        JumpCount = 0;
        _animator.SetBool(id_jump, false);
        _animator.SetBool(id_fall, false);
    }
    /// <summary>
    /// 制作上升跳，和下落跳的物理效果
    /// </summary>
    private void BetterJump()
    {
        // Rising uses JumpUpGravity and falling FallGravity, e.g. 2 and 3, so the fall is faster;
        // climbing skips both.
        if (_rigidbody2D.velocity.y > 0&&!isClimb)
        {
            _rigidbody2D.gravityScale = JumpUpGravity;
        }else if (_rigidbody2D.velocity.y < 0&&!isClimb)
        {
            _rigidbody2D.gravityScale = FallGravity;
            _animator.SetBool(id_jump,false);
            _animator.SetBool(id_fall, true);
        }else if (_rigidbody2D.velocity.y == 0&& bridgeBottom)
        {
            // Resting under a bridge clears jump and fall animations and leaves gravityScale
            // unchanged.
            _animator.SetBool(id_jump, false);
            _animator.SetBool(id_fall, false);
        }else if(isOnLadder&&!bridgeTop&&!bridgeBottom&&isClimb)
        {
            // Gravity is removed only while climbing a ladder away from both bridge ends, so the
            // player does not slide down.
            _rigidbody2D.gravityScale = 0f;
        }
        else
        {
            _rigidbody2D.gravityScale = 1f;
        }
    }
    /// <summary>
    /// 下蹲
    /// </summary>
    private void Crouch()
    {
        isCrouch= true;
        crouchToIdle= false;
        // Picks the low, wide capsule and stops the run animation.
        currentCollider = 0;
        UpdateCollider();
        _animator.SetBool(id_run, false);
        _animator.SetBool(id_crouch, isCrouch);
    }
    /// <summary>
    /// 取消下蹲
    /// </summary>
    private void StopCrouch()
    {
        isCrouch= false;
        // crouchToIdle true stops FixedUpdate from restoring the collider again every step.
        crouchToIdle= true;
        currentCollider = 1;
        UpdateCollider();
    }
    /// <summary>
    /// 碰撞体变化
    /// </summary>
    private void UpdateCollider()
    {
        if(currentCollider==1)
        {
            // Standing: vertical capsule 0.9 by 1.4 at offset (0, -0.3).
            _capsuleCollider2D.direction=CapsuleDirection2D.Vertical;
            _capsuleCollider2D.offset= new Vector2(0, -0.3f);
            _capsuleCollider2D.size= new Vector2(0.9f, 1.4f);
        }else if (currentCollider==0)
        {
            // Crouching: horizontal capsule 1.2 by 0.85 at offset (0.1, -0.57), lower and wider.
            _capsuleCollider2D.direction = CapsuleDirection2D.Horizontal;
            _capsuleCollider2D.offset = new Vector2(0.1f, -0.57f);
            _capsuleCollider2D.size = new Vector2(1.2f, 0.85f);
        }
    }
    /// <summary>
    /// 受伤的时候面见怪物的时候，击退方法
    /// </summary>
    private void Hurt()
    {
        Healths--;
        healthscontroller.UpdateHealth(Healths);
        //播放受伤音频
        hurtAudio.Play();
        isInvicible = true;
        // Invoke by method name calls RecoverFromHurt after InvicibleTime seconds.
        Invoke("RecoverFromHurt",InvicibleTime);
        //击退距移动
        _rigidbody2D.velocity= new Vector2(_rigidbody2D.velocity.x,HurtImpactForce);
        _animator.SetBool(id_hurt, isHurt);
    }
    //受伤后恢复
    private void RecoverFromHurt()
    {
        // At zero health both flags stay set, so no more damage is applied and the hurt animation
        // stays on.
        if (Healths != 0)
        {
            isHurt = false;
            isInvicible = false;
            _animator.SetBool(id_hurt, isHurt);
        }
    }
    //向上攀爬
    private void ClimbUp()
    {
        isClimb = true;
        _animator.SetBool(id_climbup, isClimb);
        _animator.SetBool(id_climbdown, false);
        // Climbing zeroes horizontal velocity and moves at ClimbSpeed.
        _rigidbody2D.velocity = new Vector2(0f, ClimbSpeed);
    }
    //向下攀爬
    private void ClimbDown()
    {
        isClimb = true;
        _animator.SetBool(id_climbup, false);
        _animator.SetBool(id_climbdown, isClimb);
        _rigidbody2D.velocity = new Vector2(0f, -ClimbSpeed);
    }
    //停止站立时的攀爬操作设置动画
    private void StopClimb()
    {
        _animator.SetBool(id_climbup, false);
        _animator.SetBool(id_climbdown, false);
        // Freezing all axes holds the player in place on the ladder.
        _rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
    }
    private void OnDrawGizmos()
    {
        // Draws the ground-check box in the editor at the same spot as IsOnGround.
        var _position = (Vector2)transform.position + Vector2.down * playersize.y * 0.5f;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_position, boxsize);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "bridge")
        {
            // The bridge tag marks the ladder area handled in FixedUpdate.
            isOnLadder = true;
        }
        if(collision.tag=="nextdoor")
        {
            // Each matched tag sets the tip text and fires the show trigger on the tip's Animator.
            Tips.text = "Press w to next stage!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="redPotion")
        {
            Tips.text = "health + 1";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="gem")
        {
            Tips.text = "jump + 1";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="warning")
        {
            Tips.text = "Careful! Danger!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="boss")
        {
            Tips.text = "Boss coming!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="up")
        {
            Tips.text = "Press up to climb!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="down")
        {
            Tips.text = "Press down to crouch!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="left")
        {
            Tips.text = "Continue! Go left!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="right")
        {
            Tips.text = "Continue! Go right!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="!")
        {
            Tips.text = "Jump over here!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if(collision.tag=="archive")
        {
            Tips.text = "Archive Successfully!";
            Tips.GetComponent<Animator>().SetTrigger("show");
        }
        if (collision.tag == "nextdoor")
        {
            // Also arms the scene change in Update until the player leaves the trigger.
            readyNext = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "bridge")
        {
            isOnLadder = false;
        }
        if(collision.tag == "nextdoor")
        {
            readyNext = false;
        }
    }
}
