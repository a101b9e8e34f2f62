// Replacement for the backend of the online account app (the hospital server behind
// HttpManager.ApiUrl): the data it keeps. Accounts (hospitals), their people (patients) and their
// examination records, in memory, optionally kept in a JSON data file that is rewritten on change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ApiServer
{
    public class Account
    {
        public string id;
        public string username;
        /// <summary>Lowercase hex MD5 of the password (the client's editPassword sends MD5s).</summary>
        public string passwordMd5;
        public string name;
        public string description;
        public string contact_phone = "";
        public string contact_name = "";
        public string address = "";
        public string create_time;
        public int balance;
    }

    public class Person
    {
        public string id;
        public string userId;
        public string name;
        public string phone;
        /// <summary>Sex code as the client sends it (Tools.GetSexIntStr).</summary>
        public string sex;
        public string birthday;
        public string create_time;
    }

    public class CheckRecord
    {
        public int id;
        public string userId;
        /// <summary>Id of the examined person.</summary>
        public string people;
        public string log = "";
        public string create_time;
    }

    public class Store
    {
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        public List<Account> accounts = new List<Account>();
        public List<Person> people = new List<Person>();
        public List<CheckRecord> checks = new List<CheckRecord>();

        [JsonIgnore] public string DataFile;
        [JsonIgnore] public readonly object Sync = new object();

        static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static string Md5(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public static string Now()
        {
            return DateTime.Now.ToString(TimeFormat);
        }

        /// <summary>Reads a data file; a missing file gives an empty store that will be written there.</summary>
        public static Store Load(string file)
        {
            Store store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), FileOptions) ?? new Store() : new Store();
            store.DataFile = file;
            return store;
        }

        /// <summary>Writes the data file if one was given. Call inside the lock.</summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(DataFile)) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(DataFile));
            Directory.CreateDirectory(dir);
            File.WriteAllText(DataFile, JsonSerializer.Serialize(this, FileOptions));
        }

        string NextAccountId()
        {
            return (accounts.Select(a => int.TryParse(a.id, out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        string NextPersonId()
        {
            return (people.Select(p => int.TryParse(p.id, out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        public Account FindAccount(string id)
        {
            return accounts.FirstOrDefault(a => a.id == id);
        }

        public Account FindAccountByName(string username)
        {
            return accounts.FirstOrDefault(a => a.username == username);
        }

        public Account AddAccount(string username, string password, string hospitalName, int balance = 0)
        {
            lock (Sync)
            {
                if (FindAccountByName(username) != null)
                    throw new ArgumentException("account exists: " + username);
                Account a = new Account
                {
                    id = NextAccountId(),
                    username = username,
                    passwordMd5 = Md5(password),
                    name = hospitalName,
                    create_time = Now(),
                    balance = balance,
                };
                accounts.Add(a);
                Save();
                return a;
            }
        }

        public Person AddPerson(string userId, string name, string phone, string sex, string birthday, string createTime = null)
        {
            lock (Sync)
            {
                if (FindAccount(userId) == null)
                    throw new ArgumentException("no account with id " + userId);
                Person p = new Person
                {
                    id = NextPersonId(),
                    userId = userId,
                    name = name,
                    phone = phone,
                    sex = sex,
                    birthday = birthday,
                    create_time = createTime ?? Now(),
                };
                people.Add(p);
                Save();
                return p;
            }
        }

        public CheckRecord AddCheck(string userId, string personId, string createTime, string log = "")
        {
            lock (Sync)
            {
                Person p = people.FirstOrDefault(x => x.id == personId && x.userId == userId);
                if (p == null)
                    throw new ArgumentException("account " + userId + " has no person " + personId);
                if (!TryParseTime(createTime, out _))
                    throw new ArgumentException("bad time: " + createTime);
                CheckRecord c = new CheckRecord
                {
                    id = checks.Select(x => x.id).DefaultIfEmpty(0).Max() + 1,
                    userId = userId,
                    people = personId,
                    log = log ?? "",
                    create_time = createTime,
                };
                checks.Add(c);
                Save();
                return c;
            }
        }

        /// <summary>"yyyy-MM-dd[ HH:mm:ss]"; 24:00:00 means the end of that day (the client
        /// sends "&lt;end date&gt; 24:00:00").</summary>
        public static bool TryParseTime(string text, out DateTime time)
        {
            time = default;
            if (string.IsNullOrWhiteSpace(text)) return false;
            string[] parts = text.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (!DateTime.TryParseExact(parts[0], "yyyy-MM-dd",
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime date))
                return false;
            if (parts.Length == 1) { time = date; return true; }
            if (parts.Length > 2) return false;
            string[] hms = parts[1].Split(':');
            if (hms.Length != 3) return false;
            int[] v = new int[3];
            for (int i = 0; i < hms.Length; i++)
                if (!int.TryParse(hms[i], out v[i]) || v[i] < 0) return false;
            if (v[0] == 24 && v[1] == 0 && v[2] == 0) { time = date.AddDays(1); return true; }
            if (v[0] > 23 || v[1] > 59 || v[2] > 59) return false;
            time = date.Add(new TimeSpan(v[0], v[1], v[2]));
            return true;
        }
    }
}
