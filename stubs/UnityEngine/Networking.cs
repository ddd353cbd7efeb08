// Stand-in for Unity's networking layer (UnityEngine.Networking), which can't be had here: a small
// working replacement on loopback sockets. Messages cross TCP as frames of [UInt16 length][UInt16
// type][body] and are read and handled on the main thread when NetworkManager's Update pumps them;
// NetworkDiscovery broadcasts over UDP to the loopback broadcast address 127.255.255.255.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine.Networking
{
    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }

        public virtual void Deserialize(NetworkReader reader) { }
    }

    public class NetworkWriter
    {
        MemoryStream stream = new MemoryStream();

        /// <summary>
        /// Seven bits a byte, lowest first; a set high bit says another byte follows.
        /// </summary>
        public void WritePackedUInt32(UInt32 value)
        {
            for (; value >= 0x80; value >>= 7)
                stream.WriteByte((byte)(value | 0x80));
            stream.WriteByte((byte)value);
        }

        public void Write(UInt16 value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
        }

        /// <summary>
        /// The UTF-8 byte count plus one as a UInt16, then the bytes; a null string is a lone 0.
        /// </summary>
        public void Write(string value)
        {
            byte[] bytes = value == null ? new byte[0] : Encoding.UTF8.GetBytes(value);
            Write((UInt16)(value == null ? 0 : bytes.Length + 1));
            stream.Write(bytes, 0, bytes.Length);
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }
    }

    public class NetworkReader
    {
        byte[] data;
        int position;

        public NetworkReader(byte[] data)
        {
            this.data = data;
        }

        public UInt32 ReadPackedUInt32()
        {
            UInt32 value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte part = data[position++];
                value |= (UInt32)(part & 0x7F) << shift;
                if (part < 0x80)
                    return value;
            }
        }

        public UInt16 ReadUInt16()
        {
            position += 2;
            return (UInt16)(data[position - 2] | data[position - 1] << 8);
        }

        public string ReadString()
        {
            int length = ReadUInt16() - 1;
            if (length < 0)
                return null;
            position += length;
            return Encoding.UTF8.GetString(data, position - length, length);
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    public class NetworkConnection
    {
        public int connectionId;
        Socket socket;
        List<byte> received = new List<byte>();
        Dictionary<short, NetworkMessageDelegate> handlers;

        internal NetworkConnection(int connectionId, Socket socket, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            this.connectionId = connectionId;
            this.socket = socket;
            this.handlers = handlers;
            NetworkTransport.sockets.Add(socket);
        }

        public bool isConnected { get { return socket != null && socket.Connected; } }

        /// <summary>
        /// Dropped, not queued, while the connection is not up.
        /// </summary>
        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected)
                return false;
            NetworkWriter body = new NetworkWriter();
            body.Write((UInt16)msgType);
            msg.Serialize(body);
            byte[] data = body.ToArray();
            NetworkWriter frame = new NetworkWriter();
            frame.Write((UInt16)data.Length);
            socket.Send(frame.ToArray().Concat(data).ToArray());
            return true;
        }

        /// <summary>
        /// Reads what has arrived and runs the registered handler of each whole message.
        /// </summary>
        internal void Receive()
        {
            try
            {
                while (isConnected && socket.Poll(0, SelectMode.SelectRead))
                {
                    byte[] chunk = new byte[4096];
                    int count = socket.Receive(chunk);
                    if (count == 0)
                        Disconnect();
                    received.AddRange(chunk.Take(count));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                socket = null;
            }
            while (received.Count >= 2 && received.Count >= 2 + (received[0] | received[1] << 8))
            {
                int length = received[0] | received[1] << 8;
                NetworkReader reader = new NetworkReader(received.Skip(2).Take(length).ToArray());
                received.RemoveRange(0, 2 + length);
                NetworkMessage msg = new NetworkMessage { msgType = (short)reader.ReadUInt16(), conn = this, reader = reader };
                if (handlers.TryGetValue(msg.msgType, out NetworkMessageDelegate handler))
                    handler(msg);
            }
        }

        /// <summary>
        /// Unread input is drained first, so the close doesn't reset what this side sent last.
        /// </summary>
        internal void Disconnect()
        {
            if (socket == null)
                return;
            if (socket.Connected && socket.Available > 0)
                socket.Receive(new byte[socket.Available]);
            socket.Close();
            socket = null;
        }
    }

    public static class NetworkServer
    {
        static TcpListener listener;
        static int lastConnectionId;
        static Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        public static List<NetworkConnection> connections = new List<NetworkConnection>();

        public static bool active { get { return listener != null; } }

        public static bool Listen(int port)
        {
            // This binds only the loopback address, unlike Unity's Listen, which accepts
            // connections from other machines. A port that is already taken throws from Start here
            // instead of giving false as Unity does.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            NetworkTransport.sockets.Add(listener.Server);
            return true;
        }

        public static void Shutdown()
        {
            listener.Stop();
            listener = null;
            connections.ForEach(c => c.Disconnect());
            connections.Clear();
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public static void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        public static bool SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            NetworkConnection conn = connections.Find(c => c.connectionId == connectionId);
            return conn != null && conn.Send(msgType, msg);
        }

        internal static void Update()
        {
            while (active && listener.Pending())
                connections.Add(new NetworkConnection(++lastConnectionId, listener.AcceptSocket(), handlers));
            foreach (NetworkConnection conn in connections.ToArray())
                conn.Receive();
        }
    }

    public class NetworkClient
    {
        /// <summary>
        /// Every client made; a stopped client stays here and is used again by the next start.
        /// </summary>
        public static List<NetworkClient> allClients = new List<NetworkClient>();

        Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        NetworkConnection connection;

        public NetworkClient()
        {
            allClients.Add(this);
        }

        public static bool active { get { return allClients.Exists(c => c.connection != null); } }

        public void Connect(string serverIp, int serverPort)
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            socket.ConnectAsync(serverIp, serverPort);
            // No Connect or Disconnect message ever reaches this client's handlers, while Unity
            // raises MsgType.Connect and MsgType.Disconnect. Until the socket finishes connecting,
            // Send returns false.
            connection = new NetworkConnection(0, socket, handlers);
        }

        public void Disconnect()
        {
            connection?.Disconnect();
            connection = null;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return connection != null && connection.Send(msgType, msg);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        internal void Update()
        {
            connection?.Receive();
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public NetworkClient client;

        public bool StartServer()
        {
            return NetworkServer.Listen(networkPort);
        }

        public NetworkClient StartClient()
        {
            client = client ?? new NetworkClient();
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopServer()
        {
            NetworkServer.Shutdown();
        }

        public void StopClient()
        {
            client?.Disconnect();
        }

        void Update()
        {
            NetworkServer.Update();
            client?.Update();
        }
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        public int broadcastPort = 47777;
        public int broadcastInterval = 1000;
        public string broadcastData = "HELLO";
        public bool running;
        bool isServer;
        UdpClient udp;
        byte[] message;
        DateTime nextBroadcast;

        public bool Initialize()
        {
            message = Encoding.UTF8.GetBytes(broadcastData);
            return true;
        }

        public bool StartAsServer()
        {
            udp = new UdpClient { EnableBroadcast = true };
            return Start(true);
        }

        /// <summary>
        /// Listens on the broadcast port beside any other listener on this machine.
        /// </summary>
        public bool StartAsClient()
        {
            udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, broadcastPort));
            return Start(false);
        }

        bool Start(bool server)
        {
            NetworkTransport.sockets.Add(udp);
            isServer = server;
            running = true;
            return true;
        }

        public void StopBroadcast()
        {
            udp.Dispose();
            running = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        void Update()
        {
            try
            {
                if (running && isServer && DateTime.Now >= nextBroadcast)
                {
                    udp.Send(message, message.Length, new IPEndPoint(IPAddress.Parse("127.255.255.255"), broadcastPort));
                    nextBroadcast = DateTime.Now.AddMilliseconds(broadcastInterval);
                }
                while (running && !isServer && udp.Available > 0)
                {
                    IPEndPoint from = null;
                    byte[] data = udp.Receive(ref from);
                    OnReceivedBroadcast(from.Address.ToString(), Encoding.UTF8.GetString(data));
                }
            }
            catch (ObjectDisposedException)
            {
                running = false;
            }
        }
    }

    /// <summary>
    /// Keeps every socket the layer opens; Shutdown closes those still open.
    /// </summary>
    public static class NetworkTransport
    {
        internal static List<IDisposable> sockets = new List<IDisposable>();

        public static void Init()
        {
            // This only forgets the sockets it has tracked. Unlike Unity's Init, it sets up
            // nothing and closes nothing.
            sockets.Clear();
        }

        public static void Shutdown()
        {
            sockets.ForEach(s => s.Dispose());
            sockets.Clear();
        }
    }
}
