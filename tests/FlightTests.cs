using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 4 and 5: sticks through the flight controller to the propellers, crashes and resets.</summary>
public class FlightTests : Host
{
    [Fact]
    public void AtRestTheQuadStaysOnTheGroundThrottleUpClimbsThrottleOffFallsAndDisarmingCutsThrust()
    {
        FreeFlight();
        EngineHost.Seconds(1f);
        // Exact zeros: while the stick is untouched, the quad must not creep up or sink at all.
        Assert.Equal(0f, Quad.transform.position.y);
        Assert.Equal(0f, Quadcopter_Dynamics.ver_vel);

        Drag("MobileJoystickLeft", 0f, 0.4f, lift: true);
        EngineHost.Seconds(2f);
        Assert.True(Quad.transform.position.y > 5f);
        Assert.StartsWith("Altitude: ", Find<Text>("altitude_text").text);
        Assert.True(Quadcopter_Dynamics.ver_vel > 2f);
        // The rotated up vector's y above 0.99 keeps the tilt under about 8 degrees (acos 0.99 ≈
        // 8.1°), so a straight climb stays level.
        Assert.True((Quad.transform.rotation * Vector3.up).y > 0.99f);

        Drag("MobileJoystickLeft", 0f, -1f, lift: true);
        EngineHost.Seconds(2f);
        Assert.True(Quadcopter_Dynamics.ver_vel < -2f);

        var dynamics = Quad.GetComponent<Quadcopter_Dynamics>();
        // The test expects the first Arm_Quad call to disarm and the second to re-arm; Frames(1)
        // lets one loop pass before thrust is read.
        dynamics.Arm_Quad();
        EngineHost.Frames(1);
        Assert.All(Quad.GetComponentsInChildren<Propeller_Thrust>(), p => Assert.Equal(0f, p.thrust));
        dynamics.Arm_Quad();
        EngineHost.Frames(1);
        Assert.All(Quad.GetComponentsInChildren<Propeller_Thrust>(), p => Assert.True(p.thrust > 0f));
    }

    [Fact]
    public void RollPitchAndYawSticksTurnTheQuadTheWayTheyPointAndTheHorizonFollows()
    {
        FreeFlight();
        Drag("MobileJoystickLeft", 0f, -0.5f, lift: true);
        Drag("MobileJoystickRight", 0.5f, 0f);
        EngineHost.Seconds(0.3f);
        // A right vector with y below -0.2 means the right side dips more than about 11.5 degrees
        // (asin 0.2).
        Assert.True(Quad.transform.right.y < -0.2f);
        Assert.True(Controller_Board.roll < -10f);
        // eulerAngles come back in 0..360, so Signed maps them to -180..180 before the comparison;
        // 350 becomes -10.
        Assert.Equal(-Controller_Board.roll, Signed(Find<Transform>("Horizon_Line").localEulerAngles.z), 1);

        Drag("MobileJoystickRight", 0f, 0f);
        // The sticks are centred and the quad reset before each next axis, so each segment starts
        // level.
        Quad.GetComponent<Quadcopter_Dynamics>().manual_reset();
        Drag("MobileJoystickRight", 0f, 0.5f);
        EngineHost.Seconds(0.3f);
        Assert.True(Quad.transform.forward.y < -0.2f);
        Assert.True(Controller_Board.pitch > 10f);
        // The horizon line shifts 7.5 units per degree of pitch; 12 degrees gives 90.
        Assert.Equal(Controller_Board.pitch * 7.5f, Find<Transform>("Horizon_Line").localPosition.y, 1);

        Drag("MobileJoystickRight", 0f, 0f);
        Quad.GetComponent<Quadcopter_Dynamics>().manual_reset();
        Drag("MobileJoystickLeft", 0.8f, -0.5f);
        EngineHost.Seconds(0.5f);
        Assert.True(Quad.transform.forward.x > 0.2f);
    }

    [Fact]
    public void Mode2ReversesThrustAtTheBottomOfTheThrottle()
    {
        FreeFlight(("Quad_Mode", 2));
        Drag("MobileJoystickLeft", 0f, -1f, lift: true);
        EngineHost.Seconds(0.1f);
        Assert.All(Quad.GetComponentsInChildren<Propeller_Thrust>(), p => Assert.True(p.thrust < -4f));
        // Free fall alone reaches about -0.98 m/s after 0.1 s (5 frames), so beating -1.47 m/s
        // shows that thrust pushes downward.
        Assert.True(Quadcopter_Dynamics.ver_vel < -9.81f * 0.1f * 1.5f);
    }

    [Fact]
    public void CrashCutsThrustAndTheQuadIsBackAtItsStartAfterTheResetTimeOrAtOnceOnTheResetButton()
    {
        FreeFlight();
        Drag("MobileJoystickLeft", 0f, 0.4f, lift: true);
        EngineHost.Seconds(1f);
        Vector3 start = Quad.GetComponent<GamePlay>().myStartPosition;

        Quad.SendMessage("OnCollisionEnter", new Collision());
        EngineHost.Frames(2);
        Assert.Equal(0, Propeller_Thrust.Collided);
        Assert.All(Quad.GetComponentsInChildren<Propeller_Thrust>(), p => Assert.True(p.thrust < 0.5f));
        Assert.Equal("Collided...!\n", Find<Text>("warning_text_T").text);
        // The quad must still be crashed after 225 frames and flying again 30 frames later, so the
        // automatic reset falls between 4.5 and 5.1 seconds after the crash.
        EngineHost.Seconds(4.5f);
        Assert.Equal(0, Propeller_Thrust.Collided);
        EngineHost.Seconds(0.6f);
        Assert.Equal(1, Propeller_Thrust.Collided);
        // The automatic reset puts the quad 0.3 above its start point.
        Assert.True((Quad.transform.position - (start + new Vector3(0f, 0.3f, 0f))).magnitude < 0.5f);

        EngineHost.Seconds(1f);
        Find<ui_scripts>("HUD").Reset_Quad();
        EngineHost.Frames(1);
        Assert.True((Quad.transform.position - start).magnitude < 0.5f);
        Assert.True(Quad.GetComponent<Rigidbody>().velocity.magnitude < 0.5f);
    }

    [Fact]
    public void ASlowTouchIsNoCrash()
    {
        FreeFlight();
        // A 4 m/s downward speed counts as a gentle touch, so Collided stays 1 with no frame run.
        Quad.GetComponent<Rigidbody>().velocity = new Vector3(0f, -4f, 0f);
        Quad.SendMessage("OnCollisionEnter", new Collision());
        Assert.Equal(1, Propeller_Thrust.Collided);
    }

    [Theory]
    [InlineData(1, "MobileJoystickRight", "MobileJoystickLeft")]
    [InlineData(2, "MobileJoystickLeft", "MobileJoystickRight")]
    [InlineData(3, "MobileJoystickRight", "MobileJoystickLeft")]
    [InlineData(4, "MobileJoystickLeft", "MobileJoystickRight")]
    public void ATouchDragFliesTheQuadInEachTouchLayout(int mode, string throttleStick, string otherStick)
    {
        FreeFlight(("TouchPadMode", mode));
        Drag(throttleStick, 0f, 0.4f, lift: true);
        Drag(otherStick, 0f, 0.5f, lift: true);
        EngineHost.Seconds(1f);
        Assert.True(Quad.transform.position.y > 2f);
        Assert.Equal(0f, Find<JoystickOnScreen>(otherStick).m_VerticalVirtualAxis);
        Assert.Equal(0.4f, Find<JoystickOnScreen>(throttleStick).m_VerticalVirtualAxis, 3);
    }

    [Fact]
    public void AThrottleStickSpringsBackWhenTheSpringIsOn()
    {
        FreeFlight(("Throttle_Spring", 0));
        Drag("MobileJoystickLeft", 2f, 0.4f, lift: false);
        // The drag of 2 is clamped to 1 on the horizontal axis.
        Assert.Equal(1f, Find<JoystickOnScreen>("MobileJoystickLeft").m_HorizontalVirtualAxis);
        Drag("MobileJoystickLeft", 0f, 0.4f, lift: true);
        Assert.Equal(0f, Find<JoystickOnScreen>("MobileJoystickLeft").m_VerticalVirtualAxis);
    }

    [Fact]
    public void APcAxisFliesTheQuadInMode0WithTheTouchSticksHidden()
    {
        FreeFlight(("TouchPadMode", 0));
        Assert.Null(GameObject.Find("MobileJoystickLeft"));
        // A negative Vertical axis is expected to climb.
        Input.SetAxis("Vertical", -0.6f);
        EngineHost.Seconds(1f);
        Assert.True(Quad.transform.position.y > 2f);
    }

    static float Signed(float angle) => angle > 180f ? angle - 360f : angle;
}
