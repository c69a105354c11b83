// Stand-in for the game server: answers each websocket message the client scripts send with the
// messages their readers expect (NodeIOClient, ServerManager and the scene handlers), keeps each
// player's data in memory and relays room messages. Prices, prizes, plants, fish and packages come
// from shops.json; chance uses the server's seeded Random.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public partial class GameServer
    {
        static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        /// <summary>
        /// Two indexes over the same rooms: by key ("type_id" or "shop:type") to find a room on
        /// join, and by number to route lr and room messages. JoinRoom fills both and LeaveRoom
        /// empties both when the last member goes.
        /// </summary>
        readonly Dictionary<string, Room> roomsByKey = new Dictionary<string, Room>();
        readonly Dictionary<short, Room> roomsByNo = new Dictionary<short, Room>();
        /// <summary>
        /// The next room number to try; JoinRoom skips numbers in use and any value at or below
        /// zero, so if the counter wraps, numbering starts again at 1.
        /// </summary>
        short nextRoom = 1;
        /// <summary>
        /// Only its last five digits reach an id; it advances on every id tried, including retries.
        /// </summary>
        int idCounter;

        // ---- JSON helpers ----

        static string Json(JsonNode n) { return n == null ? "null" : n.ToJsonString(JsonOpts); }

        /// <summary>
        /// Values set from C# numbers and values parsed from text can be stored differently, so
        /// several types are tried in turn. A bool reads as 1 or 0 and a numeric string is parsed
        /// with the invariant culture, so "2.5" gives 2.5 on any machine; null, an object or an
        /// array gives def.
        /// </summary>
        static double Num(JsonNode n, double def = 0)
        {
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out double d)) return d;
                if (v.TryGetValue(out int i)) return i;
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out bool b)) return b ? 1 : 0;
                if (v.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            }
            return def;
        }

        /// <summary>
        /// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2. Because def goes through
        /// Num, Int(null, 86400) gives 86400.
        /// </summary>
        static int Int(JsonNode n, int def = 0) { return (int)Num(n, def); }

        /// <summary>A string value as it is, any other value as its JSON text (so r = 0 reads "0").</summary>
        static string Str(JsonNode n)
        {
            // Null stays null so callers can supply a default with ??; a number 0 gives "0", true
            // gives "true", an object gives its JSON text.
            if (n == null) return null;
            if (n is JsonValue v && v.TryGetValue(out string s)) return s;
            return Json(n);
        }

        /// <summary>
        /// Gets the child object or creates it, and a key holding a string or number is replaced by
        /// an empty object. Even a plain read (as in Flags) therefore adds the key to the db, and
        /// callers can chain without null checks.
        /// </summary>
        static JsonObject Obj(JsonObject parent, string key)
        {
            if (parent[key] is JsonObject o) return o;
            o = new JsonObject();
            parent[key] = o;
            return o;
        }

        /// <summary>
        /// Unix seconds, UTC; ids, generator cooldowns and plant dates all use this clock.
        /// </summary>
        static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        /// <summary>
        /// The inventory object, keyed by item id.
        /// </summary>
        JsonObject Inv(Account a) { return Obj(a.Db, "inv"); }

        /// <summary>
        /// XP for an action from the config's "xp" table; an action that is not listed gives 0, so
        /// GiveXp then sends nothing.
        /// </summary>
        int Xp(string action) { return Int(data["xp"]?[action]); }

        // ---- accounts and items ----

        Account NewAccount(string name, string password)
        {
            // The config must hold a "newAccount" object; outfit and room are deep-cloned because
            // a JsonNode can have only one parent, so the config's own nodes cannot be put into a
            // db.
            var start = data["newAccount"].AsObject();
            var db = new JsonObject
            {
                ["id"] = name,
                ["coins"] = Int(start["coins"]),
                ["treats"] = Int(start["treats"]),
                ["xp"] = Int(start["xp"]),
                ["spins"] = Int(start["spins"]),
                ["outfit"] = start["outfit"].DeepClone(),
                ["room"] = start["room"].DeepClone(),
                ["inv"] = new JsonObject(),
                ["friends"] = new JsonObject(),
                ["invitesSent"] = new JsonObject(),
                ["invitesReceived"] = new JsonObject()
            };
            // SpinDay starts at today, so the first handshake on the same day adds no daily spin;
            // the account starts with the configured "spins".
            var acc = new Account { Name = name, Password = password, Db = db, SpinDay = DateTime.UtcNow.ToString("yyyy-MM-dd") };
            // Each starting entry first gets NewItem's defaults, then every key of the entry (the
            // name too) overwrites them, so the config can set position, scale or data; values are
            // cloned for the single-parent rule.
            foreach (var it in start["inv"].AsArray())
            {
                var item = NewItem((string)it["n"]);
                foreach (var kv in it.AsObject()) item[kv.Key] = kv.Value?.DeepClone();
                Inv(acc)[NewId(Inv(acc))] = item;
            }
            return acc;
        }

        /// <summary>
        /// Each call builds new objects, so no two items share a data node. "r" starts as the
        /// string "0", and UpdateItems treats an "r" beginning with "c_" as a worn slot.
        /// </summary>
        static JsonObject NewItem(string name)
        {
            return new JsonObject
            {
                ["n"] = name, ["r"] = "0", ["x"] = 0, ["y"] = 0, ["s"] = 1, ["rot"] = 0, ["sortingId"] = 999,
                ["data"] = new JsonObject(), ["pdata"] = new JsonObject()
            };
        }

        /// <summary>Like the client's ids: Unix seconds and a five-digit suffix, unique in the inventory.</summary>
        string NewId(JsonObject inv)
        {
            // The id is the seconds followed by the counter padded to five digits: with Now() =
            // 1000 and the counter at 42, the id is "100000042". A taken id is retried with the
            // next counter value.
            string id;
            do id = Now() + (idCounter++ % 100000).ToString("00000"); while (inv.ContainsKey(id));
            return id;
        }

        /// <summary>Adds amount new items named name to the bag and returns them as addItems reads them.</summary>
        JsonObject AddItems(Account a, string name, int amount, JsonObject into = null)
        {
            // Passing into lets OpenPackage gather several names into one addItems reply; an
            // amount of zero or less adds nothing.
            into = into ?? new JsonObject();
            for (int i = 0; i < amount; i++)
            {
                // The bag and the reply get separate NewItem objects, because one node cannot sit
                // under two parents.
                string id = NewId(Inv(a));
                Inv(a)[id] = NewItem(name);
                into[id] = NewItem(name);
            }
            return into;
        }

        /// <summary>Takes amount from coins ("g") or treats (anything else); alerts when short.</summary>
        bool Pay(Session s, string currency, int amount)
        {
            // Only "g" means coins; every other code, such as the "c" Spin and Stylist pass, means
            // treats.
            string key = currency == "g" ? "coins" : "treats";
            int have = Int(s.Acc.Db[key]);
            // A negative amount is refused so a price can never add money; an amount of 0 always
            // succeeds.
            if (amount < 0 || have < amount)
            {
                Alert(s, "You don't have enough " + (key == "coins" ? "coins" : "treats") + "!");
                return false;
            }
            // Only the db changes here; callers send the new balance with SendBalance.
            s.Acc.Db[key] = have - amount;
            return true;
        }

        void SendBalance(Session s, string currency)
        {
            // Accepts both currency codes ("g") and db key names ("coins", "treats"), because
            // Generate passes the key name of what it gave.
            if (currency == "g" || currency == "coins") s.Send(Writer.Session("upc").Int(Int(s.Acc.Db["coins"])));
            else s.Send(Writer.Session("upt").Int(Int(s.Acc.Db["treats"])));
        }

        void GiveXp(Session s, string action, int times = 1)
        {
            // Example: an action worth 2 XP with times = 5 adds 10; uxp then carries the new
            // total, not the amount added.
            int add = Xp(action) * times;
            if (add <= 0) return;
            s.Acc.Db["xp"] = Int(s.Acc.Db["xp"]) + add;
            s.Send(Writer.Session("uxp").Int(Int(s.Acc.Db["xp"])));
        }

        /// <summary>
        /// The client's alert message: the text and a fixed second string.
        /// </summary>
        static void Alert(Session s, string text) { s.Send(Writer.Session("a").Str(text).Str("pirateparrot")); }

        /// <summary>
        /// The ids go as one JSON array in text form; an empty list still sends the message.
        /// </summary>
        static Writer Removed(IEnumerable<string> ids)
        {
            var arr = new JsonArray();
            foreach (var id in ids) arr.Add(id);
            return Writer.Session("RemItems").Str(Json(arr));
        }

        /// <summary>The db as "ldb" carries it.</summary>
        static string DbText(JsonObject db) { return Json(db); }

        /// <summary>The outfit as other players' PetSetUp reads it: worn items "db_id" become "obj_{n}".</summary>
        JsonObject PublicOutfit(Account a)
        {
            // Works on a clone so the stored outfit keeps its "db_" references. Example: "db_123"
            // whose inventory item is named hat becomes obj_{"n":"hat"}; an id no longer in the
            // bag becomes "none"; other values pass unchanged.
            var o = Obj(a.Db, "outfit").DeepClone().AsObject();
            // The keys are copied to a list first because the loop writes to the object it would
            // otherwise be enumerating.
            foreach (var key in o.Select(kv => kv.Key).ToList())
            {
                string v = Str(o[key]);
                if (v != null && v.StartsWith("db_"))
                {
                    var item = Inv(a)[v.Substring(3)];
                    o[key] = item == null ? "none" : "obj_" + Json(new JsonObject { ["n"] = Str(item["n"]) });
                }
            }
            return o;
        }

        /// <summary>Flags as SearchPopup reads them: 1 friend, 2 request sent, 4 online, 8 request received.</summary>
        byte Flags(Account viewer, Account other)
        {
            // Example: a friend who is online gives 1 | 4 = 5; Online is null while the player has
            // no session.
            int f = 0;
            if (Obj(viewer.Db, "friends").ContainsKey(other.Name)) f |= 1;
            if (Obj(viewer.Db, "invitesSent").ContainsKey(other.Name)) f |= 2;
            if (other.Online != null) f |= 4;
            if (Obj(viewer.Db, "invitesReceived").ContainsKey(other.Name)) f |= 8;
            return (byte)f;
        }

        /// <summary>id, name, outfit, coins, treats, flags: the record of sp, gf and gfr.</summary>
        Writer PlayerRecord(Writer w, Account viewer, Account a)
        {
            // The account name is written twice because it serves as both id and name here; the
            // other player's coin and treat totals are sent too.
            return w.Str(a.Name).Str(a.Name).Str(Json(PublicOutfit(a))).Int(Int(a.Db["coins"])).Int(Int(a.Db["treats"])).Byte(Flags(viewer, a));
        }

        // ---- dispatch ----

        void HandleMessage(Session s, byte[] msg)
        {
            // Only the handshake is read before a session has an account; every other message is
            // dropped until then.
            var r = new Reader(msg);
            byte header = r.GetByte();
            if (header == Writer.Handshake) { Handshake(s, r); return; }
            if (s.Acc == null) return;
            // Room messages are routed before a type string is read, because they start with the
            // room number.
            if (header == Writer.RoomHeader) { RoomMessage(s, r); return; }
            string type = r.GetString();
            Log(s.Acc.Name + " sends " + type);
            // Service messages answer only "fishing"; unknown types under either header are
            // ignored without a reply.
            if (header == Writer.ServiceHeader)
            {
                if (type == "fishing") Fishing(s, r);
                return;
            }
            if (header != Writer.SessionHeader) return;
            switch (type)
            {
                case "ping": s.Send(Writer.Session("pong").Int(r.GetInt())); break;
                case "rpc": Rpc(s, r); break;
                case "jr":
                case "cjr":
                    {
                        // The room key joins type and id: t "home" and id "bob" give "home_bob",
                        // so everyone joining that pair shares one room.
                        string t = r.GetString(), id = r.GetString();
                        JoinRoom(s, t + "_" + id, t, id, 0);
                        break;
                    }
                case "es":
                    {
                        // Shop rooms are keyed by type alone with "shop:" in front, and the int is
                        // the joiner's starting x.
                        string t = r.GetString();
                        JoinRoom(s, "shop:" + t, t, t, r.GetInt());
                        break;
                    }
                case "lr":
                    {
                        // ledr is sent even for an unknown number, with an empty type; LeaveRoom
                        // does nothing when the player was not in the room.
                        short no = r.GetShort();
                        roomsByNo.TryGetValue(no, out var room);
                        if (room != null) LeaveRoom(s, room);
                        s.Send(Writer.Session("ledr").Str(room == null ? "" : room.Type).Short(no));
                        break;
                    }
                case "vr": Visit(s, r.GetString()); break;
                case "sp": SearchPlayer(s, r.GetString()); break;
                case "af": AddFriend(s, r.GetString()); break;
                case "acf": AcceptFriend(s, r.GetString()); break;
                // start, then count, as ListPlayers pages them.
                case "gf": ListPlayers(s, "gf", "friends", r.GetInt(), r.GetInt()); break;
                case "gfr": ListPlayers(s, "gfr", "invitesReceived", r.GetInt(), r.GetInt()); break;
                case "spin":
                case "sping":
                case "spinc": Spin(s, type); break;
                case "styl": Stylist(s, r.GetInt(), r.GetString()); break;
                case "buy": Buy(s, r.GetString(), r.GetString(), r.GetInt()); break;
                case "gen":
                    {
                        string first = r.GetString();
                        // With more bytes after the first string this is a purchase (place, id,
                        // amount); a lone string is a home generator.
                        if (r.More) Generate(s, first, r.GetString(), r.GetInt());
                        else GenerateAtHome(s, first);
                        break;
                    }
                case "sell": Sell(s, r.GetInt(), r.GetString()); break;
                // The same as sell, but the id list comes as a long string.
                case "selll": Sell(s, r.GetInt(), r.GetLongString()); break;
                case "eat": Eat(s, r.GetString()); break;
                case "op": OpenPackage(s, r.GetString()); break;
                case "plant": Plant(s, r.GetString(), r.GetString()); break;
                case "hfruit": Harvest(s, r.GetString(), r.GetString()); break;
                case "iu": UpdateItems(s, r); break;
            }
        }

        void Handshake(Session s, Reader r)
        {
            // An unknown token gets no reply; the session is only marked closing.
            string token = r.GetString();
            if (!tokens.TryGetValue(token, out var acc)) { s.Closing = true; return; }
            // One session per account: an older session is taken out of its rooms, marked closing
            // and its socket aborted before the new one takes over.
            if (acc.Online != null && acc.Online != s)
            {
                var old = acc.Online;
                Disconnect(old);
                old.Closing = true;
                old.Socket.Abort();
            }
            s.Acc = acc;
            acc.Online = s;
            // The daily spin is added before ldb, so the db the client loads already counts it.
            DailySpin(acc);
            s.Send(Writer.Session("cn").Str(acc.Name));
            s.Send(Writer.Session("ldb").LongStr(DbText(acc.Db)));
        }

        /// <summary>One free spin a day (UTC), as MainMenuHandler.giveSpin adds one at midnight.</summary>
        void DailySpin(Account acc)
        {
            // Compares UTC dates as text; spins add up over days without a cap. Example: SpinDay
            // yesterday and 0 spins gives 1 spin with the default dailySpins.
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (acc.SpinDay == today) return;
            acc.SpinDay = today;
            acc.Db["spins"] = Int(acc.Db["spins"]) + Int(data["others"]?["dailySpins"], 1);
        }

        void Disconnect(Session s)
        {
            // The rooms are copied to a list because LeaveRoom removes from s.Rooms during the
            // loop; a fish not landed is dropped.
            foreach (var room in s.Rooms.ToList()) LeaveRoom(s, room);
            s.PendingFish = null;
            // Online is cleared only while it still points here, so a newer session that replaced
            // this one stays online.
            if (s.Acc != null && s.Acc.Online == s) s.Acc.Online = null;
        }

        void Rpc(Session s, Reader r)
        {
            // The reply echoes the call id so the client can match it. Only searchPlayer is
            // answered: the name if the account exists, else the text "null"; any other function
            // gets "".
            int cid = r.GetInt();
            string fname = r.GetString();
            var w = Writer.Session("rpc").Int(cid);
            if (fname == "searchPlayer")
            {
                string name = r.GetString();
                w.Str(accounts.ContainsKey(name) ? name : "null");
            }
            else w.Str("");
            s.Send(w);
        }

        // ---- rooms ----

        void JoinRoom(Session s, string key, string type, string name, int x)
        {
            // Example: rooms 1 and 2 in use and nextRoom at 1, the loop moves to 3, the room gets
            // 3 and nextRoom becomes 4.
            if (!roomsByKey.TryGetValue(key, out var room))
            {
                while (roomsByNo.ContainsKey(nextRoom) || nextRoom <= 0) nextRoom = (short)(nextRoom <= 0 ? 1 : nextRoom + 1);
                room = new Room { No = nextRoom++, Key = key, Type = type, Name = name };
                roomsByKey[key] = room;
                roomsByNo[room.No] = room;
            }
            // x is kept for the member records others receive; jr and cjr always join at 0.
            s.X = x;
            // A repeat join neither adds the session twice nor sends ap again; the joiner still
            // gets jedr and the full aps list.
            bool already = room.Members.Contains(s);
            if (!already)
            {
                room.Members.Add(s);
                s.Rooms.Add(room);
            }
            var others = room.Members.Where(m => m != s).ToList();
            s.Send(Writer.Session("jedr").Str(type).Str(name).Short(room.No));
            // aps: the joiner's own pid, the count of others, then a pid and member record for
            // each.
            var aps = Writer.Room(room.No, "aps").UInt(s.Pid).Short(others.Count);
            foreach (var o in others) Member(aps.UInt(o.Pid), o);
            s.Send(aps);
            if (!already)
                foreach (var o in others) o.Send(Member(Writer.Room(room.No, "ap").UInt(s.Pid), s));
        }

        /// <summary>name, a second string (the account id), outfit JSON, x in hundredths.</summary>
        Writer Member(Writer w, Session m)
        {
            return w.Str(m.Acc.Name).Str(m.Acc.Name).Str(Json(PublicOutfit(m.Acc))).Int(m.X);
        }

        void LeaveRoom(Session s, Room room)
        {
            // Leaving a room the session is not in does nothing, so lr and Disconnect may both
            // call this.
            if (!room.Members.Remove(s)) return;
            s.Rooms.Remove(room);
            foreach (var o in room.Members) o.Send(Writer.Room(room.No, "rp").UInt(s.Pid));
            // An empty room leaves both indexes, and its number can be given out again.
            if (room.Members.Count == 0)
            {
                roomsByKey.Remove(room.Key);
                roomsByNo.Remove(room.No);
            }
        }

        /// <summary>
        /// pm, a and c go to the room with the sender's id first and the rest as sent; the sender
        /// gets its own chat back so ShopHandler shows the bubble over its own pet.
        /// </summary>
        void RoomMessage(Session s, Reader r)
        {
            // Messages for a room number the sender is not in are dropped.
            short no = r.GetShort();
            if (!roomsByNo.TryGetValue(no, out var room) || !room.Members.Contains(s)) return;
            string type = r.GetString();
            // The read position is saved so pm and a can pick out the sender's x and then rewind;
            // the payload is relayed unchanged, with the sender's pid put in front.
            int start = r.Index;
            if (type == "pm") s.X = r.GetInt();
            // For "a" two strings come before the x.
            if (type == "a") { r.GetString(); r.GetString(); s.X = r.GetInt(); }
            r.Index = start;
            // Built once as bytes and handed to each member's outgoing writer; only chat ("c") is
            // echoed to the sender.
            byte[] msg = Writer.Room(no, type).UInt(s.Pid).Raw(r.Rest()).ToArray();
            foreach (var m in room.Members)
                if (m != s || type == "c") m.Out.Writer.TryWrite(msg);
        }

        // ---- friends ----

        void Visit(Session s, string id)
        {
            // Flag 1 is followed by the visited player's whole db, inventory included; flag 0
            // means no such account.
            if (accounts.TryGetValue(id, out var a))
                s.Send(Writer.Session("vr").Str(id).Byte(1).LongStr(Json(a.Db)));
            else
                s.Send(Writer.Session("vr").Str(id).Byte(0));
        }

        void SearchPlayer(Session s, string name)
        {
            // An unknown name gets a short answer: the name and the text "null" instead of a full
            // record.
            if (accounts.TryGetValue(name, out var a))
                s.Send(PlayerRecord(Writer.Session("sp"), s.Acc, a));
            else
                s.Send(Writer.Session("sp").Str(name).Str("null"));
        }

        void AddFriend(Session s, string id)
        {
            var me = s.Acc;
            // No invite to oneself, to a friend, or twice to the same player.
            bool ok = accounts.TryGetValue(id, out var other) && other != me
                && !Obj(me.Db, "friends").ContainsKey(id) && !Obj(me.Db, "invitesSent").ContainsKey(id);
            if (ok)
            {
                Obj(me.Db, "invitesSent")[id] = true;
                Obj(other.Db, "invitesReceived")[me.Name] = true;
                if (other.Online != null) other.Online.Send(Writer.Session("ainv").Str(me.Name));
            }
            // The sender gets af with 1 or 0 whether or not the other player is online; ainv goes
            // only to an online invitee.
            s.Send(Writer.Session("af").Str(id).Byte((byte)(ok ? 1 : 0)));
        }

        void AcceptFriend(Session s, string id)
        {
            var me = s.Acc;
            // Accepting needs an invite received from id; acf is answered before any change.
            bool ok = accounts.TryGetValue(id, out var other) && Obj(me.Db, "invitesReceived").ContainsKey(id);
            s.Send(Writer.Session("acf").Str(id).Byte((byte)(ok ? 1 : 0)));
            if (!ok) return;
            // Both directions get the same update: with A accepting B, A lists B as friend, B
            // lists A, and each side's pending invites for the other are removed.
            foreach (var pair in new[] { (me, other), (other, me) })
            {
                Obj(pair.Item1.Db, "friends")[pair.Item2.Name] = true;
                Obj(pair.Item1.Db, "invitesSent").Remove(pair.Item2.Name);
                Obj(pair.Item1.Db, "invitesReceived").Remove(pair.Item2.Name);
                if (pair.Item1.Online != null) pair.Item1.Online.Send(Writer.Session("afrd").Str(pair.Item2.Name));
            }
        }

        /// <summary>gf / gfr: a count, then one record per friend or request from start.</summary>
        void ListPlayers(Session s, string reply, string list, int start, int count)
        {
            // Names that are no longer accounts are skipped before paging. Example: start 10,
            // count 5 gives the 11th to 15th names; negative values count as 0.
            var names = Obj(s.Acc.Db, list).Select(kv => kv.Key).Where(accounts.ContainsKey)
                .Skip(Math.Max(0, start)).Take(Math.Max(0, count)).ToList();
            var w = Writer.Session(reply).Int(names.Count);
            foreach (var n in names) PlayerRecord(w, s.Acc, accounts[n]);
            s.Send(w);
        }

        // ---- wheel, stylist, shops ----

        /// <summary>
        /// Takes the spin's price (upc / upt first), then answers the segment. Coins and cash prizes
        /// are kept here but not sent: Roulette adds them itself when the wheel stops.
        /// </summary>
        void Spin(Session s, string type)
        {
            var db = s.Acc.Db;
            if (type == "spin")
            {
                // DailySpin is checked here too, so a session open across midnight gets the new
                // day's spin.
                DailySpin(s.Acc);
                if (Int(db["spins"]) <= 0) { Alert(s, "No free spins left, come back tomorrow!"); return; }
                db["spins"] = Int(db["spins"]) - 1;
            }
            else
            {
                string cur = type == "sping" ? "g" : "c";
                // Without a configured price, sping costs 800 coins and spinc 2 treats.
                if (!Pay(s, cur, Int(data["others"]?["spinCost"]?[type], type == "sping" ? 800 : 2))) return;
                SendBalance(s, cur);
            }
            var wheel = data["others"]["wheel"].AsArray();
            // A weighted pick, each weight defaulting to 1. Example: weights 5, 3, 2 give total
            // 10; a roll of 7 passes the first segment (7 >= 5, leaving 2), then stops in the
            // second (2 < 3), so seg = 1.
            int total = wheel.Sum(w => Int(w["w"], 1)), roll = random.Next(total), seg = 0;
            while (roll >= Int(wheel[seg]["w"], 1)) roll -= Int(wheel[seg++]["w"], 1);
            string prize = Str(wheel[seg]["n"]);
            int amount = Int(wheel[seg]["a"], 1);
            // Item prizes are sent at once with addItems; spin carries only the segment's index.
            if (prize == "coins") db["coins"] = Int(db["coins"]) + amount;
            else if (prize == "cash") db["treats"] = Int(db["treats"]) + amount;
            else s.Send(Writer.Session("addItems").Str(Json(AddItems(s.Acc, prize, amount))));
            s.Send(Writer.Session("spin").Int(seg));
        }

        /// <summary>styl: the colour and the changed face slots; each changed slot costs its stylist price.</summary>
        void Stylist(Session s, int color, string outfitJson)
        {
            var outfit = Obj(s.Acc.Db, "outfit");
            var changes = JsonNode.Parse(outfitJson).AsObject();
            var list = data["stylist"]?["itemsList"];
            int price = 0;
            foreach (var kv in changes)
            {
                // A worn "db_" value is compared by its item's name, so putting on the item
                // already worn costs nothing.
                string v = Str(kv.Value), current = Str(outfit[kv.Key]) ?? "none";
                if (current.StartsWith("db_")) current = Str(Inv(s.Acc)[current.Substring(3)]?["n"]) ?? "none";
                // Prices are looked up under the slot name with "s" added (slot "eye" reads
                // itemsList "eyes"); "none" is free.
                if (v != "none" && v != current) price += Int(list?[kv.Key + "s"]?[v]?["p"]);
            }
            // A total of 0 always passes Pay, and the balance is sent even after a refusal so the
            // client shows the real amount.
            if (Pay(s, "g", price))
            {
                foreach (var kv in changes) outfit[kv.Key] = Str(kv.Value);
                outfit["color"] = color;
            }
            SendBalance(s, "g");
        }

        /// <summary>buy: the item's price from the shop's itemsList, times the amount.</summary>
        void Buy(Session s, string shop, string item, int amount)
        {
            // Example: 0 becomes 1 and 80 becomes 50; shop is the config key of that shop.
            amount = Math.Clamp(amount, 1, 50);
            var entry = data[shop]?["itemsList"]?[item];
            if (entry == null) { Alert(s, "This item is not for sale here."); return; }
            string cur = Str(entry["c"]) ?? "g";
            if (!Pay(s, cur, Int(entry["p"]) * amount)) return;
            s.Send(Writer.Session("addItems").Str(Json(AddItems(s.Acc, item, amount))));
            SendBalance(s, cur);
            GiveXp(s, "buy", amount);
        }

        /// <summary>
        /// gen from generatePony / generateCoinsItem: the item's data (itembuy, c, p) says what is
        /// bought; itembuy "coins" or "treats" gives data "a" of that currency per unit.
        /// </summary>
        void Generate(Session s, string place, string id, int amount)
        {
            amount = Math.Clamp(amount, 1, 50);
            // "shop_x" reads config shop x's items; any other place means the player's own
            // inventory item id.
            var item = place.StartsWith("shop_") ? data[place.Substring(5)]?["items"]?[id] : Inv(s.Acc)[id];
            var d = item?["data"];
            string what = Str(d?["itembuy"]);
            if (what == null) { Alert(s, "Nothing to get here."); return; }
            string cur = Str(d["c"]) ?? "g";
            if (!Pay(s, cur, Int(d["p"]) * amount)) return;
            if (what == "coins" || what == "treats")
            {
                // Example: p 10 in coins with amount 3 costs 30 coins; an "a" of 100 then gives
                // 300 treats, so both upt and upc are sent. When paid and gained currency match,
                // only the one balance is sent.
                s.Acc.Db[what] = Int(s.Acc.Db[what]) + Int(d["a"], 100) * amount;
                if (what != (cur == "g" ? "coins" : "treats")) SendBalance(s, what);
            }
            else s.Send(Writer.Session("addItems").Str(Json(AddItems(s.Acc, what, amount))));
            SendBalance(s, cur);
            GiveXp(s, "gen", amount);
        }

        /// <summary>gen from PetHome: an item (or action name) listed in "generators" gives coins once per cooldown.</summary>
        void GenerateAtHome(Session s, string action)
        {
            // The argument is either an inventory id, looked up in "generators" by the item's
            // name, or a plain action name; only the item form has a cooldown.
            var item = Inv(s.Acc)[action] as JsonObject;
            var gen = data["generators"]?[item != null ? Str(item["n"]) : action];
            if (gen == null) return;
            if (item != null)
            {
                var d = Obj(item, "data");
                // A missing lgen reads as 0, so the first use passes any cooldown shorter than the
                // current time.
                if (Now() - Int(d["lgen"]) < Int(gen["cooldown"])) { Alert(s, "Come back later!"); return; }
                d["lgen"] = Now();
                s.Send(Writer.Session("upData").Str(Json(new JsonObject { [action] = d.DeepClone() })));
            }
            s.Acc.Db["coins"] = Int(s.Acc.Db["coins"]) + Int(gen["coins"]);
            s.Acc.Db["treats"] = Int(s.Acc.Db["treats"]) + Int(gen["treats"]);
            SendBalance(s, "g");
            // Coins are always sent; treats only when the generator gives some.
            if (Int(gen["treats"]) != 0) SendBalance(s, "c");
            GiveXp(s, "gen");
        }

        /// <summary>sell / selll: the client's total for the ids it lists; only ids the player has are taken.</summary>
        void Sell(Session s, int price, string idsJson)
        {
            var inv = Inv(s.Acc);
            // Only ids the player owns count, each once; unknown ids are ignored.
            var ids = JsonNode.Parse(idsJson).AsArray().Select(Str).Where(id => id != null && inv.ContainsKey(id)).Distinct().ToList();
            foreach (var id in ids) inv.Remove(id);
            // The client's total is added only if something was removed, and a negative total adds
            // 0.
            if (ids.Count > 0) s.Acc.Db["coins"] = Int(s.Acc.Db["coins"]) + Math.Max(0, price);
            s.Send(Removed(ids));
            SendBalance(s, "g");
        }

        void Eat(Session s, string id)
        {
            // An id not in the bag sends nothing and gives no XP.
            if (!Inv(s.Acc).Remove(id)) return;
            s.Send(Removed(new[] { id }));
            GiveXp(s, "eat");
        }

        /// <summary>op: a package listed in "packages" is taken and gives its items, coins and treats.</summary>
        void OpenPackage(Session s, string id)
        {
            var item = Inv(s.Acc)[id];
            // Packages are looked up by the item's name; anything not listed is not opened.
            var pack = item == null ? null : data["packages"]?[Str(item["n"])];
            if (pack == null) return;
            Inv(s.Acc).Remove(id);
            s.Send(Removed(new[] { id }));
            var added = new JsonObject();
            // Every item name adds one item, all gathered into one addItems reply.
            foreach (var n in pack["items"]?.AsArray() ?? new JsonArray()) AddItems(s.Acc, Str(n), 1, added);
            if (added.Count > 0) s.Send(Writer.Session("addItems").Str(Json(added)));
            if (Int(pack["coins"]) != 0) { s.Acc.Db["coins"] = Int(s.Acc.Db["coins"]) + Int(pack["coins"]); SendBalance(s, "g"); }
            if (Int(pack["treats"]) != 0) { s.Acc.Db["treats"] = Int(s.Acc.Db["treats"]) + Int(pack["treats"]); SendBalance(s, "c"); }
            GiveXp(s, "open");
        }

        // ---- garden ----

        /// <summary>plant: the plot's data gets pdate (now), pday, seed and fruit from "plants"; the seed is used up.</summary>
        void Plant(Session s, string plotId, string seedId)
        {
            var inv = Inv(s.Acc);
            var plot = inv[plotId] as JsonObject;
            var seed = inv[seedId];
            var plant = seed == null ? null : data["plants"]?[Str(seed["n"])];
            // Planting needs a plot, a seed listed in "plants", and a plot with no pdate yet.
            if (plot == null || plant == null || Obj(plot, "data")["pdate"] != null) return;
            var d = new JsonObject
            {
                ["pdate"] = Now(), ["pday"] = Int(plant["pday"], 86400),
                ["seed"] = Str(plant["seed"]), ["fruit"] = Str(plant["fruit"])
            };
            // The plot's whole data object is replaced; pday defaults to 86400 seconds.
            plot["data"] = d;
            inv.Remove(seedId);
            s.Send(Writer.Session("upData").Str(Json(new JsonObject { [plotId] = d.DeepClone() })));
            s.Send(Removed(new[] { seedId }));
            GiveXp(s, "plant");
        }

        /// <summary>
        /// hfruit: one ripe fruit becomes the item with the client's new id. PlotRealScript counts
        /// fruit from the plot's age (one per third of pday past pday, at most 5), so the plot's
        /// pdate moves on by one fruit and upData carries it.
        /// </summary>
        void Harvest(Session s, string plotId, string newId)
        {
            var inv = Inv(s.Acc);
            var d = (inv[plotId] as JsonObject)?["data"] as JsonObject;
            if (d == null || d["pdate"] == null) return;
            long now = Now(), age = now - (long)Num(d["pdate"]);
            // A pday below 3 still gives a third of 1, so the division below never divides by
            // zero.
            int pday = Int(d["pday"], 86400), third = Math.Max(1, pday / 3);
            // Example: pday 300, third 100, age 550 gives (550 - 300) / 100 = 2 fruits.
            long count = Math.Min((age - pday) / third, 5);
            if (age < pday || count < 1) return;
            // The plot is made younger by one fruit but keeps partial progress: above, newAge =
            // 300 + 100 + 50 = 450, which counts one fruit. At the cap of 5 the remainder is
            // dropped, so 4 fruits remain.
            long newAge = pday + (count - 1) * third + (count < 5 ? (age - pday) % third : 0);
            d["pdate"] = now - newAge;
            // The client's id is kept when it is non-empty and free; otherwise the server makes
            // one.
            if (string.IsNullOrEmpty(newId) || inv.ContainsKey(newId)) newId = NewId(inv);
            var fruit = NewItem(Str(d["fruit"]));
            inv[newId] = fruit;
            s.Send(Writer.Session("upData").Str(Json(new JsonObject { [plotId] = d.DeepClone() })));
            s.Send(Writer.Session("addItem").Str(newId).Str(Json(fruit)));
            GiveXp(s, "harvest");
        }

        // ---- saving items ----

        /// <summary>
        /// iu: a count, then (id, item JSON) each; saveOne writes the id as an int, which is read
        /// when the string form does not fit. The name stays the server's; a worn item ("c_slot")
        /// becomes the outfit's "db_id" as MainMenuHandler.saveInventory sets it.
        /// </summary>
        void UpdateItems(Session s, Reader r)
        {
            // The position is saved so the items can be read again with int ids if the string
            // reading fails.
            int start = r.Index;
            var items = ReadItems(r, false);
            if (items == null) { r.Index = start; items = ReadItems(r, true); }
            if (items == null) return;
            var inv = Inv(s.Acc);
            var outfit = Obj(s.Acc.Db, "outfit");
            foreach (var (id, item) in items)
            {
                // Only items already in the bag are replaced; iu cannot add new ones.
                if (!(inv[id] is JsonObject old)) continue;
                string oldR = Str(old["r"]) ?? "0", newR = Str(item["r"]) ?? oldR;
                // The stored item becomes the client's JSON except for its name.
                item["n"] = Str(old["n"]);
                inv[id] = item;
                // Example: oldR "c_hat" and newR "0" clear the hat slot only if it still holds
                // this item; newR "c_hat" puts "db_" plus the id there.
                if (oldR.StartsWith("c_") && newR != oldR && Str(outfit[oldR.Substring(2)]) == "db_" + id) outfit[oldR.Substring(2)] = "none";
                if (newR.StartsWith("c_")) outfit[newR.Substring(2)] = "db_" + id;
            }
        }

        static List<(string, JsonObject)> ReadItems(Reader r, bool intIds)
        {
            try
            {
                int count = r.GetInt();
                var list = new List<(string, JsonObject)>();
                for (int i = 0; i < count; i++)
                {
                    string id = intIds ? r.GetInt().ToString() : r.GetString();
                    list.Add((id, JsonNode.Parse(r.GetString()).AsObject()));
                }
                // Leftover bytes or any read or parse failure give null, which is how the wrong id
                // form is detected.
                return r.More ? null : list;
            }
            catch (Exception) { return null; }
        }

        // ---- fishing (service messages) ----

        /// <summary>
        /// fishing tr (bait): the bait is used up and a fish from "fish" bites (fishc, read by
        /// FishingSceneHandler as a session message); gf lands it as a new item; lf loses it.
        /// </summary>
        void Fishing(Session s, Reader r)
        {
            string sub = r.GetString();
            if (sub == "tr")
            {
                string bait = r.GetString();
                // Casting needs bait from the bag; the bait is removed even if the fish is later
                // lost.
                if (!Inv(s.Acc).Remove(bait)) return;
                s.Send(Removed(new[] { bait }));
                var fish = data["fish"].AsArray();
                // The same weighted pick as Spin, over the "fish" list.
                int total = fish.Sum(f => Int(f["w"], 1)), roll = random.Next(total), i = 0;
                while (roll >= Int(fish[i]["w"], 1)) roll -= Int(fish[i++]["w"], 1);
                var item = NewItem(Str(fish[i]["n"]));
                // The size falls between "s"[0] and "s"[1], rounded to two places: [0.5, 1.5] with
                // NextDouble 0.25 gives 0.75; lo defaults to 1 and hi to lo.
                double lo = Num(fish[i]["s"]?[0], 1), hi = Num(fish[i]["s"]?[1], lo);
                item["s"] = Math.Round(lo + random.NextDouble() * (hi - lo), 2);
                // One fish waits per session; a new cast replaces one not yet landed.
                s.PendingFish = item;
                s.Send(Writer.Session("fishc").Str(Json(item)));
            }
            else if (sub == "lf")
            {
                s.PendingFish = null;
            }
            else if (sub == "gf" && s.PendingFish != null)
            {
                // gf without a waiting fish does nothing; a landed fish gets a server id and is
                // cleared.
                string id = NewId(Inv(s.Acc));
                Inv(s.Acc)[id] = s.PendingFish;
                s.Send(Writer.Session("addItem").Str(id).Str(Json(s.PendingFish)));
                s.PendingFish = null;
                GiveXp(s, "fish");
            }
        }
    }
}
