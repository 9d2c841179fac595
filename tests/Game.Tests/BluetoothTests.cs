using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using UnityEngine;
using Xunit;

// Bluetooth duels: the test plays the other phone over the radio stand-in's loopback socket.
public class BluetoothTests : ServerTest
{

	// The other phone: one line per message, fields joined by \u0001.
	private sealed class Peer : IDisposable
	{
		private readonly TcpClient m_client;
		private readonly StreamWriter m_writer;
		private readonly ConcurrentQueue<string> m_received = new ConcurrentQueue<string>();
		public volatile bool Closed;

		public Peer(TcpClient a_client)
		{
			m_client = a_client;
			m_writer = new StreamWriter(a_client.GetStream()) { AutoFlush = true, NewLine = "\n" };
			StreamReader reader = new StreamReader(a_client.GetStream());
			new Thread(() =>
			{
				// The reader thread ends at end of stream or on an I/O error, and `Closed` tells
				// the test the other side hung up.
				try { for (string line; (line = reader.ReadLine()) != null;) m_received.Enqueue(BluetoothAndroid.Unescape(line)); }
				catch (IOException) { }
				Closed = true;
			}) { IsBackground = true }.Start();
		}

		public void Send(params string[] a_fields) => m_writer.WriteLine(BluetoothAndroid.Escape(string.Join("\u0001", a_fields)));
		public void Dispose() => m_client.Close();

		public string[] Read()
		{
			string message = null;
			// Waits for a message rather than failing at once, since the game sends from its own
			// frames and threads.
			Assert.True(Wait(() => !m_received.IsEmpty) && m_received.TryDequeue(out message), "nothing received");
			return message.Split('\u0001');
		}
	}

	private static TcpListener Listen(out int a_port)
	{
		// Port 0 lets the system pick a free loopback port.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		a_port = ((IPEndPoint)listener.LocalEndpoint).Port;
		return listener;
	}

	// This phone listens on a free port (returned) and finds "Phone 2", "Phone 3"… at the given
	// ports; the device selection page is shown.
	private static int Radio(params int[] a_peerPorts)
	{
		int port;
		// The listener is stopped at once so the game can bind the free port it found.
		Listen(out port).Stop();
		// Each peer is named by its position, so the first port is "Phone 2", and its address
		// carries the port after 127.0.0.1.
		BluetoothAndroid.Instance.Configure("Phone 1", port, a_peerPorts.Select((p, i) => new BTAndroidDevice { m_name = "Phone " + (i + 2), m_address = "127.0.0.1:" + p }).ToList());
		GUIManager.GotoMenu("BTSelection");
		Assert.True(Wait(() => BluetoothFight.Instance.GetListState() == BTFIGHT_LISTSTATE_t.DONE));
		return port;
	}

	private static void Press(params string[] a_texts)
	{
		foreach (string text in a_texts)
		{
			Assert.True(Wait(() => GUIRecord.Shows(text)));
			GUIRecord.Tap(text);
			// The screen is settled after each tap so the next button searched for belongs to the
			// page the tap led to.
			Engine.Frames(Host.SETTLE_FRAMES);
		}
	}

	// Both phones ask for and send their chicken: the other's (Pepite, id 12) becomes the opponent.
	private static Peer Exchange(Peer a_peer)
	{
		// This phone asks first; only after answering the request does the test send its own.
		Assert.Equal("GetYourInfo", a_peer.Read()[0]);
		a_peer.Send("GetYourInfo");
		string[] info = a_peer.Read();
		Assert.Equal("MyInfo", info[0]);
		Assert.Contains("Roxy", info[1]);
		StringBuilder xml = new StringBuilder("<root>");
		using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
			ChickenManager.Instance.m_chickens[1].generateXML(writer, -1);
		a_peer.Send("MyInfo", xml + "</root>");
		Assert.True(Wait(() => MEMenu.pageActive.name == "ChickenBTChallenge"));
		Assert.Equal(12, ChickenManager.Instance.Opponent.m_stats[ChickenStat.id]);
		Assert.False(PopupManager.instance.IsOpen(PopupManager.LOADING));
		return a_peer;
	}

	// The fight is played; this phone saved Roxy's own result against Pepite (level 3), as signing in again reads it.
	private static void FightIsPlayed(XmlDocument a_fight)
	{
		ChickenManager manager = ChickenManager.Instance;
		// Id 11 is this phone's player, as checked below; winner 11 means Roxy won.
		bool won = a_fight.DocumentElement.GetAttribute("winner") == "11";
		// Expected values are taken before the fight: a win adds 80 feathers and 35 evaluation, a
		// loss 10 and 8.
		int[] saved = { manager.m_feathers + (won ? 80 : 10), manager.CurrentChicken.m_stats[ChickenStat.evaluation] + (won ? 35 : 8) };
		Assert.True(Wait(() => Screen() is MenuFightingPage && ChickenFight.Instance.m_playing));
		// The fight gets up to 20000 frames to finish.
		Assert.True(Engine.FramesUntil(() => !ChickenFight.Instance.m_playing, 20000));
		Assert.Equal(11, ChickenFight.Instance.m_player.m_stats[ChickenStat.id]);
		// Signing in again checks that the reward was saved, not only held in memory.
		SignInAgain();
		Assert.Equal(saved, new[] { manager.m_feathers, manager.CurrentChicken.m_stats[ChickenStat.evaluation] });
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFailedConnectionThenConnectingAndChallengingTheOtherPhoneToADeathFight()
	{
		SignIn();
		int closed, port;
		// The port is freed at once, so connecting to "Phone 2" is refused and shows an error
		// popup while staying on selection.
		Listen(out closed).Stop();
		TcpListener phone3 = Listen(out port);
		Radio(closed, port);
		Press("Phone 2 (127.0.0.1:" + closed + ")", "Connect");
		Assert.True(Wait(() => PopupTitle() == UTextManager.GetText("txt__Error")));
		Assert.Equal("BTSelection", MEMenu.pageActive.name);

		Press("Phone 3 (127.0.0.1:" + port + ")", "Connect");
		using Peer peer = Exchange(new Peer(phone3.AcceptTcpClient()));
		phone3.Stop();

		Press("Death fight");
		Assert.Equal("deathFight", peer.Read()[0]);
		// The loading popup waits for the peer's answer and is shown to close on `cancelFight`.
		Assert.True(PopupManager.instance.IsOpen(PopupManager.LOADING));
		peer.Send("cancelFight");
		Assert.True(Wait(() => !PopupManager.instance.IsOpen(PopupManager.LOADING)));

		Press("Death fight");
		Assert.Equal("deathFight", peer.Read()[0]);
		peer.Send("acceptFight");
		string[] sent = peer.Read();
		Assert.Equal("sendFight", sent[0]);
		// After `acceptFight` this phone generates the fight and sends it as XML, so the peer
		// reads "sendFight".
		XmlDocument fight = MEData.LoadXML(sent[1]);
		Assert.Equal("THREE_FIGHTS", fight.DocumentElement.GetAttribute("type"));
		FightIsPlayed(fight);
		Assert.False(PopupManager.instance.IsOpen(PopupManager.LOADING));
		// Each `action` element of the sent fight is matched by one played action.
		Assert.Equal(fight.DocumentElement.SelectNodes("action").Count, ChickenFight.Instance.m_actions.Count);
	}

	[Fact]
	public void TheOtherPhoneConnectsAndChallengesThisOneRefusesAcceptsThenDisconnects()
	{
		SignIn();
		TcpClient client = new TcpClient();
		// `Radio` returns this phone's listening port, which the peer connects to.
		client.Connect(IPAddress.Loopback, Radio());
		using Peer peer = Exchange(new Peer(client));

		peer.Send("friendFight");
		Assert.True(Wait(() => GUIRecord.Shows("Challenge pending")));
		Press("Refuse");
		Assert.Equal("cancelFight", peer.Read()[0]);
		Assert.False(GUIRecord.Shows("Challenge pending"));

		peer.Send("friendFight");
		Assert.True(Wait(() => GUIRecord.Shows("Challenge pending")));
		Press("Accept");
		Assert.Equal("acceptFight", peer.Read()[0]);
		// When the other phone challenges, the fight comes from the peer, generated here with the
		// opponent first and as a single fight.
		XmlDocument fight = ChickenFight.Instance.GenerateFight(ChickenManager.Instance.Opponent, ChickenManager.Instance.CurrentChicken, true, FightType.ONE_FIGHT);
		peer.Send("sendFight", MEData.GetXMLAsString(fight));
		FightIsPlayed(fight);

		GUIManager.GotoMenu("ChickenBTChallenge");
		Press("Cancel and disconnect");
		// Cancelling from the challenge page closes the socket, seen by the peer's reader, and
		// returns to device selection.
		Assert.True(Wait(() => peer.Closed));
		Assert.True(Wait(() => MEMenu.pageActive.name == "BTSelection"));
	}
}
