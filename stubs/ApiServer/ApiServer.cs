// スタブ: ベンダーAPIサーバーの代替（本物のサーバーではありません）。
// http://127.0.0.1:{port}/api/{action} へのフォーム POST に JSON で応答する（ライセンス系は常に拒否）。
// informations: ファイルの内容、update(/download): 更新フォルダの *.msi、error: ファイルへ追記。
// 起動: mono ApiServer.exe <port> <informationsFile> <updateFolder> <errorsFile>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Jet.Stubs
{
    public class ApiServer
    {
        static readonly Dictionary<string, string> Refusals = new Dictionary<string, string>
        {
            ["agent/auth"] = "代理店コードまたはパスワードが正しくありません。",
            ["license/activate"] = "ライセンスコードが正しくありません。",
            ["login/auth"] = "ログインIDまたはパスワードが正しくありません。",
            ["license/inactivate"] = "ライセンスが見つかりません。",
        };
        const string Ok = "{\"status\":\"ok\"";

        readonly HttpListener listener = new HttpListener();
        readonly object errorsLock = new object();
        string infoFile, updateFolder, errorsFile;

        public static ApiServer Start(int port, string informationsFile, string updateFolder, string errorsFile)
        {
            var s = new ApiServer { infoFile = informationsFile, updateFolder = updateFolder, errorsFile = errorsFile };
            s.listener.Prefixes.Add($"http://127.0.0.1:{port}/api/");
            s.listener.Start();
            new Thread(s.Loop) { IsBackground = true }.Start();
            return s;
        }

        public void Stop() { try { listener.Close(); } catch { } }

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1], args[2], args[3]);
            Console.WriteLine($"スタブAPIサーバー: http://127.0.0.1:{args[0]}/api/ で待機中");
            Thread.Sleep(Timeout.Infinite);
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                try
                {
                    (int status, object body) r;
                    try { r = Handle(ctx.Request); } catch (Exception e) { r = (500, Ng(e.Message)); }
                    var res = ctx.Response;
                    var data = r.body as byte[] ?? Encoding.UTF8.GetBytes((string)r.body);
                    res.StatusCode = r.status;
                    res.ContentType = r.body is byte[] ? "application/octet-stream" : "application/json; charset=utf-8";
                    res.ContentLength64 = data.Length;
                    res.OutputStream.Write(data, 0, data.Length);
                    res.Close();
                }
                catch { }
            }
        }

        (int, object) Handle(HttpListenerRequest req)
        {
            if (req.HttpMethod != "POST") return (405, Ng("POST のみ受け付けます。"));
            var path = req.Url.AbsolutePath.Trim('/');
            var action = path.Length > 3 ? path.Substring(4) : "";
            var form = new Dictionary<string, string>();
            foreach (var pair in new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd().Split('&'))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                if (kv.Length == 2) form[Decode(kv[0])] = Decode(kv[1]);
            }
            string F(string k) => form.TryGetValue(k, out var v) ? v : "";

            if (Refusals.TryGetValue(action, out var refusal)) return (200, Ng(refusal));
            switch (action)
            {
                case "informations":
                    var info = File.Exists(infoFile) ? File.ReadAllText(infoFile).Trim() : "";
                    return (200, Ok + ",\"informations\":" + (info == "" ? "[]" : info) + "}");
                case "update":
                    var msi = Installers().FirstOrDefault();
                    if (msi == null) return (200, Ok + "}");
                    var md5 = string.Concat(MD5.Create().ComputeHash(File.ReadAllBytes(msi)).Select(b => b.ToString("x2")));
                    return (200, Ok + ",\"update\":{\"Version\":" + Q(VersionOf(msi)) + ",\"BeforeVersion\":" + Q(F("version"))
                        + ",\"ProductBinary\":" + Q(Path.GetFileName(msi)) + ",\"PublishedAt\":" + Q(File.GetLastWriteTime(msi).ToString("yyyy-MM-dd HH:mm:ss"))
                        + ",\"ExpiredAt\":\"\",\"Checksum\":" + Q(md5) + "}}");
                case "update/download":
                    var file = Installers().FirstOrDefault(p => VersionOf(p) == F("version"));
                    return file == null ? (404, Ng("ファイルが見つかりません。")) : (200, File.ReadAllBytes(file));
                case "error":
                    var rec = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} level={F("level")} error_code={F("error_code")} app_version={F("app_version")} license_code={F("license_code")} os={F("os")}\n{F("trace")}\n\n";
                    lock (errorsLock) File.AppendAllText(errorsFile, rec);
                    return (200, Ok + "}");
                default:
                    return (404, Ng("不明なAPIです。"));
            }
        }

        IEnumerable<string> Installers() =>
            Directory.Exists(updateFolder) ? Directory.GetFiles(updateFolder, "*.msi").OrderByDescending(p => Version.TryParse(VersionOf(p), out var v) ? v : new Version()) : new string[0];

        static string VersionOf(string msi) => Path.GetFileNameWithoutExtension(msi).Split('-').Last().Replace('_', '.');

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        static string Ng(string message) => "{\"status\":\"ng\",\"message\":" + Q(message) + "}";

        static string Q(string s) => "\"" + string.Concat(s.Select(c =>
            c == '"' || c == '\\' ? "\\" + c : c < 0x20 ? $"\\u{(int)c:x4}" : c.ToString())) + "\"";
    }
}
