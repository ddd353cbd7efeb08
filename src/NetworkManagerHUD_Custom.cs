/*
 * Runs the multiplayer connection as a per-frame state machine driven by static flags on
 * GameManager. Update first handles a pending close request, then either inspects server
 * connections once connected or keeps probing while connecting. Probing starts this side as server
 * plus broadcasting discovery, or as a discovery client that waits until MyNetworkDiscovery
 * records a broadcast and then connects to that sender's address. closeNetwork tears everything
 * down and clears the shared flags so a new session can start from scratch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NetworkManagerHUD_Custom : MonoBehaviour
{
    public NetworkDiscovery networkDiscovery;
    public NetworkManager networkManager;
    public Text multiDebugText;

    /// <summary>
    /// Counts Update calls, not seconds, so probing is paced by frame rate.
    /// </summary>
    private int probeNetworkTimer = 0;
    private int probeNetworkCounter = 0;


    void Start ()
    {
        // Starts with no received broadcast, so the first one heard after this is the one
        // MyNetworkDiscovery keeps.
        GameManager.g_NetworkConnectedFlag = false;        
        GameManager.g_RcvdBroadCastMsgFlag = false;        

        // Get NetworkManager Component before running game
        networkManager = GetComponent<NetworkManager>();
    }

  void Update()
  {
        // Closing runs before the state checks, and because closeNetwork clears the connecting and
        // connected flags, no probing happens in the same frame as a close.
        if (GameManager.g_NetworkCloseRequestFlag)
        {
            closeNetwork();
            GameManager.g_NetworkCloseRequestFlag = false;
        }

        if( GameManager.g_NetworkConnectedFlag )
        {
            checkClientConections();
        } else if( GameManager.g_NetworkConnectingFlag ) {
            probeNetwork();
        }

  }

    /// <summary>
    /// Walks NetworkServer.connections, skipping null slots, and counts the entries that report
    /// isConnected into a local total.
    /// </summary>
    private void checkClientConections()
    {
        int totalNumConn = 0;
        foreach(NetworkConnection conn in NetworkServer.connections)
        {
            if(conn != null)
            {
                if(conn.isConnected)
                {
                    totalNumConn++;
                }
            } 
        }
    }


    private void probeNetwork()
    {
        // With the check below, a step runs on every 60th call, which is about one second only at
        // 60 frames per second.
        probeNetworkTimer++;

        // 1秒に1回processを実行
        if (probeNetworkTimer % 60 == 0)
        {
            // The number of probe steps taken so far; it is only incremented here.
            probeNetworkCounter++;

            if (GameManager.g_ServerFlag)        // 自分がserver?
            {
                // 既に自分はserverになっている?
                if (NetworkServer.active)
                {
                    // DO NOTHING
                }
                else           // 自分はまだserverになっていない
                {
                    // Server discovery starts only when this tick starts the server; while
                    // NetworkServer.active stays true, later ticks do nothing.
                    networkManager.StartServer();
                    multiDebugLog("Start Server ...");

                    // broadcastも開始
                    if (!networkDiscovery.running)
                    {
                        networkDiscovery.Initialize();
                        networkDiscovery.StartAsServer();
                        multiDebugLog("Start networkDiscovery(Server) ...");
                    }
                }

            }
            else                            // 自分がclient
            {
                // 既に自分はclientになっている?
                if (NetworkClient.active)
                {
                    // DO NOTHING
                    return;
                }
                else                        // 自分はまだclientになっていない
                {
                    // client再接続する前に　Broadcastを確認する必要あり
                    if( !networkDiscovery.running )
                    {
                        // Discovery has to be initialised before StartAsClient, and the running
                        // check keeps this to one start per session.
                        networkDiscovery.Initialize();
                        networkDiscovery.StartAsClient();
                        multiDebugLog("Start networkDiscovery(Client) ...");
                    }
                    else
                    {
                        // Set by MyNetworkDiscovery on the first broadcast; until then each tick
                        // only keeps discovery listening.
                        if( GameManager.g_RcvdBroadCastMsgFlag )
                        {
                            multiDebugLog("Received Broadcast Msg, now StartClient ...");
                            // The broadcast sender's address becomes the connect target;
                            // StartClient is called again on later ticks as long as
                            // NetworkClient.active is still false.
                            networkManager.networkAddress = GameManager.g_RcvdBroadCastFromAddress;
                            networkManager.StartClient();
                        }
                    }
                }
            }
        }
    }

  // MULTI MODE 関連データの　Reset and 停止必要

    public void closeNetwork()
    {
        if (networkDiscovery.running)
        {
            networkDiscovery.StopBroadcast();
            multiDebugLog("Stop networkDiscovery ...");
        }

        if (NetworkServer.active)
        {
            networkManager.StopServer();
            multiDebugLog("Stop Server ...");
        }
        if (NetworkClient.active)
        {
            networkManager.StopClient();
            multiDebugLog("Stop Client ...");
        }

        // Shutting the transport down and initialising it again leaves it ready for a fresh server
        // or client start.
        NetworkTransport.Shutdown();
        NetworkTransport.Init();

        
        GameManager.g_NetworkConnectedFlag = false; 
        GameManager.g_NetworkConnectingFlag = false;
        // Cleared so MyNetworkDiscovery accepts the next broadcast and a client session probes
        // anew.
        GameManager.g_RcvdBroadCastMsgFlag = false;
        GameManager.regHandlerFlag = false;
        GameManager.g_connClientId = 999;
    }

    public void stopBroadcast()
    {
        if (networkDiscovery.running)
        {
            networkDiscovery.StopBroadcast();
            multiDebugLog("Stop Broadcast ...");
        }
    }

    public NetworkManager getManager()
    {
        return networkManager;
    }

    /// <summary>
    /// Every status line goes through here, so debug output can be redirected in one place.
    /// </summary>
    public void multiDebugLog(string log)
    {
        MonoBehaviour.print(log);
    }

}
