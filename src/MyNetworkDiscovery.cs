/*
 * Accepts only the first discovery broadcast after the shared received flag is cleared, and stores
 * its sender address and payload in GameManager's static fields.
 */
using UnityEngine;
using UnityEngine.Networking;


public class MyNetworkDiscovery : NetworkDiscovery
{
    public MyNetworkDiscovery() {}

    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        // Later broadcasts are ignored until other code (closeNetwork, for one) sets the flag back
        // to false.
        if(!GameManager.g_RcvdBroadCastMsgFlag)
        {
          base.OnReceivedBroadcast(fromAddress, data);
          GameManager.g_RcvdBroadCastMsgFlag = true;
          GameManager.g_RcvdBroadCastFromAddress = fromAddress;
          GameManager.g_RcvdBroadCastData = data;
        }
    }
}
