/*
 * Puts Player2 into each vehicle by RPC, then has Player1 stand at the given spot and press K. The
 * vehicle must keep its place and its driver. Destroying that driver must then clear the seat and
 * send ResetVehicle.
 */
using UnityEngine;
using Xunit;

public class VehicleTests
{
    /// <summary>
    /// Tries TankDriver, then PlaneDriver, and otherwise reads TurrentDriver with no check.
    /// </summary>
    static GameObject Driver(GameObject vehicle)
    {
        if (vehicle.GetComponent<TankDriver>()) return vehicle.GetComponent<TankDriver>().driver;
        if (vehicle.GetComponent<PlaneDriver>()) return vehicle.GetComponent<PlaneDriver>().driver;
        return vehicle.GetComponent<TurrentDriver>().driver;
    }

    [Theory]
    [InlineData("Tank", "0 0 7")]
    [InlineData("Plane", "20 0 -4")]
    [InlineData("Turret", "-20 0 -4")]
    public void AVehicleWithADriverCannotBeBoardedAndIsResetWhenTheDriverIsGone(string name, string facing)
    {
        using (Scene s = Scene.Joined())
        {
            GameObject vehicle = GameObject.Find(name), other = GameObject.Find("Player2");
            Vector3 place = vehicle.transform.position;
            // Player1 is placed only after a one-second wait, and K is pressed once Player1 is in
            // place.
            s.Run("rpc " + name + " EnterVehicle " + other.GetComponent<PhotonView>().viewID + " 2", "wait 1", "place Player1 " + facing, "wait 0.1", "key K");
            Assert.Equal(place, vehicle.transform.position);
            Assert.False(other.transform.Find("son").gameObject.activeSelf);
            Assert.True(CFInput.ctrl.GetZone("Drive").disabled);
            Assert.Equal(other, Driver(vehicle));
            Object.Destroy(other);
            // The short wait lets the destroy take effect before the seat is read.
            s.Run("wait 0.1");
            Assert.Null(Driver(vehicle));
            Assert.Contains(name + ".ResetVehicle", PhotonNetwork.sent);
        }
    }
}
