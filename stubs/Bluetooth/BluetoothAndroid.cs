// Stand-in for the Android Bluetooth radio and its Unity plugin, which do not run here: two game
// processes on this machine talk over a loopback TCP socket (127.0.0.1 only). startServer listens on
// the configured port, searchDevices lists the configured peers, connectToServer connects to one;
// a message is one line (newlines escaped). What the radio reports (messages, connections, errors)
// is raised on the main thread, from this component's Update, as the plugin's callbacks are.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class BluetoothAndroid : MonoBehaviour
{
	private static BluetoothAndroid s_instance;

	public event Action onInitialization;
	public event Action<string> onMessageReceived;
	public event Action<List<BTAndroidDevice>> onDeviceListReceived;
	public event Action<BTAndroidDevice> onConnection;
	public event Action<string> onConnectionError;
	public event Action<bool> onPendingConnection;
	public event Action<bool> onScanModeChanged;

	private string m_name = "Phone";
	private int m_port;
	private List<BTAndroidDevice> m_peers = new List<BTAndroidDevice>();
	private readonly ConcurrentQueue<Action> m_events = new ConcurrentQueue<Action>();
	private readonly object m_lock = new object();
	private TcpListener m_listener;
	private TcpClient m_client;
	private StreamWriter m_writer;

	// The radio of this phone, on its own GameObject made at first use.
	public static BluetoothAndroid Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new GameObject("BluetoothAndroid").AddComponent<BluetoothAndroid>();
			return s_instance;
		}
	}

	// This phone's name, the port it listens on, the phones searchDevices finds (address "host:port").
	public void Configure(string a_name, int a_port, List<BTAndroidDevice> a_peers)
	{
		m_name = a_name;
		m_port = a_port;
		m_peers = new List<BTAndroidDevice>(a_peers);
	}

	public void init()
	{
		Raise(() => onInitialization?.Invoke());
	}

	public void setDiscovereable()
	{
		Raise(() => onScanModeChanged?.Invoke(true));
	}

	public void searchDevices()
	{
		List<BTAndroidDevice> found = new List<BTAndroidDevice>(m_peers);
		Raise(() => onDeviceListReceived?.Invoke(found));
	}

	// Waits for a peer's connection on 127.0.0.1:<port> (once; one connection at a time).
	public void startServer()
	{
		if (m_listener != null)
			return;
		try
		{
			m_listener = new TcpListener(IPAddress.Loopback, m_port);
			m_listener.Start();
			Debug.Log("[BluetoothAndroid] " + m_name + " waits for connections on 127.0.0.1:" + m_port);
		}
		catch (SocketException e)
		{
			m_listener = null;
			Raise(() => onConnectionError?.Invoke(e.Message));
			return;
		}
		TcpListener listener = m_listener;
		new Thread(() =>
		{
			while (true)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				if (m_client != null)
				{
					client.Close();
					continue;
				}
				Raise(() => onPendingConnection?.Invoke(true));
				string address = client.Client.RemoteEndPoint.ToString();
				Connected(client, new BTAndroidDevice { m_name = address, m_address = address });
			}
		}) { IsBackground = true }.Start();
	}

	public void connectToServer(int a_deviceIndex)
	{
		BTAndroidDevice device = a_deviceIndex >= 0 && a_deviceIndex < m_peers.Count ? m_peers[a_deviceIndex] : null;
		Raise(() => onPendingConnection?.Invoke(false));
		new Thread(() =>
		{
			TcpClient client = new TcpClient();
			try
			{
				string[] hostPort = device.m_address.Split(':');
				IPAddress host = IPAddress.Parse(hostPort[0]);
				if (!IPAddress.IsLoopback(host))
					throw new IOException("only this machine's phones (127.0.0.1) can be reached");
				client.Connect(host, int.Parse(hostPort[1]));
			}
			catch (Exception e)
			{
				client.Close();
				Raise(() => onConnectionError?.Invoke(e.Message));
				return;
			}
			Connected(client, device);
		}) { IsBackground = true }.Start();
	}

	public void sendMessage(string a_message)
	{
		lock (m_lock)
		{
			try { m_writer?.WriteLine(Escape(a_message)); }
			catch (Exception e) { Debug.LogWarning("[BluetoothAndroid] not sent: " + e.Message); }
		}
	}

	// Closes the connection: the link is lost on both ends.
	public void disconnect()
	{
		Close();
	}

	// One message per line: backslashes, newlines and returns escaped.
	public static string Escape(string a_message)
	{
		return a_message.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
	}

	public static string Unescape(string a_line)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < a_line.Length; i++)
		{
			char c = a_line[i];
			if (c == '\\' && i + 1 < a_line.Length)
			{
				c = a_line[++i];
				c = c == 'n' ? '\n' : c == 'r' ? '\r' : c;
			}
			text.Append(c);
		}
		return text.ToString();
	}

	// The link is up: reports it, reads the peer's messages, then reports the lost link (either end
	// closed it).
	private void Connected(TcpClient a_client, BTAndroidDevice a_device)
	{
		lock (m_lock)
		{
			m_client = a_client;
			m_writer = new StreamWriter(a_client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
		}
		Raise(() => onConnection?.Invoke(a_device));
		try
		{
			StreamReader reader = new StreamReader(a_client.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string message = Unescape(line);
				Raise(() => onMessageReceived?.Invoke(message));
			}
		}
		catch (Exception)
		{
		}
		lock (m_lock)
		{
			if (m_client == a_client)
				Close();
		}
		Raise(() => onConnectionError?.Invoke("Device connection was lost"));
	}

	private void Close()
	{
		lock (m_lock)
		{
			m_client?.Close();
			m_client = null;
			m_writer = null;
		}
	}

	private void Raise(Action a_event)
	{
		m_events.Enqueue(a_event);
	}

	void Update()
	{
		Action raised;
		while (m_events.TryDequeue(out raised))
			raised();
	}

	void OnDestroy()
	{
		m_listener?.Stop();
		m_listener = null;
		Close();
	}
}
