using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Client;
using ServerSocket;

/// <summary>
/// The client's link to the game server: connects on a background thread, reads and decodes the
/// server's replies there, and hands everything to the main thread (the connect result in Update,
/// the replies in ProcessToc, which the login states call each frame).
/// </summary>
public class NetAppLayer : SingletonMonoBehaviour<NetAppLayer>
{
    private static Dictionary<Type, TocHandle> _tocHandles = new Dictionary<Type, TocHandle>();

    private ConnectDelegate _connectBack;
    private ExceptionDelegate _exceptionBack;

    private TcpClient _client;
    private NetworkStream _stream;
    private bool _connected;
    private bool _isReconnect;
    private bool _isActiveClose;

    private readonly object _lock = new object();
    private List<Action> _mainActions = new List<Action>();
    private List<object> _tocs = new List<object>();

    /// <summary>
    /// A model's handler for one reply type; a later registration of the same type replaces it.
    /// </summary>
    public static void AddTocHandle(Type type, TocHandle handle)
    {
        _tocHandles[type] = handle;
    }

    public void SetConnectBack(ConnectDelegate back)
    {
        _connectBack = back;
    }

    public void SetExceptionConnectBack(ExceptionDelegate back)
    {
        _exceptionBack = back;
    }

    /// <summary>
    /// Connecting while a link is still open makes this a reconnect: the old link is dropped.
    /// The result reaches the connect callback on the main thread.
    /// </summary>
    public void ConnectServer(string host, int port)
    {
        _isReconnect = _connected;
        CloseSocket();
        _isActiveClose = false;
        TcpClient client = new TcpClient();
        _client = client;
        Thread thread = new Thread(() => Run(client, host, port));
        thread.IsBackground = true;
        thread.Start();
    }

    public bool IsConnected()
    {
        return _connected;
    }

    public bool IsReconnect()
    {
        return _isReconnect;
    }

    /// <summary>
    /// True when the last open link was closed on purpose with Close(true).
    /// </summary>
    public bool IsActiveClose()
    {
        return _isActiveClose;
    }

    public void SendTos(BaseToSC tos)
    {
        if (!_connected)
        {
            Log.Warn("NetAppLayer 未连接，丢弃 " + tos.GetType().Name);
            return;
        }
        byte[] bytes = MessageCodec.Encode(tos);
        try
        {
            _stream.Write(bytes, 0, bytes.Length);
        }
        catch (Exception e)
        {
            Log.Warn("NetAppLayer send " + tos.GetType().Name + ": " + e.Message);
            OnLinkLost(_client);
        }
    }

    /// <summary>
    /// Takes the replies that have arrived, hands each to the handler registered for its type and
    /// returns them. A failed reply's reason is shown as a tip.
    /// </summary>
    public List<object> ProcessToc()
    {
        List<object> tocs;
        lock (_lock)
        {
            tocs = _tocs;
            _tocs = new List<object>();
        }
        for (int i = 0; i < tocs.Count; i++)
        {
            object toc = tocs[i];
            ShowReason(toc);
            TocHandle handle;
            if (_tocHandles.TryGetValue(toc.GetType(), out handle))
            {
                handle(toc);
            }
        }
        return tocs;
    }

    /// <summary>
    /// isActive marks a close the player asked for (e.g. back from role creation), so no reconnect
    /// prompt follows it.
    /// </summary>
    public void Close(bool isActive)
    {
        if (_client != null)
        {
            _isActiveClose = isActive;
        }
        CloseSocket();
    }

    private void Update()
    {
        List<Action> actions;
        lock (_lock)
        {
            actions = _mainActions;
            _mainActions = new List<Action>();
        }
        for (int i = 0; i < actions.Count; i++)
        {
            actions[i]();
        }
    }

    private void CloseSocket()
    {
        TcpClient client = _client;
        _client = null;
        _stream = null;
        _connected = false;
        if (client != null)
        {
            client.Close();
        }
        lock (_lock)
        {
            _mainActions.Clear();
            _tocs.Clear();
        }
    }

    private void RunOnMain(TcpClient client, Action action)
    {
        lock (_lock)
        {
            if (client == _client)
            {
                _mainActions.Add(action);
            }
        }
    }

    /// <summary>
    /// The background thread of one link: connect, then read and decode until the link ends.
    /// </summary>
    private void Run(TcpClient client, string host, int port)
    {
        NetworkStream stream;
        try
        {
            client.Connect(host, port);
            client.NoDelay = true;
            stream = client.GetStream();
        }
        catch (Exception e)
        {
            RunOnMain(client, () =>
            {
                Log.Debug("NetAppLayer connect " + host + ":" + port + " failed: " + e.Message);
                CloseSocket();
                if (_connectBack != null)
                {
                    _connectBack(false);
                }
            });
            return;
        }
        RunOnMain(client, () =>
        {
            _stream = stream;
            _connected = true;
            if (_connectBack != null)
            {
                _connectBack(true);
            }
        });
        try
        {
            new PacketReader(true).ReadAll(stream, toc =>
            {
                lock (_lock)
                {
                    if (client == _client)
                    {
                        _tocs.Add(toc);
                    }
                }
            });
        }
        catch (System.IO.InvalidDataException e)
        {
            RunOnMain(client, () =>
            {
                Log.Error("NetAppLayer 数据异常: " + e.Message);
                Singleton<LoginManager>.Instance.IsDataExption = true;
                OnLinkLost(client);
            });
            return;
        }
        catch (Exception)
        {
        }
        RunOnMain(client, () => OnLinkLost(client));
    }

    /// <summary>
    /// The link ended without Close: it counts as not connected and the exception callback runs.
    /// </summary>
    private void OnLinkLost(TcpClient client)
    {
        if (client != _client || !_connected)
        {
            return;
        }
        Log.Debug("NetAppLayer 连接断开");
        _connected = false;
        if (_exceptionBack != null)
        {
            _exceptionBack();
        }
    }

    private static void ShowReason(object toc)
    {
        FieldInfo succ = toc.GetType().GetField("succ");
        FieldInfo reason = toc.GetType().GetField("reason");
        if (succ == null || reason == null || (bool)succ.GetValue(toc))
        {
            return;
        }
        p_msg msg = reason.GetValue(toc) as p_msg;
        if (msg != null && !string.IsNullOrEmpty(msg.msg) && SingletonMonoBehaviour<TipManager>.Exists)
        {
            SingletonMonoBehaviour<TipManager>.Instance.ShowTip(msg.msg, ColorEnum.White, true);
        }
    }
}
