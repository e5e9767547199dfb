/*
 * Stand-in for the game platform's server, which can't be had: a small HTTP server on this
 * machine's loopback answering the paths the library's services call, in the same formats (a JSON
 * envelope with Code "0" for success, or XML documents). It keeps its own state: the apps it
 * knows with their configuration, the tokens it issued, goods and channels, the players' assets
 * and orders, ad units, reviews, certification, uploads and the events it received. A request
 * that carries a sign is checked against the app's key. Point the library at it with the
 * SELDALOR_SERVER setting (or MTransport.ServerOverride), set to Address.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace SeldaLor.Stubs
{
    public sealed class PlatformServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> _tokens = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> _apps = new ConcurrentDictionary<string, string>();
        private readonly Dictionary<string, (string Price, string[] Channels)> _goods = new Dictionary<string, (string, string[])>();
        private readonly ConcurrentDictionary<string, List<(string Id, string Price)>> _assets = new ConcurrentDictionary<string, List<(string, string)>>();
        private readonly Dictionary<string, List<(string Id, string Source)>> _adUnits = new Dictionary<string, List<(string, string)>>();
        private readonly ConcurrentDictionary<string, int> _reviews = new ConcurrentDictionary<string, int>();
        private readonly ConcurrentDictionary<string, string> _certification = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, byte[]> _files = new ConcurrentDictionary<string, byte[]>();

        public PlatformServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Address);
            _listener.Start();
            _ = Task.Run(ServeAsync);
        }

        public string Address { get; }

        /// <summary>
        /// The event ids received on log/sdk, in order.
        /// </summary>
        public ConcurrentQueue<string> Events { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Registers an app with its configuration: the inner XML of the init reply's Config
        /// element (Share, WebViewConfig, AntiAddiction, AppsFlyerConfig, KochavaConfig).
        /// </summary>
        public void AddApp(string appKey, string config = "") => _apps[appKey] = config;

        /// <summary>
        /// Issues a token of a known app, as init does.
        /// </summary>
        public string IssueToken(string appKey)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = appKey;
            return token;
        }

        public void AddGoods(string goodsKey, string price, params string[] channelCodes) => _goods[goodsKey] = (price, channelCodes);

        public void AddAsset(string token, string assetId, string price) => _assets.GetOrAdd(token, _ => new List<(string, string)>()).Add((assetId, price));

        public void AddAd(string adUnit, string adId, string source)
        {
            if (!_adUnits.TryGetValue(adUnit, out var ads))
            {
                _adUnits[adUnit] = ads = new List<(string, string)>();
            }
            ads.Add((adId, source));
        }

        public byte[] GetFile(string id) => _files.TryGetValue(id, out var bytes) ? bytes : null;

        public void Dispose() => _listener.Close();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var parameters = ReadParameters(request, out var body);
            var path = request.Url.AbsolutePath.Trim('/');
            int status;
            string reply;
            try
            {
                (status, reply) = SignIsValid(parameters) ? Route(path, parameters, body) : (200, Envelope("1001", "bad sign", null));
            }
            catch (Exception ex)
            {
                (status, reply) = (500, ex.Message);
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = reply.StartsWith("<", StringComparison.Ordinal) ? "application/xml" : "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private (int, string) Route(string path, Dictionary<string, string> p, byte[] body)
        {
            p.TryGetValue("token", out var token);
            var player = token != null && _tokens.ContainsKey(token);
            switch (path)
            {
                case "log/sdk":
                case "log/exception":
                    if (!_apps.ContainsKey(Get(p, "app_key")))
                    {
                        return (200, Envelope("1003", "unknown app", null));
                    }
                    if (path == "log/sdk")
                    {
                        Events.Enqueue(Get(p, "event_id"));
                    }
                    return (200, Envelope("0", string.Empty, null));
                case "init":
                    if (!_apps.ContainsKey(Get(p, "key")))
                    {
                        return (403, "unknown app");
                    }
                    return (200, $"<App><Token><Id>{IssueToken(p["key"])}</Id></Token><Payment><Url>{Address}pay</Url></Payment><Assets></Assets><Config>{_apps[p["key"]]}</Config></App>");
                case "auth/token":
                    return _apps.ContainsKey(Get(p, "key")) ? (200, Envelope("0", string.Empty, IssueToken(p["key"]))) : (200, Envelope("1003", "unknown app", null));
                case "auth/player":
                    return _tokens.ContainsKey(Get(p, "apptoken")) ? (200, Envelope("0", string.Empty, new { AccessToken = Guid.NewGuid().ToString("N") })) : (200, Envelope("1002", "unknown token", null));
                case "initlanguage_1_1":
                    return (200, Envelope("0", string.Empty, new[] { new { Id = "Phone", Icon = string.Empty, Used = true, Width = 0, Height = 0 } }));
                case "initmarketing":
                case "initcid":
                case "ad1_1/show":
                case "ad1_1/click":
                case "ad1_1/install":
                    return (200, "<ResultResponse><Result>success</Result></ResultResponse>");
                case "review/status":
                    return (200, Envelope("0", string.Empty, _reviews.TryGetValue(Get(p, "key") + "/" + Get(p, "userid"), out var count) ? count : 0));
                case "review":
                    _reviews.AddOrUpdate(Get(p, "key") + "/" + Get(p, "userid"), 1, (_, n) => n + 1);
                    return (200, Envelope("0", string.Empty, "1"));
                case "certification":
                    if (!player)
                    {
                        return (200, Envelope("1002", "unknown token", null));
                    }
                    _certification[token] = "Certified";
                    return (200, Envelope("0", string.Empty, "Certified"));
                case "certification/status":
                    return player ? (200, Envelope("0", string.Empty, _certification.TryGetValue(token, out var state) ? state : "None")) : (200, Envelope("1002", "unknown token", null));
                case "upload/image":
                    if (!player || body == null || body.Length == 0)
                    {
                        return (200, Envelope("1004", "no file", null));
                    }
                    var fileId = Guid.NewGuid().ToString("N");
                    _files[fileId] = body;
                    return (200, Envelope("0", string.Empty, Address + "files/" + fileId));
                case "store/getGoodsPay":
                    if (!player || !_goods.TryGetValue(Get(p, "goodskey"), out var goods))
                    {
                        return (404, "unknown goods");
                    }
                    var channels = string.Concat(goods.Channels.Select(c => $"<ChannelModel><Code>{c}</Code><Type>S</Type><Country>{Get(p, "region")}</Country><OpenTargetFlag>InAppWebView</OpenTargetFlag></ChannelModel>"));
                    return (200, $"<PayChannelResponse><GoodsInfo><Price>{goods.Price}</Price></GoodsInfo><Channels>{channels}</Channels></PayChannelResponse>");
                case "assets":
                    if (!player)
                    {
                        return (403, "unknown token");
                    }
                    var owned = _assets.TryGetValue(token, out var list) ? list.ToList() : new List<(string Id, string Price)>();
                    return (200, $"<UpdateAssetsResponse><Assets>{string.Concat(owned.Select(a => $"<AssetItem><Id>{a.Id}</Id><DigitalGoods><Price>{a.Price}</Price></DigitalGoods></AssetItem>"))}</Assets></UpdateAssetsResponse>");
                case "asset/use":
                    var used = player && _assets.TryGetValue(token, out var mine) && mine.RemoveAll(a => a.Id == Get(p, "assetid")) > 0;
                    return (200, $"<UseAssetResponse><Result>{(used ? "true" : "false")}</Result></UseAssetResponse>");
                case "ad1_1/index":
                    var ads = _adUnits.TryGetValue(Get(p, "advertplaceKey"), out var unit) ? unit : new List<(string Id, string Source)>();
                    return (200, $"<AdUnit><RefreshTime>30</RefreshTime><CloseBtn>1</CloseBtn>{string.Concat(ads.Select(a => $"<Ad><Id>{a.Id}</Id><ResourceId>{a.Id}</ResourceId><ResourceType>Image</ResourceType><Source>{a.Source}</Source></Ad>"))}</AdUnit>");
                case "ad1_1/tasks":
                    return (200, "<Tasks></Tasks>");
                case "track/json":
                    return (200, "{\"success\":\"1\"}");
                default:
                    if (path.StartsWith("refresh/", StringComparison.Ordinal))
                    {
                        return _tokens.ContainsKey(path.Substring("refresh/".Length)) ? (200, Envelope("0", string.Empty, null)) : (200, Envelope("1002", "unknown token", null));
                    }
                    return (404, "not found");
            }
        }

        /// <summary>
        /// A request with a sign must be signed with its app's key: the MD5 of its other parameters
        /// as sorted key=value pairs joined by '&amp;', followed by the key. A request whose app is
        /// unknown is left to its path to refuse.
        /// </summary>
        private bool SignIsValid(Dictionary<string, string> p)
        {
            if (!p.TryGetValue("sign", out var sign))
            {
                return true;
            }
            var appKey = p.TryGetValue("key", out var key) ? key
                : p.TryGetValue("app_key", out var appKeyParameter) ? appKeyParameter
                : p.TryGetValue("token", out var token) && _tokens.TryGetValue(token, out var tokenApp) ? tokenApp
                : null;
            if (appKey == null || !_apps.ContainsKey(appKey))
            {
                return true;
            }
            var text = string.Join("&", p.Where(e => e.Key != "sign").OrderBy(e => e.Key, StringComparer.Ordinal).Select(e => e.Key + "=" + e.Value));
            var expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text + appKey))).ToLowerInvariant();
            return expected == sign;
        }

        private static Dictionary<string, string> ReadParameters(HttpListenerRequest request, out byte[] body)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var key in request.QueryString.AllKeys.Where(k => k != null))
            {
                parameters[key] = request.QueryString[key];
            }
            using var buffer = new MemoryStream();
            request.InputStream.CopyTo(buffer);
            body = buffer.ToArray();
            if (request.ContentType?.StartsWith("application/x-www-form-urlencoded", StringComparison.Ordinal) == true)
            {
                foreach (var pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Split('=', 2);
                    parameters[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
                }
            }
            return parameters;
        }

        private static string Get(Dictionary<string, string> p, string key) => p.TryGetValue(key, out var value) ? value : string.Empty;

        private static string Envelope(string code, string message, object data) =>
            JsonSerializer.Serialize(new { Code = code, Message = message, Data = data });
    }
}
