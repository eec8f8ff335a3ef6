// Stand-in for the app's back end and file host: answers the *.php calls from ServerData/data.json,
// keeps sign-in tokens, favourites and feedback in memory, and serves the files under ServerData/files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StubServer
{
    public sealed class BackEnd : IDisposable
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly string[] LocalPaths = { "images/", "shop/", "update/" };
        private const int FavoritePageSize = 10;
        private const int ProductPageSize = 6;

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _files = Path.Combine(AppContext.BaseDirectory, "ServerData", "files") + Path.DirectorySeparatorChar;
        private readonly JsonObject _data;
        private readonly object _lock = new object();
        // user id -> the user's current token; token -> user id of a token a newer sign-in replaced
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _staleTokens = new Dictionary<string, string>();
        // "userId/type" -> favourites, newest first: { id, create_time }
        private readonly Dictionary<string, List<string[]>> _favorites = new Dictionary<string, List<string[]>>();
        private readonly List<string[]> _feedback = new List<string[]>();

        public string Url { get; }

        public BackEnd(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "data.json"))).AsObject();
            string now = Now();
            foreach (JsonNode user in _data["users"].AsArray())
            {
                Favorites(Str(user, "id"), "1").AddRange(user["goods"].AsArray().Select(n => new[] { (string)n, now }));
                Favorites(Str(user, "id"), "2").AddRange(user["shops"].AsArray().Select(n => new[] { (string)n, now }));
            }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        // Changes what Version/getVersion.php answers (type "1": the update cannot be ignored; no version: success false).
        public void SetVersion(string version, string type)
        {
            lock (_lock)
            {
                _data["version"]["version"] = version;
                _data["version"]["type"] = type;
            }
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                byte[] body = null;
                string type = "application/json; charset=utf-8";
                if (path.EndsWith(".php"))
                {
                    Dictionary<string, string> form = ReadForm(context.Request);
                    JsonObject answer;
                    lock (_lock)
                    {
                        answer = Answer(path, form);
                    }
                    if (answer != null)
                        body = Encoding.UTF8.GetBytes(answer.ToJsonString(JsonOptions));
                }
                else
                {
                    string file = Path.GetFullPath(Path.Combine(_files, path));
                    if (file.StartsWith(_files) && File.Exists(file))
                    {
                        body = File.ReadAllBytes(file);
                        type = ContentType(file);
                    }
                }
                if (body == null)
                {
                    response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("Not found");
                    type = "text/plain";
                }
                response.ContentType = type;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("StubServer: " + e.Message);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0)
                    form[WebUtility.UrlDecode(pair)] = "";
                else
                    form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        private static string ContentType(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".png": return "image/png";
                case ".html": return "text/html; charset=utf-8";
                case ".apk": return "application/vnd.android.package-archive";
                default: return "application/octet-stream";
            }
        }

        private JsonObject Answer(string path, Dictionary<string, string> form)
        {
            string userId = Field(form, "userId");
            string type = Field(form, "type");
            bool stale = _staleTokens.TryGetValue(Field(form, "token"), out string owner) && owner == userId;
            switch (path)
            {
                case "User/Login.php":
                    return Login(Field(form, "mobile"), Field(form, "password"));
                case "Version/getVersion.php":
                    return _data["version"]["version"] == null ? Reply(false, "暂无版本信息", null) : Reply(true, "", _data["version"].DeepClone());
                case "User/UserContact.php":
                    if (stale)
                        return Stale();
                    _feedback.Add(new[] { userId, Field(form, "fb_content"), Field(form, "fb_liaison") });
                    return Reply(true, "提交成功，感谢您的反馈", null);
                case "User/setUserCollect.php":
                    return stale ? Stale() : SetCollect(userId, type, Field(form, "pid"), Field(form, "is_collect") == "1");
                case "User/getUserCollect.php":
                    return stale ? Stale() : GetCollect(userId, type, Page(form));
                case "Product/getStoreCategory.php":
                    return StoreCategory(userId, Field(form, "storeId"));
                case "Product/getProductList.php":
                    return ProductList(Field(form, "catId"), Page(form));
                case "Product/selectCode.php":
                    JsonNode code = _data["codes"][Field(form, "code")];
                    return code == null ? Reply(false, "该码不存在\n请确认后重试", null) : Reply(true, "", code.DeepClone());
                case "Product/getProductInfo.php":
                    return ProductInfo(userId, Field(form, "goodsId"));
                default:
                    return null;
            }
        }

        private JsonObject Login(string mobile, string password)
        {
            JsonNode user = _data["users"].AsArray().FirstOrDefault(u => Str(u, "mobile") == mobile && Str(u, "password") == password);
            if (user == null)
                return Reply(false, "手机号或密码错误", null);
            string id = Str(user, "id");
            if (_tokens.TryGetValue(id, out string old))
                _staleTokens[old] = id;
            string token = Guid.NewGuid().ToString("N");
            _tokens[id] = token;
            JsonObject info = new JsonObject { ["id"] = id, ["mobile"] = Str(user, "mobile"), ["email"] = Str(user, "email") };
            return Reply(true, "登录成功", new JsonObject { ["token"] = token, ["userInfo"] = info });
        }

        private JsonObject SetCollect(string userId, string type, string id, bool add)
        {
            if (Find(type == "2" ? "shops" : "products", id) == null)
                return Reply(false, type == "2" ? "店铺不存在" : "商品不存在", null);
            List<string[]> list = Favorites(userId, type);
            list.RemoveAll(f => f[0] == id);
            if (add)
                list.Insert(0, new[] { id, Now() });
            return Reply(true, add ? "收藏成功" : "取消收藏成功", null);
        }

        private JsonObject GetCollect(string userId, string type, int page)
        {
            JsonArray items = new JsonArray();
            foreach (string[] f in Favorites(userId, type).Skip((page - 1) * FavoritePageSize).Take(FavoritePageSize))
            {
                if (type == "2")
                {
                    JsonNode shop = Find("shops", f[0]);
                    items.Add(new JsonObject { ["tu_name"] = Str(shop, "name"), ["create_time"] = f[1], ["tu_src"] = Str(shop, "img"), ["tu_id"] = f[0] });
                }
                else
                {
                    JsonNode product = Find("products", f[0]);
                    items.Add(new JsonObject { ["product_name"] = Str(product, "name"), ["create_time"] = f[1], ["product_src"] = Str(product, "img"), ["product_id"] = f[0] });
                }
            }
            return Reply(true, "", items);
        }

        private JsonObject StoreCategory(string userId, string storeId)
        {
            JsonNode shop = Find("shops", storeId);
            if (shop == null)
                return Reply(false, "店铺不存在", null);
            return Reply(true, "", new JsonObject
            {
                ["favorited"] = IsFavorite(userId, "2", storeId),
                ["store_name"] = Str(shop, "name"),
                ["goods_info"] = shop["goods_info"].DeepClone()
            });
        }

        private JsonObject ProductList(string catId, int page)
        {
            JsonArray items = new JsonArray();
            foreach (JsonNode p in _data["products"].AsArray().Where(p => Str(p, "cat") == catId).Skip((page - 1) * ProductPageSize).Take(ProductPageSize))
            {
                items.Add(new JsonObject { ["name"] = Str(p, "name"), ["img_url"] = Str(p, "img"), ["id"] = Str(p, "id") });
            }
            return Reply(true, "", items);
        }

        // Every product shares the configurator data of "product"; a product's own keys override it.
        private JsonObject ProductInfo(string userId, string id)
        {
            JsonNode product = Find("products", id);
            if (product == null || product["offline"] != null)
                return Reply(false, "商品不存在或已下架", null);
            JsonObject info = _data["product"].DeepClone().AsObject();
            foreach (KeyValuePair<string, JsonNode> pair in product.AsObject())
            {
                if (pair.Key != "store" && pair.Key != "cat" && pair.Key != "img")
                    info[pair.Key] = pair.Value.DeepClone();
            }
            info["store_id"] = Str(product, "store");
            info["favorited"] = IsFavorite(userId, "1", id);
            foreach (JsonNode frame in info["frame_list"].AsArray())
            {
                frame["data"] = frame["data"].ToJsonString(JsonOptions);
            }
            return Reply(true, "", info);
        }

        private JsonObject Reply(bool success, string msg, JsonNode data, int code = 0)
        {
            data ??= new JsonObject();
            Localize(data);
            return new JsonObject { ["success"] = success, ["msg"] = msg, ["code"] = code != 0 ? code : success ? 200 : -1, ["data"] = data };
        }

        private JsonObject Stale()
        {
            return Reply(false, "此账号已在其它设备登录，请重新登录", null, -204);
        }

        // Relative addresses of this server's files (images/…, shop/…, update/…) become absolute ones.
        private void Localize(JsonNode node)
        {
            List<JsonNode> children = node is JsonObject o ? o.Select(p => p.Value).ToList() : node is JsonArray a ? a.ToList() : new List<JsonNode>();
            foreach (JsonNode child in children)
            {
                if (child is JsonValue v && v.TryGetValue(out string s) && LocalPaths.Any(s.StartsWith))
                    child.ReplaceWith(Url + s);
                else if (child != null)
                    Localize(child);
            }
        }

        private JsonNode Find(string list, string id)
        {
            return _data[list].AsArray().FirstOrDefault(n => Str(n, "id") == id);
        }

        private List<string[]> Favorites(string userId, string type)
        {
            string key = userId + "/" + type;
            if (!_favorites.TryGetValue(key, out List<string[]> list))
                _favorites[key] = list = new List<string[]>();
            return list;
        }

        private bool IsFavorite(string userId, string type, string id)
        {
            return Favorites(userId, type).Exists(f => f[0] == id);
        }

        private static int Page(Dictionary<string, string> form)
        {
            return int.TryParse(Field(form, "page"), out int page) && page > 0 ? page : 1;
        }

        private static string Field(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out string value) ? value : "";
        }

        private static string Str(JsonNode node, string key)
        {
            return (string)node?[key] ?? "";
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
