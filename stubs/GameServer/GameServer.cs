// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that holds players, chickens,
// friends, invitations, gifts, tournaments and packs in memory, seeded from seed.xml beside it, and
// answers the requests the game's HttpRequests sends. Every request is a POST to <url><action> with
// form fields; a reply is 200 text/plain, a refused request 400 with a short reason.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public partial class GameServer
{
	const string S1 = "\u0001", S2 = "\u0002", S3 = "\u0003";

	readonly HttpListener m_listener = new HttpListener();
	// The server's own copy of the seed: everything it holds and keeps lives in this tree.
	readonly XElement m_db;
	readonly DateTime m_startTime = DateTime.UtcNow;
	readonly Dictionary<string, Func<XElement, Dictionary<string, string>, string>> m_actions;
	bool m_verbose;

	public string Url { get; private set; }

	public static void Main(string[] args)
	{
		int port = 0;
		if (args.Length < 1 || !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: GameServer <port>");
			Environment.Exit(2);
		}
		GameServer server = Start(port);
		server.m_verbose = true;
		Console.WriteLine("listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Starts a server with a fresh copy of the seed; port 0 picks a free port.</summary>
	public static GameServer Start(int port)
	{
		GameServer server = new GameServer();
		server.Listen(port != 0 ? port : FreePort());
		return server;
	}

	public void Stop()
	{
		try
		{
			m_listener.Stop();
			m_listener.Close();
		}
		catch (ObjectDisposedException)
		{
		}
	}

	GameServer()
	{
		m_db = XElement.Load(Path.Combine(AppContext.BaseDirectory, "seed.xml"));
		m_actions = new Dictionary<string, Func<XElement, Dictionary<string, string>, string>>
		{
			["login"] = (me, f) => Login(f),
			["getPacks"] = (me, f) => GetPacks(),
			["getChickens"] = (me, f) => Root(me.Elements("chicken")),
			["saveProfile"] = SaveProfile,
			["getInventory"] = (me, f) => Root(Inventory(me).Elements("accessory")),
			["getNormalFriendsChickens"] = (me, f) => string.Join(S3, Friends(me).Select(p => Join(Uid(p), Nick(p), Root(p.Elements("chicken"))))),
			["getFBFriendsChickens"] = (me, f) => GetFBFriendsChickens(f),
			["AssociateAuthFB"] = AssociateAuthFB,
			["getInvitations"] = (me, f) => InvitationList(me, "to", "from"),
			["getSendedInvitations"] = (me, f) => InvitationList(me, "from", "to"),
			["answerInvitations"] = AnswerInvitations,
			["inviteFriend"] = InviteFriend,
			["cancelInvitations"] = CancelInvitations,
			["removeFriend"] = RemoveFriend,
			["giveGiftToFriend"] = GiveGiftToFriend,
			["fight"] = (me, f) => FriendFight(me, f, 1),
			["deathFight"] = (me, f) => FriendFight(me, f, 3),
			["getTournament"] = GetTournament,
			["quitTournament"] = QuitTournament,
			["getLastTournamentFight"] = GetLastTournamentFight,
		};
		InitTournaments();
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	void Listen(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		m_listener.Prefixes.Add(Url);
		m_listener.Start();
		new Thread(Loop) { IsBackground = true, Name = "GameServer " + port }.Start();
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = m_listener.GetContext();
			}
			catch (Exception)
			{
				return; // stopped
			}
			ThreadPool.QueueUserWorkItem(_ => Answer(context));
		}
	}

	void Answer(HttpListenerContext a_context)
	{
		string action = a_context.Request.Url.AbsolutePath.Trim('/');
		int status = 200;
		string reply;
		try
		{
			string body;
			using (StreamReader reader = new StreamReader(a_context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			lock (m_db)
				reply = Handle(action, ParseForm(body));
		}
		catch (Refused e)
		{
			status = 400;
			reply = e.Message;
		}
		catch (Exception e)
		{
			status = 500;
			reply = e.GetType().Name + ": " + e.Message;
		}
		if (m_verbose)
			Console.Error.WriteLine(action + " -> " + status + (status == 200 ? "" : " " + reply));
		try
		{
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			a_context.Response.StatusCode = status;
			a_context.Response.ContentType = "text/plain; charset=utf-8";
			a_context.Response.ContentLength64 = bytes.Length;
			a_context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			a_context.Response.Close();
		}
		catch (Exception)
		{
			// The client went away.
		}
	}

	static Dictionary<string, string> ParseForm(string a_body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in a_body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	string Handle(string a_action, Dictionary<string, string> a_form)
	{
		XElement me = a_action == "login" || a_action == "getPacks" ? null : Player(Field(a_form, "uid"));
		return m_actions[a_action](me, a_form);
	}

	// ---- helpers over the data ----

	class Refused : Exception
	{
		public Refused(string a_reason) : base(a_reason) { }
	}

	static string Field(Dictionary<string, string> a_form, string a_name) => a_form[a_name].Trim();

	static int IntField(Dictionary<string, string> a_form, string a_name) => int.Parse(Field(a_form, a_name), CultureInfo.InvariantCulture);

	static int Int(XElement a_element, string a_attribute)
	{
		int.TryParse((string)a_element.Attribute(a_attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
		return value;
	}

	static string Join(params string[] a_fields) => string.Join(S2, a_fields);
	static string Root(IEnumerable<XElement> a_elements) => new XElement("root", a_elements).ToString(SaveOptions.DisableFormatting);
	static string Uid(XElement a_player) => (string)a_player.Attribute("uid");
	static string Nick(XElement a_player) => (string)a_player.Attribute("nickname") ?? "";
	static string Fid(XElement a_player) => (string)a_player.Attribute("fid") ?? "-1";

	IEnumerable<XElement> Players => m_db.Elements("player");

	XElement Player(string a_uid) => Players.First(p => Uid(p) == a_uid);

	static XElement Chicken(XElement a_player, int a_id) =>
		a_player.Elements("chicken").FirstOrDefault(c => Int(c, "id") == a_id);

	static XElement Inventory(XElement a_player)
	{
		XElement inventory = a_player.Element("inventory");
		if (inventory == null)
			a_player.Add(inventory = new XElement("inventory"));
		return inventory;
	}

	// Friendships and invitations are <friendship a b/> and <invitation from to/> under the root.
	XElement Friendship(XElement a_one, XElement a_other) =>
		m_db.Elements("friendship").FirstOrDefault(f =>
			((string)f.Attribute("a") == Uid(a_one) && (string)f.Attribute("b") == Uid(a_other)) ||
			((string)f.Attribute("a") == Uid(a_other) && (string)f.Attribute("b") == Uid(a_one)));

	IEnumerable<XElement> Friends(XElement a_player) =>
		m_db.Elements("friendship")
			.Select(f => (string)f.Attribute("a") == Uid(a_player) ? (string)f.Attribute("b") : (string)f.Attribute("b") == Uid(a_player) ? (string)f.Attribute("a") : null)
			.Where(uid => uid != null)
			.Select(Player);

	XElement Invitation(XElement a_from, XElement a_to) =>
		m_db.Elements("invitation").FirstOrDefault(i => (string)i.Attribute("from") == Uid(a_from) && (string)i.Attribute("to") == Uid(a_to));

	XElement Friend(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement friend = Player(Field(a_form, "friend"));
		if (Friendship(a_me, friend) == null)
			throw new Refused("not a friend: " + Uid(friend));
		return friend;
	}

	// ---- actions ----

	string Login(Dictionary<string, string> a_form)
	{
		string device = Field(a_form, "device");
		XElement player = Players.FirstOrDefault(p => device.Length > 0 && (string)p.Attribute("device") == device)
			?? throw new Refused("unknown device " + device);
		return Join(Uid(player), Nick(player), Int(player, "feathers").ToString(), Int(player, "eggs").ToString(), Fid(player));
	}

	string GetPacks() =>
		string.Join(S1, m_db.Elements("pack").Select(p => Join((string)p.Attribute("webId"), (string)p.Attribute("storeId"),
			(string)p.Attribute("realPrice"), Int(p, "featherPrice").ToString(), Int(p, "eggPrice").ToString())));

	string SaveProfile(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement chicken = XElement.Parse(Field(a_form, "chicken"));
		Chicken(a_me, Int(chicken, "id")).ReplaceWith(chicken);
		a_me.SetAttributeValue("feathers", IntField(a_form, "feathers"));
		a_me.SetAttributeValue("eggs", IntField(a_form, "eggs"));
		return "ok";
	}

	string GetFBFriendsChickens(Dictionary<string, string> a_form)
	{
		IEnumerable<string> fids = Field(a_form, "fids").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		return string.Join(S3, fids.Select(fid =>
		{
			XElement player = Players.FirstOrDefault(p => Fid(p) == fid);
			if (player != null)
				return Join(fid, Uid(player), Nick(player), Root(player.Elements("chicken")));
			XElement user = m_db.Elements("facebookUser").FirstOrDefault(u => (string)u.Attribute("fid") == fid);
			return Join(fid, "", user != null ? (string)user.Attribute("name") : fid, "");
		}));
	}

	string AssociateAuthFB(XElement a_me, Dictionary<string, string> a_form)
	{
		string fid = Field(a_form, "fid");
		XElement other = Players.FirstOrDefault(p => p != a_me && Fid(p) == fid);
		if (other != null)
			throw new Refused("Facebook id " + fid + " is linked to another player");
		a_me.SetAttributeValue("fid", fid);
		return "ok";
	}

	// The players on the other side of my invitations: a_mySide is "to" for the invitations I got.
	string InvitationList(XElement a_me, string a_mySide, string a_otherSide) =>
		string.Join(S3, m_db.Elements("invitation").Where(i => (string)i.Attribute(a_mySide) == Uid(a_me))
			.Select(i => Player((string)i.Attribute(a_otherSide))).Select(p => Join(Uid(p), Nick(p))));

	string AnswerInvitations(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement inviter = Player(Field(a_form, "friend"));
		XElement invitation = Invitation(inviter, a_me) ?? throw new Refused("no invitation from " + Uid(inviter));
		invitation.Remove();
		Invitation(a_me, inviter)?.Remove();
		if (Field(a_form, "accept") == "1" && Friendship(a_me, inviter) == null)
			m_db.Add(new XElement("friendship", new XAttribute("a", Uid(inviter)), new XAttribute("b", Uid(a_me))));
		return "ok";
	}

	string InviteFriend(XElement a_me, Dictionary<string, string> a_form)
	{
		string nickname = Field(a_form, "nickname");
		XElement invited = Players.FirstOrDefault(p => nickname.Length > 0 && string.Equals(Nick(p), nickname, StringComparison.OrdinalIgnoreCase))
			?? throw new Refused("unknown nickname " + nickname);
		if (invited == a_me)
			throw new Refused("cannot invite oneself");
		if (Friendship(a_me, invited) != null)
			throw new Refused(Nick(invited) + " is already a friend");
		if (Invitation(a_me, invited) == null)
			m_db.Add(new XElement("invitation", new XAttribute("from", Uid(a_me)), new XAttribute("to", Uid(invited))));
		return "ok";
	}

	string CancelInvitations(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement invited = Player(Field(a_form, "friend"));
		XElement invitation = Invitation(a_me, invited) ?? throw new Refused("no invitation to " + Uid(invited));
		invitation.Remove();
		return "ok";
	}

	string RemoveFriend(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement friend = Player(Field(a_form, "friend"));
		XElement friendship = Friendship(a_me, friend) ?? throw new Refused("not a friend: " + Uid(friend));
		friendship.Remove();
		return "ok";
	}

	string GiveGiftToFriend(XElement a_me, Dictionary<string, string> a_form)
	{
		XElement friend = Friend(a_me, a_form);
		int id = IntField(a_form, "accessory");
		XElement accessory = Inventory(a_me).Elements("accessory").FirstOrDefault(a => Int(a, "id") == id)
			?? throw new Refused("accessory " + id + " is not in the inventory");
		accessory.Remove();
		Inventory(friend).Add(accessory);
		return "ok";
	}

	string FriendFight(XElement a_me, Dictionary<string, string> a_form, int a_rounds)
	{
		XElement mine = Chicken(a_me, IntField(a_form, "myChicken"));
		XElement theirs = Chicken(Friend(a_me, a_form), IntField(a_form, "friendChicken"));
		// The weapons the player picked: each must be a weapon he owns (worn by the chicken or in
		// his inventory); one is used per round, in turn.
		List<XElement> weapons = new List<XElement>();
		foreach (int id in Field(a_form, "weapons").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
		{
			XElement weapon = mine.Elements("accessory").Concat(Inventory(a_me).Elements("accessory"))
				.FirstOrDefault(a => Int(a, "id") == id && Int(a, "type") == 0) ?? throw new Refused("weapon " + id + " is not owned");
			weapons.Add(weapon);
		}
		int fatigue = Int(mine, "fatigue");
		if (fatigue >= 100)
			return "not_enough_energy";
		mine.SetAttributeValue("fatigue", Math.Min(100, fatigue + 20));
		return Fight.Compute(mine, theirs, a_rounds, weapons).ToString(SaveOptions.DisableFormatting);
	}
}
