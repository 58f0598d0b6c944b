// Stands in for the application's server (see README): one handler for each IUrl field the client calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// The answers. Every one is the envelope the client reads: code (200 ok, 100 not logged in or
    /// refused, 103 account taken elsewhere, 404 not found), data, extend_data.page_total for
    /// lists, show and msg for the text shown to the user. All run under Store.Gate.
    /// </summary>
    internal sealed class Routes
    {
        private readonly Store store;

        public Routes(Store store)
        {
            this.store = store;
        }

        private int PageSize => (int)store.App["pageSize"];

        #region envelope

        public static JsonObject Ok(JsonNode data, string show = "操作成功")
        {
            return new JsonObject { ["code"] = 200, ["data"] = data, ["show"] = show, ["msg"] = show };
        }

        public static JsonObject Fail(int code, string message)
        {
            return new JsonObject { ["code"] = code, ["data"] = message, ["show"] = message, ["msg"] = message };
        }

        /// <summary>One page of rows with the page count in extend_data.page_total.</summary>
        private JsonObject Paged(IEnumerable<JsonNode> rows, Args a)
        {
            List<JsonNode> all = rows.ToList();
            int total = (all.Count + PageSize - 1) / PageSize;
            var page = new JsonArray(all.Skip((a.Page - 1) * PageSize).Take(PageSize).ToArray());
            JsonObject reply = Ok(page);
            reply["extend_data"] = new JsonObject { ["page_total"] = total, ["curpage"] = a.Page, ["count"] = all.Count };
            return reply;
        }

        /// <summary>
        /// The older pages (plain WWW requests) read data as an object keyed "0".."n-1" whose last
        /// entry is not a row; they stop one short of its count.
        /// </summary>
        private static JsonObject Keyed(JsonArray rows, string lastKey, JsonNode lastValue)
        {
            var data = new JsonObject();
            for (int i = 0; i < rows.Count; i++)
            {
                data[i.ToString()] = rows[i].DeepClone();
            }
            data[lastKey] = lastValue;
            return data;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static string Text(JsonNode node)
        {
            return node == null ? "" : node.ToString();
        }

        #endregion

        #region account

        /// <summary>url: any non-empty body tells the client the network is up.</summary>
        public JsonObject Ping(Args a)
        {
            return Ok("pong");
        }

        /// <summary>NewPCUrl: the current client version.</summary>
        public JsonObject Version(Args a)
        {
            JsonObject v = (JsonObject)store.App["version"].DeepClone();
            v["updateurl"] = a.Abs(Text(v["updateurl"]));
            return new JsonObject { ["code"] = 200, ["shijia"] = new JsonArray(v) };
        }

        /// <summary>advertisingSpace: the ads of one client and position.</summary>
        public JsonObject Ads(Args a)
        {
            var rows = store.List("ads")
                .Where(ad => Text(ad["client"]) == a["client"] && Text(ad["position"]) == a["position"])
                .Select(ad => (JsonNode)new JsonObject { ["ad_logo"] = a.Abs(Text(ad["ad_logo"])), ["position"] = Text(ad["position"]) });
            return Ok(new JsonArray(rows.ToArray()));
        }

        /// <summary>regin: adds a user after checking the two passwords and the name.</summary>
        public JsonObject Register(Args a)
        {
            string name = a["username"];
            string pass = a["password"];
            if (name == "" || pass == "")
            {
                return Fail(100, "用户名和密码不能为空");
            }
            if (pass != a["password_confirm"])
            {
                return Fail(100, "两次输入的密码不一致");
            }
            JsonArray users = store.List("users");
            if (users.Any(u => Text(u["username"]) == name))
            {
                return Fail(100, "该用户名已被注册");
            }
            users.Add(new JsonObject { ["uid"] = NextUid(users), ["username"] = name, ["password"] = pass, ["phone"] = "" });
            store.Save("users");
            return Ok("", "注册成功");
        }

        /// <summary>
        /// login: checks the password and issues pr_token. A user whose earlier token is still live
        /// gets 103 unless type=1, which takes the account over (the old token then reads 103).
        /// </summary>
        public JsonObject Login(Args a)
        {
            JsonNode user = store.List("users").FirstOrDefault(u => Text(u["username"]) == a["username"]);
            if (user == null || Text(user["password"]) != a["password"])
            {
                return Fail(100, "用户名或密码错误");
            }
            int uid = (int)user["uid"];
            JsonArray sessions = store.List("sessions");
            List<JsonNode> live = sessions.Where(s => (int)s["uid"] == uid && Text(s["state"]) == "live").ToList();
            if (live.Count > 0 && a["type"] != "1")
            {
                return Fail(103, "该账号已在其他地方登录，是否继续登录？");
            }
            foreach (JsonNode s in live)
            {
                s["state"] = "taken";
            }
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            sessions.Add(new JsonObject { ["token"] = token, ["uid"] = uid, ["state"] = "live", ["atime"] = Now() });
            store.Save("sessions");
            JsonObject reply = Ok("", "登录成功");
            reply["pr_token"] = token;
            reply["uid"] = uid.ToString();
            return reply;
        }

        /// <summary>logout: ends the token's session.</summary>
        public JsonObject Logout(Args a)
        {
            JsonNode s = Session(a["token"]);
            if (s == null || Text(s["state"]) == "ended")
            {
                return Fail(100, "未登录");
            }
            s["state"] = "ended";
            store.Save("sessions");
            return Ok("", "已退出登录");
        }

        /// <summary>
        /// tokenExam: 200 with result false while the token is live, 103 once another login took
        /// the account, 100 for no or ended token. type=2 (the user leaves) ends the session.
        /// </summary>
        public JsonObject TokenExam(Args a)
        {
            JsonNode s = Session(a["token"]);
            if (s == null || Text(s["state"]) == "ended")
            {
                return Fail(100, "未登录");
            }
            if (Text(s["state"]) == "taken")
            {
                return Fail(103, "该账号已在其他地方登录");
            }
            if (a["type"] == "2")
            {
                s["state"] = "ended";
                store.Save("sessions");
            }
            JsonObject reply = Ok("");
            reply["result"] = false;
            return reply;
        }

        private JsonNode Session(string token)
        {
            return token == "" ? null : store.List("sessions").FirstOrDefault(s => Text(s["token"]) == token);
        }

        /// <summary>
        /// The uid of a token not ended, or 0. A taken token still works: the client, told 103,
        /// saves the plan and logs out with it (UIStateConfirm).
        /// </summary>
        private int Uid(Args a)
        {
            JsonNode s = Session(a["token"]);
            return s != null && Text(s["state"]) != "ended" ? (int)s["uid"] : 0;
        }

        private static int NextUid(JsonArray users)
        {
            return users.Select(u => (int)u["uid"]).DefaultIfEmpty(0).Max() + 1;
        }

        #endregion

        #region catalogue

        /// <summary>
        /// shangPinFenLei: the catalogue tree. Plain: the visible top nodes. pid=N: the sons of N.
        /// type and subtype: the sons of the node holding the custom-cabinet kind.
        /// </summary>
        public JsonObject Categories(Args a)
        {
            IEnumerable<JsonObject> all = Walk(store.List("categories"));
            JsonObject parent = null;
            if (a["type"] != "")
            {
                parent = all.FirstOrDefault(n => Text(n["type"]) == a["type"] && Text(n["subtype"]) == a["subtype"]);
            }
            else if (a["pid"] != "")
            {
                parent = all.FirstOrDefault(n => Text(n["id"]) == a["pid"]);
            }
            else
            {
                var top = store.List("categories").OfType<JsonObject>().Where(n => n["hidden"] == null);
                return Ok(new JsonArray(top.Select(n => (JsonNode)Category(n, 0)).ToArray()));
            }
            if (parent == null)
            {
                return Fail(404, "暂无分类");
            }
            int pid = (int)parent["id"];
            return Ok(new JsonArray(((JsonArray)parent["son"]).Select(n => (JsonNode)Category((JsonObject)n, pid)).ToArray()));
        }

        private static IEnumerable<JsonObject> Walk(JsonArray nodes)
        {
            foreach (JsonObject n in nodes)
            {
                yield return n;
                foreach (JsonObject s in Walk((JsonArray)n["son"]))
                {
                    yield return s;
                }
            }
        }

        private static JsonObject Category(JsonObject n, int pid)
        {
            int id = (int)n["id"];
            var sons = ((JsonArray)n["son"]).Select(s => (JsonNode)Category((JsonObject)s, id)).ToArray();
            return new JsonObject
            {
                ["id"] = id,
                ["name"] = Text(n["name"]),
                ["pid"] = pid,
                ["title"] = Text(n["title"] ?? n["name"]),
                ["son"] = new JsonArray(sons)
            };
        }

        /// <summary>
        /// goods_by_cate: goods filtered by cate_id (the category or any below it), type, subtype,
        /// position, model_type, brandId, is_recommend, style (a room style id), color and name, one
        /// page at a time. Signed requests get the list form; unsigned ones come from the older WWW
        /// pages and get the keyed form with page_count last.
        /// </summary>
        public JsonObject GoodsByCate(Args a)
        {
            List<JsonObject> found = FindGoods(a, a["cate_id"]).ToList();
            if (a.Header("sign") != "")
            {
                return Paged(found.Select(g => (JsonNode)GoodsRow(g, a)), a);
            }
            int total = (found.Count + PageSize - 1) / PageSize;
            var page = new JsonArray(found.Skip((a.Page - 1) * PageSize).Take(PageSize).Select(g => (JsonNode)GoodsRow(g, a)).ToArray());
            JsonObject reply = Ok(Keyed(page, "page_count", total));
            reply["extend_data"] = new JsonObject { ["page_total"] = total };
            return reply;
        }

        /// <summary>modelPackageList: the goods under a catalogue label.</summary>
        public JsonObject ModelPackage(Args a)
        {
            return Paged(FindGoods(a, a["label"]).Select(g => (JsonNode)GoodsRow(g, a)), a);
        }

        /// <summary>goods_info: one goods by goods_id or guid; a logged-in read is kept in the user's records.</summary>
        public JsonObject GoodsInfo(Args a)
        {
            JsonObject g = Goods(a["id"]);
            if (g == null)
            {
                return Fail(404, "商品不存在");
            }
            int uid = Uid(a);
            if (uid != 0)
            {
                JsonArray records = store.List("records");
                JsonNode old = records.FirstOrDefault(r => (int)r["uid"] == uid && Text(r["guid"]) == Text(g["guid"]));
                if (old != null)
                {
                    records.Remove(old);
                }
                records.Add(new JsonObject { ["uid"] = uid, ["guid"] = Text(g["guid"]), ["atime"] = Now() });
                store.Save("records");
            }
            return Ok(GoodsRow(g, a));
        }

        /// <summary>getguid: the guid of the goods numbered id (a tile of a laying pattern), as data.id.</summary>
        public JsonObject GetGuid(Args a)
        {
            JsonObject g = Goods(a["id"]);
            if (g == null)
            {
                return Fail(404, "商品不存在");
            }
            return Ok(new JsonObject { ["id"] = Text(g["guid"]) });
        }

        private JsonObject Goods(string id)
        {
            return store.List("goods").OfType<JsonObject>()
                .FirstOrDefault(g => id != "" && (Text(g["goods_id"]) == id || Text(g["guid"]) == id));
        }

        private IEnumerable<JsonObject> FindGoods(Args a, string cate)
        {
            IEnumerable<JsonObject> goods = store.List("goods").OfType<JsonObject>();
            if (int.TryParse(cate, out int c))
            {
                goods = goods.Where(g => ((JsonArray)g["cate"]).Any(x => store.IsUnder((int)x, c)));
            }
            foreach (string key in new[] { "type", "subtype", "position", "model_type", "is_recommend", "style", "color" })
            {
                string want = a[key];
                if (want != "")
                {
                    goods = goods.Where(g => Text(g[key]) == want);
                }
            }
            if (a["brandId"] != "")
            {
                goods = goods.Where(g => Text(g["brand_id"]) == a["brandId"]);
            }
            if (a["name"] != "")
            {
                string name = a["name"];
                goods = goods.Where(g => Text(g["name"]).Contains(name));
            }
            return goods;
        }

        /// <summary>A goods record as the client reads it: full URLs, id/image/shop_id/category_id aliases.</summary>
        private static JsonObject GoodsRow(JsonObject g, Args a)
        {
            var row = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> p in g)
            {
                if (p.Key != "cate")
                {
                    row[p.Key] = p.Value?.DeepClone();
                }
            }
            JsonArray cate = (JsonArray)g["cate"];
            row["id"] = Text(g["goods_id"]);
            row["img"] = a.Abs(Text(g["img"]));
            row["image"] = a.Abs(Text(g["img"]));
            row["file"] = a.Abs(Text(g["file"]));
            row["shop_id"] = Text(g["brand_id"]);
            row["category_id"] = cate.Count > 0 ? Text(cate[0]) : "0";
            return row;
        }

        /// <summary>brandType: the brands.</summary>
        public JsonObject BrandTypes(Args a)
        {
            var rows = store.List("brands").Select(b => (JsonNode)new JsonObject { ["id"] = Text(b["id"]), ["name"] = Text(b["name"]) });
            return Ok(new JsonArray(rows.ToArray()));
        }

        /// <summary>brandGoods: the goods of one brand.</summary>
        public JsonObject BrandGoods(Args a)
        {
            var goods = store.List("goods").OfType<JsonObject>().Where(g => Text(g["brand_id"]) == a["brand_id"]);
            return Paged(goods.Select(g => (JsonNode)GoodsRow(g, a)), a);
        }

        /// <summary>
        /// pingpaiguan: brands by name and by category of their goods, keyed "0".."n-1" with the
        /// row count as the last entry (the client stops one short).
        /// </summary>
        public JsonObject BrandHall(Args a)
        {
            string name = a["name"];
            int.TryParse(a["categoryid"], out int cate);
            var brands = store.List("brands").Where(b => Text(b["name"]).Contains(name)
                && (cate == 0 || store.List("goods").Any(g => Text(g["brand_id"]) == Text(b["id"])
                    && ((JsonArray)g["cate"]).Any(x => store.IsUnder((int)x, cate))))).ToList();
            int total = (brands.Count + PageSize - 1) / PageSize;
            var rows = brands.Skip((a.Page - 1) * PageSize).Take(PageSize).Select(b => (JsonNode)new JsonObject
            {
                ["brand_id"] = Text(b["id"]),
                ["name"] = Text(b["name"]),
                ["brand_logo"] = a.Abs(Text(b["logo"]))
            }).ToArray();
            JsonObject reply = Ok(Keyed(new JsonArray(rows), "count", rows.Length));
            reply["extend_data"] = new JsonObject { ["page_total"] = total };
            return reply;
        }

        /// <summary>roomType / roomStyle: the dropdown lists, read both as id/name and class_id/class_name.</summary>
        public JsonObject RoomList(Args a, string kind)
        {
            var rows = ((JsonArray)store.Doc("rooms")[kind]).Select(r => (JsonNode)new JsonObject
            {
                ["id"] = Text(r["id"]),
                ["name"] = Text(r["name"]),
                ["sort"] = Text(r["sort"]),
                ["create_time"] = Text(r["create_time"]),
                ["class_id"] = Text(r["id"]),
                ["class_name"] = Text(r["name"])
            });
            return Ok(new JsonArray(rows.ToArray()));
        }

        /// <summary>material_Type: the material kinds.</summary>
        public JsonObject MaterialTypes(Args a)
        {
            var rows = store.List("materials").Select(m => (JsonNode)new JsonObject { ["id"] = Text(m["id"]), ["name"] = Text(m["name"]) });
            return Ok(new JsonArray(rows.ToArray()));
        }

        /// <summary>material_Class: the materials of one kind (all kinds when type_id is empty).</summary>
        public JsonObject MaterialClass(Args a)
        {
            var goods = store.List("goods").OfType<JsonObject>()
                .Where(g => (int)g["mat_type"] != 0 && (a["type_id"] == "" || Text(g["mat_type"]) == a["type_id"]));
            return Paged(goods.Select(g => (JsonNode)GoodsRow(g, a)), a);
        }

        /// <summary>
        /// yigui_material: the board materials of custom cabinets, for an older WWW page that reads
        /// data keyed by row with extend_data as its last entry.
        /// </summary>
        public JsonObject CabinetMaterials(Args a)
        {
            List<JsonObject> found = store.List("goods").OfType<JsonObject>().Where(g => (int)g["mat_type"] == 3).ToList();
            int total = (found.Count + PageSize - 1) / PageSize;
            var rows = found.Skip((a.Page - 1) * PageSize).Take(PageSize).Select(g => (JsonNode)GoodsRow(g, a)).ToArray();
            JsonObject reply = Ok(Keyed(new JsonArray(rows), "extend_data", new JsonObject { ["page_total"] = total }));
            reply["extend_data"] = new JsonObject { ["page_total"] = total };
            return reply;
        }

        #endregion

        #region plans

        /// <summary>
        /// templetHouse: the template houses. The client reads rows up to a last entry that is not
        /// a row (no id): it carries the count.
        /// </summary>
        public JsonObject Templets(Args a)
        {
            return TempletRows(Orders(0, true), a);
        }

        private static JsonObject TempletRows(IEnumerable<JsonObject> found, Args a)
        {
            var rows = new JsonArray(found.Select(o => (JsonNode)PlanRow(o, a)).ToArray());
            rows.Add(new JsonObject { ["count"] = rows.Count });
            return Ok(rows);
        }

        /// <summary>search_TempletHouse: templates by style, room type and name (empty = any).</summary>
        public JsonObject SearchTemplets(Args a)
        {
            string text = a["name"];
            var found = Orders(0, true).Where(o => (a["style"] == "" || Text(o["style"]) == a["style"])
                && (a["type"] == "" || Text(o["zone"]) == a["type"])
                && Text(o["name"]).Contains(text));
            return TempletRows(found, a);
        }

        /// <summary>saveHuxingJson: the user's saved plans, newest first.</summary>
        public JsonObject MyPlans(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            return Paged(Orders(uid, false).Reverse().Select(o => (JsonNode)PlanRow(o, a)), a);
        }

        /// <summary>
        /// service / editService: stores a plan. content is the URL of the plan JSON (put on the
        /// object store by the client); raw JSON is kept as a file instead. img (base64 JPG of the
        /// top view) becomes a file. service answers the new order's id. editService with id 0 (a plan
        /// with no order yet: opened from a template or never saved) stores a new order as service does.
        /// </summary>
        public JsonObject SavePlan(Args a, bool edit)
        {
            edit &= a["id"] != "0";
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            byte[] picture = null;
            string sent = a["img"];
            if (sent != "" && !sent.StartsWith("http") && !sent.StartsWith("/files/"))
            {
                picture = new byte[sent.Length];
                if (!Convert.TryFromBase64String(sent, picture, out int size))
                {
                    return Fail(100, "图片数据无效");
                }
                Array.Resize(ref picture, size);
            }
            JsonArray orders = store.List("orders");
            JsonObject order;
            if (edit)
            {
                order = Order(a["id"]);
                if (order == null || (int)order["uid"] != uid)
                {
                    return Fail(404, "方案不存在");
                }
            }
            else
            {
                int id = store.NextId(orders);
                order = new JsonObject
                {
                    ["id"] = id,
                    ["guid"] = "PLN" + id.ToString("D10"),
                    ["uid"] = uid,
                    ["templet"] = false,
                    ["content"] = new JsonArray()
                };
                orders.Add(order);
            }
            string guid = Text(order["guid"]);
            JsonArray content = (JsonArray)order["content"];
            foreach (string key in new[] { "name", "user", "phone", "address", "comment", "type", "style", "zone", "model_ids", "room", "img" })
            {
                if (a.Has(key) || !edit)
                {
                    order[key] = a[key];
                }
            }
            order["atime"] = Now();
            if (picture != null)
            {
                string file = "/files/plans/" + guid + ".jpg";
                File.WriteAllBytes(Path.Combine(store.Root, file.TrimStart('/')), picture);
                order["img"] = file;
            }
            string plan = a["content"];
            if (plan.StartsWith("{"))
            {
                string file = "/files/plans/" + guid + "-" + content.Count + ".json";
                File.WriteAllText(Path.Combine(store.Root, file.TrimStart('/')), plan);
                plan = file;
            }
            content.Add(new JsonObject { ["content"] = plan, ["atime"] = Now() });
            store.Save("orders");
            JsonObject reply = Ok("", "保存成功");
            reply["id"] = Text(order["id"]);
            return reply;
        }

        /// <summary>backHuxingOrderDeatail: a plan (the user's own or a template) with every saved version in content.</summary>
        public JsonObject PlanDetail(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            JsonObject o = Order(a["oid"]);
            if (o == null || ((int)o["uid"] != uid && !(bool)o["templet"]))
            {
                return Fail(404, "方案不存在");
            }
            var content = ((JsonArray)o["content"]).Select(c => (JsonNode)new JsonObject
            {
                ["content"] = a.Abs(Text(c["content"])),
                ["atime"] = Text(c["atime"])
            });
            var data = new JsonObject
            {
                ["id"] = Text(o["id"]),
                ["guid"] = Text(o["guid"]),
                ["name"] = Text(o["name"]),
                ["img"] = a.Abs(Text(o["img"])),
                ["user"] = Text(o["user"]),
                ["phone"] = Text(o["phone"]),
                ["style"] = Text(o["style"]),
                ["zone"] = Text(o["zone"]),
                ["atime"] = Text(o["atime"]),
                ["content"] = new JsonArray(content.ToArray())
            };
            return Ok(data);
        }

        private IEnumerable<JsonObject> Orders(int uid, bool templet)
        {
            return store.List("orders").OfType<JsonObject>().Where(o => (bool)o["templet"] == templet && (templet || (int)o["uid"] == uid));
        }

        private JsonObject Order(string id)
        {
            return store.List("orders").OfType<JsonObject>().FirstOrDefault(o => id != "" && (Text(o["id"]) == id || Text(o["guid"]) == id));
        }

        private static JsonObject PlanRow(JsonObject o, Args a)
        {
            return new JsonObject
            {
                ["id"] = Text(o["id"]),
                ["guid"] = Text(o["guid"]),
                ["name"] = Text(o["name"]),
                ["img"] = a.Abs(Text(o["img"])),
                ["atime"] = Text(o["atime"])
            };
        }

        #endregion

        #region collections and records

        /// <summary>addMyCollection: keeps one goods in the user's collection.</summary>
        public JsonObject AddCollection(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            JsonObject g = Goods(a["id"]);
            if (g == null)
            {
                return Fail(404, "商品不存在");
            }
            JsonArray list = store.List("collections");
            if (list.Any(c => (int)c["uid"] == uid && Text(c["guid"]) == Text(g["guid"])))
            {
                return Ok("", "已收藏");
            }
            list.Add(new JsonObject { ["uid"] = uid, ["guid"] = Text(g["guid"]), ["atime"] = Now() });
            store.Save("collections");
            return Ok("", "收藏成功");
        }

        /// <summary>myCollection / shiyongjilu: the goods the user collected / used, newest first.</summary>
        public JsonObject UserGoods(Args a, string list)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            var rows = store.List(list).Where(c => (int)c["uid"] == uid).Reverse()
                .Select(c => (Entry: c, Goods: Goods(Text(c["guid"]))))
                .Where(p => p.Goods != null)
                .Select(p => (JsonNode)new JsonObject
                {
                    ["guid"] = Text(p.Goods["guid"]),
                    ["goods_id"] = Text(p.Goods["goods_id"]),
                    ["name"] = Text(p.Goods["name"]),
                    ["img"] = a.Abs(Text(p.Goods["img"])),
                    ["atime"] = Text(p.Entry["atime"])
                });
            return Paged(rows, a);
        }

        /// <summary>userModel: goods the user owns (records with a uid).</summary>
        public JsonObject UserModels(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            var rows = store.List("goods").OfType<JsonObject>().Where(g => g["uid"] != null && (int)g["uid"] == uid)
                .Select(g => (JsonNode)new JsonObject
                {
                    ["guid"] = Text(g["guid"]),
                    ["name"] = Text(g["name"]),
                    ["img"] = a.Abs(Text(g["img"])),
                    ["atime"] = Text(g["atime"])
                });
            return Paged(rows, a);
        }

        #endregion

        #region renders and feedback

        /// <summary>renderImage: stores a render (base64 JPG) for an order.</summary>
        public JsonObject SaveRender(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(a["image"]);
            }
            catch (FormatException)
            {
                return Fail(100, "图片数据无效");
            }
            JsonArray renders = store.List("renders");
            int id = store.NextId(renders);
            string file = "/files/renders/render_" + id + ".jpg";
            File.WriteAllBytes(Path.Combine(store.Root, file.TrimStart('/')), bytes);
            var r = new JsonObject { ["id"] = id, ["uid"] = uid, ["oid"] = a["oid"], ["image"] = file, ["atime"] = Now() };
            foreach (string key in new[] { "type", "resolution", "rotio", "light", "camera_params", "scene_id", "room", "name" })
            {
                r[key] = a[key];
            }
            renders.Add(r);
            store.Save("renders");
            return Ok("", "渲染图保存成功");
        }

        /// <summary>orderImageList: the renders of an order, newest first.</summary>
        public JsonObject RenderList(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            var rows = store.List("renders").Where(r => (int)r["uid"] == uid && Text(r["oid"]) == a["oid"]).Reverse()
                .Select(r => (JsonNode)new JsonObject
                {
                    ["id"] = Text(r["id"]),
                    ["oid"] = Text(r["oid"]),
                    ["image"] = a.Abs(Text(r["image"])),
                    ["type"] = Text(r["type"]),
                    ["name"] = Text(r["name"]),
                    ["room"] = Text(r["room"]),
                    ["atime"] = Text(r["atime"])
                });
            return Ok(new JsonArray(rows.ToArray()));
        }

        /// <summary>delImage: deletes one of the user's renders, named by its URL or file name.</summary>
        public JsonObject DeleteRender(Args a)
        {
            int uid = Uid(a);
            if (uid == 0)
            {
                return Fail(100, "未登录");
            }
            string name = Path.GetFileName(a["image"]);
            JsonArray renders = store.List("renders");
            JsonNode r = renders.FirstOrDefault(x => (int)x["uid"] == uid && name != "" && Path.GetFileName(Text(x["image"])) == name);
            if (r == null)
            {
                return Fail(404, "图片不存在");
            }
            File.Delete(Path.Combine(store.Root, Text(r["image"]).TrimStart('/')));
            renders.Remove(r);
            store.Save("renders");
            return Ok("删除成功", "删除成功");
        }

        /// <summary>makeComplaints: keeps a feedback message.</summary>
        public JsonObject Feedback(Args a)
        {
            if (a["content"] == "")
            {
                return Fail(100, "反馈内容不能为空");
            }
            JsonArray list = store.List("feedback");
            list.Add(new JsonObject
            {
                ["id"] = store.NextId(list),
                ["uid"] = Uid(a) != 0 ? Uid(a).ToString() : a["uid"],
                ["title"] = a["title"],
                ["content"] = a["content"],
                ["time"] = a["time"]
            });
            store.Save("feedback");
            return Ok("", "感谢您的反馈");
        }

        #endregion

        #region browser pages

        /// <summary>panoramaImg: a page showing one render.</summary>
        public string PanoramaPage(Args a)
        {
            JsonNode r = store.List("renders").FirstOrDefault(x => Text(x["id"]) == a["id"] && Text(x["oid"]) == a["oid"]);
            if (r == null)
            {
                return null;
            }
            return Page(Text(r["name"]), "<img src=\"" + a.Abs(Text(r["image"])) + "\">");
        }

        /// <summary>commodityDetails: a page describing one goods.</summary>
        public string GoodsPage(Args a)
        {
            JsonObject g = Goods(a["id"]);
            if (g == null)
            {
                return null;
            }
            string body = "<img src=\"" + a.Abs(Text(g["img"])) + "\"><p>" + WebUtility.HtmlEncode(Text(g["goods_no"]))
                + "</p><p>¥" + WebUtility.HtmlEncode(Text(g["sell_price"])) + "</p>";
            return Page(Text(g["name"]), body);
        }

        private static string Page(string title, string body)
        {
            var sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>");
            sb.Append(WebUtility.HtmlEncode(title)).Append("</title></head><body><h1>").Append(WebUtility.HtmlEncode(title));
            return sb.Append("</h1>").Append(body).Append("</body></html>").ToString();
        }

        #endregion
    }
}
