// Stand-in for the game's servers: the game-data server (data file list and downloads), the account
// service (user creation) and the save-backup store (upload, password, restore by id and password).
// Plain HTTP on loopback; answers are text lines "name<TAB>value".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Server
{
    /// <summary>
    /// Protocol (paths are relative to Url):
    ///   GET  list                       "#app\t&lt;minimum app version&gt;" then one "&lt;path&gt;\t&lt;version&gt;" a line for
    ///                                   every file under the data folder (version = last write time, UTC,
    ///                                   yyyyMMddHHmmss)
    ///   GET  data/&lt;path&gt;                 the file's bytes
    ///   POST user/create                "user_id\t&lt;id&gt;", "token\t&lt;token&gt;"
    ///   POST storage/upload?token=T     body = save bytes, kept until completed; "size\t&lt;n&gt;"
    ///   POST storage/complete?token=T   makes the upload the user's backup with a new password;
    ///                                   "user_id\t&lt;id&gt;", "password\t&lt;password&gt;"
    ///   POST storage/url                form user_id, password; "url\tstorage/blob/&lt;ticket&gt;", "ticket\t&lt;ticket&gt;"
    ///   GET  storage/blob/&lt;ticket&gt;       the backup's bytes
    ///   POST storage/downloaded         form user_id, ticket; ends the ticket; "ok\t1"
    /// Refusals: 400 bad request, 403 unknown token or wrong id/password, 404 no such file/ticket,
    /// 409 completing with nothing uploaded.
    /// </summary>
    public sealed class GameServer : IDisposable
    {
        private readonly string dataDir;
        private readonly HttpListener listener = new HttpListener();
        private readonly object gate = new object();
        private readonly Dictionary<string, User> usersById = new Dictionary<string, User>();
        private readonly Dictionary<string, User> usersByToken = new Dictionary<string, User>();
        private readonly Dictionary<string, User> tickets = new Dictionary<string, User>();
        private Task loop;

        private sealed class User
        {
            public string Id;
            public string Token;
            public byte[] Pending;
            public byte[] Backup;
            public string Password;
        }

        /// <summary>Lowest app version the data list accepts ("0" = any).</summary>
        public string MinAppVersion { get; set; } = "0";

        public int Port { get; private set; }

        /// <summary>Base URL, ending in "/".</summary>
        public string Url => "http://localhost:" + Port + "/";

        public GameServer(string dataDir, int port)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            Port = port;
        }

        /// <summary>The backup the user completed last (null if none): what a restore hands out.</summary>
        public byte[] BackupOf(string userId)
        {
            lock (gate)
            {
                return usersById.TryGetValue(userId ?? string.Empty, out var user) ? user.Backup : null;
            }
        }

        public void Start()
        {
            if (Port == 0)
            {
                Port = FreePort();
            }
            listener.Prefixes.Add(Url);
            listener.Start();
            loop = Task.Run(Serve);
        }

        public void Dispose()
        {
            try { listener.Stop(); } catch (ObjectDisposedException) { }
            listener.Close();
            try { loop?.Wait(2000); } catch (AggregateException) { }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var answer = Answer(context.Request);
                response.StatusCode = answer.Status;
                response.ContentType = answer.Text != null ? "text/plain; charset=utf-8" : "application/octet-stream";
                byte[] body = answer.Bytes ?? Encoding.UTF8.GetBytes(answer.Text ?? string.Empty);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("server: " + e);
                try { response.StatusCode = 500; } catch (InvalidOperationException) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        private struct Reply
        {
            public int Status;
            public string Text;
            public byte[] Bytes;
        }

        private static Reply TextReply(string text) => new Reply { Status = 200, Text = text };

        private static Reply Refuse(int status, string why) => new Reply { Status = status, Text = "error\t" + why + "\n" };

        private Reply Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimStart('/');
            bool post = request.HttpMethod == "POST";
            byte[] body = ReadBody(request);
            Console.WriteLine("server: " + request.HttpMethod + " /" + path + " (" + body.Length + " bytes)");

            if (!post && path == "list")
            {
                return TextReply(List());
            }
            if (!post && path.StartsWith("data/", StringComparison.Ordinal))
            {
                return DataFile(Uri.UnescapeDataString(path.Substring("data/".Length)));
            }
            if (post && path == "user/create")
            {
                return CreateUser();
            }
            if (post && path == "storage/upload")
            {
                return Upload(request.QueryString["token"], body);
            }
            if (post && path == "storage/complete")
            {
                return Complete(request.QueryString["token"]);
            }
            if (post && path == "storage/url")
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                return DownloadUrl(form["user_id"], form["password"]);
            }
            if (!post && path.StartsWith("storage/blob/", StringComparison.Ordinal))
            {
                return Blob(path.Substring("storage/blob/".Length));
            }
            if (post && path == "storage/downloaded")
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                return Downloaded(form["user_id"], form["ticket"]);
            }
            return Refuse(404, "no such path");
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
            {
                return Array.Empty<byte>();
            }
            using var memory = new MemoryStream();
            request.InputStream.CopyTo(memory);
            return memory.ToArray();
        }

        // ---- game data ----

        private string List()
        {
            var sb = new StringBuilder();
            sb.Append("#app\t").Append(MinAppVersion).Append('\n');
            if (Directory.Exists(dataDir))
            {
                var files = new List<string>(Directory.GetFiles(dataDir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string rel = Path.GetRelativePath(dataDir, file).Replace('\\', '/');
                    string version = File.GetLastWriteTimeUtc(file).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                    sb.Append(rel).Append('\t').Append(version).Append('\n');
                }
            }
            return sb.ToString();
        }

        private Reply DataFile(string rel)
        {
            string full = Path.GetFullPath(Path.Combine(dataDir, rel));
            if (!full.StartsWith(dataDir + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
            {
                return Refuse(404, "no such file");
            }
            return new Reply { Status = 200, Bytes = File.ReadAllBytes(full) };
        }

        // ---- accounts ----

        private Reply CreateUser()
        {
            lock (gate)
            {
                var user = new User { Token = RandomHex(16) };
                do
                {
                    user.Id = RandomNumberInRange(100000000, 999999999).ToString(CultureInfo.InvariantCulture);
                } while (usersById.ContainsKey(user.Id));
                usersById[user.Id] = user;
                usersByToken[user.Token] = user;
                return TextReply("user_id\t" + user.Id + "\ntoken\t" + user.Token + "\n");
            }
        }

        // ---- save backup ----

        private Reply Upload(string token, byte[] body)
        {
            lock (gate)
            {
                if (token == null || !usersByToken.TryGetValue(token, out var user))
                {
                    return Refuse(403, "unknown token");
                }
                if (body.Length == 0)
                {
                    return Refuse(400, "no data");
                }
                user.Pending = body;
                return TextReply("size\t" + body.Length + "\n");
            }
        }

        private Reply Complete(string token)
        {
            lock (gate)
            {
                if (token == null || !usersByToken.TryGetValue(token, out var user))
                {
                    return Refuse(403, "unknown token");
                }
                if (user.Pending == null)
                {
                    return Refuse(409, "nothing uploaded");
                }
                user.Backup = user.Pending;
                user.Pending = null;
                user.Password = RandomPassword(8);
                return TextReply("user_id\t" + user.Id + "\npassword\t" + user.Password + "\n");
            }
        }

        private Reply DownloadUrl(string userId, string password)
        {
            lock (gate)
            {
                if (userId == null || password == null
                    || !usersById.TryGetValue(userId, out var user)
                    || user.Backup == null || user.Password != password)
                {
                    return Refuse(403, "wrong id or password");
                }
                string ticket = RandomHex(16);
                tickets[ticket] = user;
                return TextReply("url\tstorage/blob/" + ticket + "\nticket\t" + ticket + "\n");
            }
        }

        private Reply Blob(string ticket)
        {
            lock (gate)
            {
                if (!tickets.TryGetValue(ticket, out var user))
                {
                    return Refuse(404, "no such ticket");
                }
                return new Reply { Status = 200, Bytes = user.Backup };
            }
        }

        private Reply Downloaded(string userId, string ticket)
        {
            lock (gate)
            {
                if (ticket == null || !tickets.TryGetValue(ticket, out var user) || user.Id != userId)
                {
                    return Refuse(404, "no such ticket");
                }
                tickets.Remove(ticket);
                return TextReply("ok\t1\n");
            }
        }

        // ---- helpers ----

        private static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

        private static int RandomNumberInRange(int from, int to) => RandomNumberGenerator.GetInt32(from, to + 1);

        private static string RandomPassword(int length)
        {
            const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
            var sb = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
            }
            return sb.ToString();
        }
    }
}
