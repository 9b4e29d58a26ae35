/*
 * Drives each gameplay feature of the sample level through one test. NewLevel loads scene 0 and
 * builds the Level handles, then lets one step run. Each test then feeds input and checks the
 * result on the player, its animator and colliders, the UI and the level objects. Input comes from
 * Drag, the jump button, or Contact, which takes a Unity message name and a level object.
 * Engine.Play advances the game between input and checks. All tests share the loaded scene and
 * static engine state, so the assembly attribute turns off parallel runs, and each test has to
 * rebuild its level first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 每个玩法一个测试，经由示例关卡驱动
/// </summary>
public class JobTests
{
    /// <summary>
    /// Unity message names handed to Level.Contact as plain strings, so a misspelt name is not
    /// caught at compile time.
    /// </summary>
    private const string Enter = "OnTriggerEnter2D";
    private const string Exit = "OnTriggerExit2D";

    /// <summary>
    /// RuleTests uses this too. It loads build index 0, takes the Level handles, then runs one step
    /// so that start-up work is done before the test drives any input.
    /// </summary>
    internal static Level NewLevel()
    {
        SceneManager.LoadScene(0);
        var level = Level.Build();
        Engine.Play(1);
        return level;
    }

    [Fact]
    public void Run()
    {
        // Full left input for two steps should give a velocity of -MoveSpeed, flip localScale.x to
        // -1 and set the run flag.
        var level = NewLevel();
        var body = level.Player.GetComponent<Rigidbody2D>();
        var animator = level.Player.GetComponent<Animator>();
        level.Drag(-1, 0);
        Engine.Play(2);
        Assert.Equal(-level.Player.MoveSpeed, body.velocity.x);
        Assert.Equal(-1, level.Player.transform.localScale.x);
        Assert.True(animator.GetBool("run"));
        // A small input of 0.1 is expected to count as standing still: the X position is frozen
        // and the run flag clears.
        level.Drag(0.1f, 0);
        Engine.Play(1);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX, body.constraints);
        Assert.False(animator.GetBool("run"));
    }

    [Fact]
    public void Jump()
    {
        var level = NewLevel();
        var player = level.Player;
        var body = player.GetComponent<Rigidbody2D>();
        var animator = player.GetComponent<Animator>();
        // Two steps after one press, velocity.y should equal JumpForce and JumpCount should be 1.
        // The pressed flag should also have cleared, so the same press does not jump again.
        level.JumpButton.OnPointerDown(null);
        Engine.Play(2);
        Assert.Equal(player.JumpForce, body.velocity.y);
        Assert.True(player.jumpAudio.isPlaying);
        Assert.True(animator.GetBool("jump"));
        Assert.Equal(1, player.JumpCount);
        Assert.False(level.JumpButton.jumpButtonPressed);
        // The test expects gravity to follow the vertical motion. Still rising at y=3 gives
        // JumpUpGravity, and a forced velocity of -1 gives FallGravity and the fall flag.
        player.transform.position = new Vector3(0, 3);
        Engine.Play(1);
        Assert.Equal(player.JumpUpGravity, body.gravityScale);
        body.velocity = new Vector2(0, -1);
        Engine.Play(1);
        Assert.Equal(player.FallGravity, body.gravityScale);
        Assert.True(animator.GetBool("fall"));
    }

    [Fact]
    public void Crouch()
    {
        var level = NewLevel();
        var animator = level.Player.GetComponent<Animator>();
        // Down input turns the capsule horizontal, shrinks it to 1.2 by 0.85 and sets the crouch
        // flag.
        level.Drag(0, -1);
        Engine.Play(1);
        Assert.Equal(CapsuleDirection2D.Horizontal, level.PlayerCollider.direction);
        Assert.Equal(new Vector2(1.2f, 0.85f), level.PlayerCollider.size);
        Assert.True(animator.GetBool("crouch"));
        // OnPointerUp sets the joystick input back to zero, so the next step sees no down input
        // and the player should stand up again.
        level.Joystick.OnPointerUp(null);
        Engine.Play(1);
        Assert.Equal(CapsuleDirection2D.Vertical, level.PlayerCollider.direction);
        Assert.False(animator.GetBool("crouch"));
    }

    [Fact]
    public void Climb()
    {
        var level = NewLevel();
        var player = level.Player;
        var body = player.GetComponent<Rigidbody2D>();
        var animator = player.GetComponent<Animator>();
        // The player is placed at x=60 before both enter contacts. With the ladder and the bridge
        // bottom marked, up input should climb at ClimbSpeed with both flags set.
        player.transform.position = new Vector3(60, 1);
        level.Contact(Enter, level.Ladder);
        level.Contact(Enter, level.BridgeBottom);
        level.Drag(0, 1);
        Engine.Play(2);
        Assert.Equal(player.ClimbSpeed, body.velocity.y);
        Assert.True(animator.GetBool("climbup"));
        Assert.True(animator.GetBool("bridgebottom"));

        // Leaving the bridge bottom and releasing the stick at y=3 should clear the climbup flag.
        level.Contact(Exit, level.BridgeBottom);
        player.transform.position = new Vector3(60, 3);
        level.Joystick.OnPointerUp(null);
        Engine.Play(2);
        Assert.False(animator.GetBool("climbup"));

        // At y=7.25 the bridge top starts solid. Pressing down there should turn it into a
        // trigger, so the player passes through it while climbing down at -ClimbSpeed.
        player.transform.position = new Vector3(60, 7.25f);
        Engine.Play(1);
        Assert.False(level.BridgeTop.isTrigger);
        level.Drag(0, -1);
        Engine.Play(2);
        Assert.True(level.BridgeTop.isTrigger);
        Assert.Equal(-player.ClimbSpeed, body.velocity.y);
    }

    [Fact]
    public void Hurt()
    {
        var level = NewLevel();
        var player = level.Player;
        // One spike contact should leave health at 2 in both the field and the display. It should
        // also play the hurt sound, set velocity.y to HurtImpactForce and set the hurt flag.
        level.Contact(Enter, level.Spike);
        Engine.Play(1);
        Assert.Equal(2, player.Healths);
        Assert.Equal(2, Level.Shown(level.Healths));
        Assert.True(player.hurtAudio.isPlaying);
        Assert.Equal(player.HurtImpactForce, player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(player.GetComponent<Animator>().GetBool("hurt"));
    }

    [Fact]
    public void FallDeath()
    {
        var level = NewLevel();
        // After one step at y=-11, health and its display should read 0. The player should be
        // destroyed, so its Unity bool conversion is false and nothing tagged Player remains.
        // Finish should then be enabled with its first child active.
        level.Player.transform.position = new Vector3(0, -11);
        Engine.Play(1);
        Assert.Equal(0, level.Player.Healths);
        Assert.Equal(0, Level.Shown(level.Healths));
        Assert.False((bool)level.Player);
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        Assert.True(level.Finish.enabled);
        Assert.True(level.Finish.transform.GetChild(0).gameObject.activeSelf);
    }

    [Theory]
    [InlineData("nextdoor", "Press w to next stage!")]
    [InlineData("redPotion", "health + 1")]
    [InlineData("gem", "jump + 1")]
    [InlineData("warning", "Careful! Danger!")]
    [InlineData("boss", "Boss coming!")]
    [InlineData("up", "Press up to climb!")]
    [InlineData("down", "Press down to crouch!")]
    [InlineData("left", "Continue! Go left!")]
    [InlineData("right", "Continue! Go right!")]
    [InlineData("!", "Jump over here!")]
    [InlineData("archive", "Archive Successfully!")]
    public void Tips(string tag, string tip)
    {
        // A bare object carrying only the tag and a BoxCollider2D is enough, since the tip text
        // depends on the tag. No step runs between the contact and the checks, so the text and the
        // show flag must be set inside the callback itself.
        var level = NewLevel();
        var zone = new GameObject("Zone") { tag = tag }.AddComponent<BoxCollider2D>();
        level.Contact(Enter, zone);
        Assert.Equal(tip, level.Tip.text);
        Assert.True(level.Tip.GetComponent<Animator>().GetBool("show"));
    }

    // 关卡序号规则：小于4进下一关，5回到4，大于5减4，4不变
    [Theory]
    [InlineData(0, 1)]
    [InlineData(4, 4)]
    [InlineData(5, 4)]
    [InlineData(6, 2)]
    public void NextStage(int stage, int next)
    {
        // The given stage is loaded directly without a warm-up step. With the player at x=10
        // inside the door and up input, one step should switch scenes, for example 6 to 6-4=2. The
        // old player survives only when the index stays the same, which happens for stage 4.
        SceneManager.LoadScene(stage);
        var level = Level.Build();
        level.Player.transform.position = new Vector3(10, 1);
        level.Contact(Enter, level.Door);
        level.Drag(0, 1);
        Engine.Play(1);
        Assert.Equal(next, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(next == stage, (bool)level.Player);
    }

    [Fact]
    public void Checkpoint()
    {
        var level = NewLevel();
        // Entering the archive sets its flag at once, with no step needed.
        level.Contact(Enter, level.Archive);
        Assert.True(level.Archive.archive);
    }

    [Fact]
    public void FallingBlock()
    {
        var level = NewLevel();
        // A collision enter sets the block's gravityScale to 1 at once. Once the block reaches
        // y=-11, one step should remove it.
        level.Contact("OnCollisionEnter2D", level.Block);
        Assert.Equal(1f, level.Block.GetComponent<Rigidbody2D>().gravityScale);
        level.Block.transform.position = new Vector3(50, -11);
        Engine.Play(1);
        Assert.False((bool)level.Block);
    }

    [Fact]
    public void BossWall()
    {
        var level = NewLevel();
        // Entering the boss wall shows its first child, disables Back and enables the wall's audio
        // source, all within the callback.
        level.Contact(Enter, level.BossWall);
        Assert.True(level.BossWall.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(level.Back.enabled);
        Assert.True(level.BossWall.audioSource.enabled);
    }

    // 碰一次平台开动，再碰一次停下
    [Fact]
    public void Cranks()
    {
        var level = NewLevel();
        // Each contact toggles, so the order of the passes matters. The first pass touches both
        // cranks and starts the platforms, and the second touches them again and stops them. Child
        // 0's sprite shows when stopped and child 1's when moving, and the platforms' enabled
        // flags follow the same state.
        foreach (var moving in new[] { true, false })
        {
            foreach (var crank in new Component[] { level.CrankLeftRight, level.CrankUpDown })
            {
                level.Contact(Enter, crank);
                Assert.Equal(!moving, crank.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
                Assert.Equal(moving, crank.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled);
            }
            Assert.Equal(moving, level.PlatformLeftRight.enabled);
            Assert.Equal(moving, level.PlatformUpDown.enabled);
        }
    }

    [Fact]
    public void MovingPlatforms()
    {
        var level = NewLevel();
        // Enabling the platform components starts them. After 10 steps the left-right one should
        // be 0.4 left of x=20 and the up-down one 0.4 above y=3, to 3 decimal places.
        level.PlatformLeftRight.enabled = true;
        level.PlatformUpDown.enabled = true;
        Engine.Play(10);
        Assert.Equal(20 - 0.4, level.PlatformLeftRight.transform.position.x, 3);
        Assert.Equal(3 + 0.4, level.PlatformUpDown.transform.position.y, 3);
    }

    [Fact]
    public void Carry()
    {
        var level = NewLevel();
        var platform = level.PlatformLeftRight;
        // Standing at (20, 4.25), the player should be parented to the platform on collision
        // enter. It then moves the same 0.4 left over 10 steps, and collision exit should unparent
        // it.
        level.Player.transform.position = new Vector3(20, 4.25f);
        level.Contact("OnCollisionEnter2D", platform);
        Assert.Same(platform.transform, level.Player.transform.parent);
        platform.enabled = true;
        Engine.Play(10);
        Assert.Equal(20 - 0.4, level.Player.transform.position.x, 3);
        level.Contact("OnCollisionExit2D", platform);
        Assert.Null(level.Player.transform.parent);
    }

    [Fact]
    public void Door()
    {
        var level = NewLevel();
        var sprite = level.Door.GetComponent<SpriteRenderer>();
        // The door sprite shows with the open sound on enter and hides with the close sound on
        // exit, each inside its callback.
        level.Contact(Enter, level.Door);
        Assert.True(sprite.enabled);
        Assert.True(level.Door.OpenAudio.isPlaying);
        level.Contact(Exit, level.Door);
        Assert.False(sprite.enabled);
        Assert.True(level.Door.CloseAudio.isPlaying);
    }

    // 每2秒轮换：隐藏前一个，显示后一个
    [Fact]
    public void BlinkingPlatforms()
    {
        var level = NewLevel();
        var platforms = level.Blinking.transform;
        // Reads activeSelf for the first three children in order.
        bool[] Shown() => Enumerable.Range(0, 3).Select(i => platforms.GetChild(i).gameObject.activeSelf).ToArray();
        // At the start only child 0 is hidden. After 105 more steps the hidden slot should move to
        // child 1, and after 100 more to child 2.
        Assert.Equal(new[] { false, true, true }, Shown());
        Engine.Play(105);
        Assert.Equal(new[] { true, false, true }, Shown());
        Engine.Play(100);
        Assert.Equal(new[] { true, true, false }, Shown());
    }
}
