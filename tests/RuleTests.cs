/*
 * Checks the conditions and limits behind the features in JobTests, using the same drivers and a
 * fresh scene from JobTests.NewLevel each time. The checks cover what cancels or limits an action:
 * leaving the door, the air-jump limit, a barrier overhead and the invincible window after a hurt.
 * Others cover what an action reaches: health at zero, the platforms' turning points and who gets
 * carried. Several tests measure timing in step counts passed to Engine.Play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// 玩法所依赖的规则与分支
/// </summary>
public class RuleTests
{
    private const string Enter = "OnTriggerEnter2D";

    [Fact]
    public void LeavingTheDoorCancelsTheNextStage()
    {
        // Enter and exit happen before any step, followed by two steps of up input. The scene must
        // stay at index 0, so the exit undoes what the enter set up.
        var level = JobTests.NewLevel();
        level.Player.transform.position = new Vector3(10, 1);
        level.Contact(Enter, level.Door);
        level.Contact("OnTriggerExit2D", level.Door);
        level.Drag(0, 1);
        Engine.Play(2);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AirJumpsStopPastMaxJumpCountAndLandingResetsTheCount()
    {
        var level = JobTests.NewLevel();
        var player = level.Player;
        var body = player.GetComponent<Rigidbody2D>();
        // Each press gets two steps so it is consumed before the next one.
        void Press()
        {
            level.JumpButton.OnPointerDown(null);
            Engine.Play(2);
        }
        // Two presses from y=5 reach JumpCount 2. Putting the player back at y=1 counts as landing
        // and should reset the count to 0.
        player.transform.position = new Vector3(0, 5);
        Press();
        Press();
        Assert.Equal(2, player.JumpCount);
        player.transform.position = new Vector3(0, 1);
        Engine.Play(1);
        Assert.Equal(0, player.JumpCount);

        player.transform.position = new Vector3(0, 5);
        Press();
        Press();
        // Velocity is zeroed before the third press so any jump would show. The count should stay
        // 2 and velocity.y should stay 0.
        body.velocity = Vector2.zero;
        Press();
        Assert.Equal(2, player.JumpCount);
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void StaysCrouchedUnderABarrier()
    {
        var level = JobTests.NewLevel();
        // A collider on BarrierLayer at y=1.5 sits over the player. After crouching and releasing
        // the stick, the player should stay horizontal with underbarrier set, and disabling the
        // barrier should let it stand within one step.
        var barrier = new GameObject("Barrier") { layer = Level.BarrierLayer };
        barrier.transform.position = new Vector3(0, 1.5f);
        barrier.AddComponent<BoxCollider2D>();
        level.Drag(0, -1);
        Engine.Play(1);
        level.Joystick.OnPointerUp(null);
        Engine.Play(2);
        Assert.Equal(CapsuleDirection2D.Horizontal, level.PlayerCollider.direction);
        Assert.True(level.Player.GetComponent<Animator>().GetBool("underbarrier"));
        barrier.SetActive(false);
        Engine.Play(1);
        Assert.Equal(CapsuleDirection2D.Vertical, level.PlayerCollider.direction);
    }

    [Fact]
    public void InvincibleAfterAHurtUntilInvicibleTime()
    {
        var level = JobTests.NewLevel();
        var player = level.Player;
        // The hurt comes at step 0. A stay contact 50 steps later should leave health at 2. Sixty
        // more steps should end the hurt flag, after which the next stay contact drops health to
        // 1.
        level.Contact(Enter, level.Spike);
        Engine.Play(50);
        level.Contact("OnTriggerStay2D", level.Spike);
        Engine.Play(1);
        Assert.Equal(2, player.Healths);
        Engine.Play(60);
        Assert.False(player.GetComponent<Animator>().GetBool("hurt"));
        level.Contact("OnTriggerStay2D", level.Spike);
        Engine.Play(1);
        Assert.Equal(1, player.Healths);
    }

    [Fact]
    public void NoRecoveryAtZeroHealth()
    {
        var level = JobTests.NewLevel();
        // With 1 health, one spike hit should reach 0. Even 150 steps later, health should stay 0
        // with the hurt flag still set and the collider disabled.
        level.Player.Healths = 1;
        level.Contact(Enter, level.Spike);
        Engine.Play(150);
        Assert.Equal(0, level.Player.Healths);
        Assert.True(level.Player.GetComponent<Animator>().GetBool("hurt"));
        Assert.False(level.PlayerCollider.enabled);
    }

    [Fact]
    public void PlatformsTurnBackAtMoveDistance()
    {
        var level = JobTests.NewLevel();
        var leftRight = level.PlatformLeftRight.transform;
        var upDown = level.PlatformUpDown.transform;
        level.PlatformLeftRight.enabled = true;
        level.PlatformUpDown.enabled = true;
        // Tracks the extreme positions over 150 steps. The left-right platform should reach x=17
        // (3 from 20) with at most 0.05 overshoot, and the up-down one y=8 (5 above 3). Both
        // should then have turned back, by more than 1 and 0.4.
        float minX = leftRight.position.x, maxY = upDown.position.y;
        for (int frame = 0; frame < 150; frame++)
        {
            Engine.Play(1);
            minX = Mathf.Min(minX, leftRight.position.x);
            maxY = Mathf.Max(maxY, upDown.position.y);
        }
        Assert.InRange(minX, 20 - 3 - 0.05, 20 - 3);
        Assert.InRange(maxY, 3 + 5, 3 + 5 + 0.05);
        Assert.True(leftRight.position.x > minX + 1);
        Assert.True(upDown.position.y < maxY - 0.4);
    }

    [Fact]
    public void OnlyAGroundedPlayerIsCarried()
    {
        var level = JobTests.NewLevel();
        // At y=6, unlike the 4.25 used in Carry, the collision should not parent the player to the
        // platform.
        level.Player.transform.position = new Vector3(20, 6);
        level.Contact("OnCollisionEnter2D", level.PlatformLeftRight);
        Assert.Null(level.Player.transform.parent);
    }
}
