using UnityEngine;
using Xunit;

public class SoldierTests
{
    [Fact]
    public void CloseParachuteRpcClosesTheSoldiersParachute()
    {
        using (Scene s = new Scene())
        {
            GameObject soldier = GameObject.FindAny("Player2");
            GameObject parachute = soldier.transform.Find("Parachute").gameObject;
            parachute.SetActive(true);
            s.Run("rpc Player2 CloseParachute " + soldier.GetComponent<PhotonView>().viewID);
            Assert.False(parachute.activeSelf);
        }
    }
}
