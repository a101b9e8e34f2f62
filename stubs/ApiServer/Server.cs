// Replacement for the backend of the online account app (the hospital server behind
// HttpManager.ApiUrl). Listens on 127.0.0.1 and answers the six POST APIs the client sends
// (/api/login, /api/searchPeople, /api/addPeople, /api/editPeople, /api/editPassword,
// /api/searchCheck) with the field names and JSON types the client reads. Every reply is computed
// from the Store and the request. Tests start it in-process; Program.cs runs it from the command line.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace ApiServer
{
    public class Server : IDisposable
    {
        public Store Store { get; }
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        /// <summary>Receives one line per request when set.</summary>
        public Action<string> Log;

        HttpListener listener;
        Task loop;

        public Server(Store store = null)
        {
            Store = store ?? new Store();
        }

        /// <summary>Listens on 127.0.0.1:port (0 = a free port). Returns the port.</summary>
        public int Start(int port = 0)
        {
            if (listener != null) throw new InvalidOperationException("already started");
            if (port == 0) port = FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Port = port;
            loop = Task.Run(Loop);
            return port;
        }

        public void Stop()
        {
            HttpListener l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
            try { loop?.Wait(2000); } catch (AggregateException) { }
        }

        public void Dispose() { Stop(); }

        static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        // ---- test / command line setup ----------------------------------------------------------

        public Account AddAccount(string username, string password, string hospitalName, int balance = 0)
        {
            return Store.AddAccount(username, password, hospitalName, balance);
        }

        public Person AddPerson(Account account, string name, string phone, string sex, string birthday)
        {
            return Store.AddPerson(account.id, name, phone, sex, birthday);
        }

        public CheckRecord AddCheck(Account account, Person person, string createTime, string log = "")
        {
            return Store.AddCheck(account.id, person.id, createTime, log);
        }

        // ---- HTTP ---------------------------------------------------------------------------------

        async Task Loop()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            int status = 200;
            string body;
            try
            {
                string request;
                using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    request = r.ReadToEnd();
                if (ctx.Request.HttpMethod != "POST")
                {
                    status = 405;
                    body = Fail("POST only");
                }
                else
                {
                    body = Handle(path, request, out status);
                }
                Log?.Invoke(ctx.Request.HttpMethod + " " + path + " " + Readable(request) + " -> " + status + " " + Readable(body));
            }
            catch (Exception e)
            {
                status = 500;
                body = Fail(e.Message);
                Log?.Invoke(path + " -> 500 " + e);
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
        }

        /// <summary>Answers one API call. The status is 200 for every answer the client reads as JSON
        /// (also for refusals, which carry a result other than "ok"), 400 for a body that is not a JSON
        /// object, 404 for an unknown path.</summary>
        public string Handle(string path, string requestJson, out int status)
        {
            status = 200;
            JsonElement req;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrEmpty(requestJson) ? "{}" : requestJson))
                    req = doc.RootElement.Clone();
                if (req.ValueKind != JsonValueKind.Object) throw new JsonException("not an object");
            }
            catch (JsonException)
            {
                status = 400;
                return Fail("请求格式错误");
            }
            lock (Store.Sync)
            {
                switch (path)
                {
                    case "/api/login": return Login(req);
                    case "/api/searchPeople": return SearchPeople(req);
                    case "/api/addPeople": return AddPeople(req);
                    case "/api/editPeople": return EditPeople(req);
                    case "/api/editPassword": return EditPassword(req);
                    case "/api/searchCheck": return SearchCheck(req);
                }
            }
            status = 404;
            return Fail("no such api");
        }

        /// <summary>For the log only: \uXXXX escapes shown as their characters.</summary>
        static string Readable(string json)
        {
            return System.Text.RegularExpressions.Regex.Replace(json ?? "", @"\\u([0-9A-Fa-f]{4})",
                m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        static string Str(JsonElement req, string key)
        {
            return req.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        static bool Blank(string s) { return string.IsNullOrWhiteSpace(s); }

        static string Write(Action<Utf8JsonWriter> body)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                    body(w);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static string Fail(string msg)
        {
            return Write(w =>
            {
                w.WriteStartObject();
                w.WriteString("result", "fail");
                w.WriteString("msg", msg);
                w.WriteEndObject();
            });
        }

        static string Ok(string data)
        {
            return Write(w =>
            {
                w.WriteStartObject();
                w.WriteString("result", "ok");
                w.WriteString("data", data);
                w.WriteEndObject();
            });
        }

        string Login(JsonElement req)
        {
            string username = Str(req, "username"), password = Str(req, "password");
            Account a = Blank(username) ? null : Store.FindAccountByName(username);
            if (a == null || password == null || Store.Md5(password) != a.passwordMd5)
                return Fail("用户名或密码错误");
            return Write(w =>
            {
                w.WriteStartObject();
                w.WriteString("result", "ok");
                w.WriteStartObject("data");
                w.WriteString("id", a.id);
                w.WriteString("name", a.name);
                if (a.description == null) w.WriteNull("description"); else w.WriteString("description", a.description);
                w.WriteString("contact_phone", a.contact_phone ?? "");
                w.WriteString("contact_name", a.contact_name ?? "");
                w.WriteString("address", a.address ?? "");
                w.WriteString("create_time", a.create_time ?? "");
                w.WriteNumber("balance", a.balance);
                w.WriteEndObject();
                w.WriteEndObject();
            });
        }

        string SearchPeople(JsonElement req)
        {
            Account a = Store.FindAccount(Str(req, "userId"));
            if (a == null) return Fail("账户不存在");
            string filter = (Str(req, "filter") ?? "").Trim();
            var rows = Store.people.Where(p => p.userId == a.id &&
                (filter.Length == 0 || (p.name ?? "").Contains(filter) || (p.phone ?? "").Contains(filter))).ToList();
            return Write(w =>
            {
                w.WriteStartObject();
                w.WriteString("result", "ok");
                w.WriteStartArray("data");
                foreach (Person p in rows)
                {
                    w.WriteStartObject();
                    w.WriteString("id", p.id);
                    w.WriteString("name", p.name ?? "");
                    w.WriteString("phone", p.phone ?? "");
                    w.WriteString("sex", p.sex ?? "");
                    w.WriteString("birthday", p.birthday ?? "");
                    w.WriteString("create_time", p.create_time ?? "");
                    w.WriteString("hospital", a.name ?? "");
                    w.WriteEndObject();
                }
                w.WriteEndArray();
                w.WriteEndObject();
            });
        }

        string AddPeople(JsonElement req)
        {
            Account a = Store.FindAccount(Str(req, "userId"));
            if (a == null) return Fail("账户不存在");
            string name = Str(req, "name"), phone = Str(req, "phone"), sex = Str(req, "sex"), birthday = Str(req, "birthDay");
            if (Store.people.Any(p => p.userId == a.id && p.name == name && p.phone == phone))
                return Fail("用户已存在");
            Store.AddPerson(a.id, name, phone, sex, birthday);
            return Ok("注册成功");
        }

        string EditPeople(JsonElement req)
        {
            Account a = Store.FindAccount(Str(req, "userId"));
            if (a == null) return Fail("账户不存在");
            string id = Str(req, "peopleId");
            Person person = Store.people.FirstOrDefault(p => p.userId == a.id && p.id == id);
            if (person == null) return Fail("用户不存在");
            string name = Str(req, "name"), phone = Str(req, "phone"), sex = Str(req, "sex"), birthday = Str(req, "birthDay");
            person.name = name;
            person.phone = phone;
            person.sex = sex;
            person.birthday = birthday;
            Store.Save();
            return Ok("修改成功");
        }

        string EditPassword(JsonElement req)
        {
            Account a = Store.FindAccount(Str(req, "userId"));
            if (a == null) return Fail("账户不存在");
            string oldMd5 = (Str(req, "oldPassword") ?? "").ToLowerInvariant();
            string newMd5 = (Str(req, "newPassword") ?? "").ToLowerInvariant();
            if (oldMd5 != a.passwordMd5) return Fail("原密码错误");
            a.passwordMd5 = newMd5;
            Store.Save();
            return Ok("修改成功");
        }

        string SearchCheck(JsonElement req)
        {
            Account a = Store.FindAccount(Str(req, "userId"));
            if (a == null) return Fail("账户不存在");
            string startText = Str(req, "startTime"), endText = Str(req, "endTime");
            if (!Store.TryParseTime(startText, out DateTime start) || !Store.TryParseTime(endText, out DateTime end))
                return Fail("时间格式错误");
            // "… 24:00:00" is the next midnight and is not part of the range; any other end is.
            bool endOpen = endText.Trim().EndsWith(" 24:00:00");
            var rows = Store.checks
                .Where(c => c.userId == a.id && Store.TryParseTime(c.create_time, out DateTime t) && t >= start && (endOpen ? t < end : t <= end))
                .OrderBy(c => { Store.TryParseTime(c.create_time, out DateTime t); return t; }).ThenBy(c => c.id)
                .ToList();
            return Write(w =>
            {
                w.WriteStartObject();
                w.WriteString("result", "ok");
                w.WriteStartArray("data");
                foreach (CheckRecord c in rows)
                {
                    Person p = Store.people.FirstOrDefault(x => x.id == c.people);
                    w.WriteStartObject();
                    w.WriteNumber("id", c.id);
                    w.WriteString("log", c.log ?? "");
                    w.WriteString("create_time", c.create_time);
                    w.WriteString("hospital", a.name ?? "");
                    w.WriteString("people", c.people ?? "");
                    w.WriteString("name", p?.name ?? "");
                    w.WriteString("birthday", p?.birthday ?? "");
                    w.WriteEndObject();
                }
                w.WriteEndArray();
                w.WriteEndObject();
            });
        }
    }
}
