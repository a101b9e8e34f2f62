// Replacement for the backend of the online account app (the hospital server behind
// HttpManager.ApiUrl): command line start.
//
//   ApiServer [port] [--data file.json] [--account user,password,hospital[,balance]]...
//             [--person user,name,phone,sexCode,yyyy-MM-dd]... [--check user,personName,"yyyy-MM-dd HH:mm:ss"[,log]]...
//
// Listens on 127.0.0.1:port (default 3000) until Ctrl+C. With --data the store is read from that
// JSON file (if it exists) and written back on every change, so a restart keeps the data; the
// --account/--person/--check items are added to it at start (an account, person or record that already exists is kept).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 3000;
            string dataFile = null;
            List<(string kind, string value)> items = new List<(string, string)>();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if ((a == "--data" || a == "--account" || a == "--person" || a == "--check") && i + 1 < args.Length)
                {
                    string v = args[++i];
                    if (a == "--data") dataFile = v;
                    else items.Add((a.Substring(2), v));
                }
                else if (int.TryParse(a, out int p)) port = p;
                else { Console.Error.WriteLine("unknown argument: " + a); return Usage(); }
            }

            Store store = dataFile != null ? Store.Load(dataFile) : new Store();
            try
            {
                foreach (var (kind, value) in items) AddItem(store, kind, value);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return Usage();
            }

            Server server = new Server(store) { Log = Console.WriteLine };
            server.Start(port);
            Console.WriteLine("ApiServer (replacement backend of the online account app) listening on " + server.Url);
            foreach (Account a in store.accounts)
                Console.WriteLine("  account " + a.username + " (id " + a.id + ", " + a.name + ", balance " + a.balance + "): "
                    + store.people.Count(p => p.userId == a.id) + " people, " + store.checks.Count(c => c.userId == a.id) + " check records");
            Console.Out.Flush();

            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            server.Stop();
            return 0;
        }

        static void AddItem(Store store, string kind, string value)
        {
            string[] f = value.Split(',');
            string Need(int i) { if (i >= f.Length || f[i].Trim().Length == 0) throw new ArgumentException("--" + kind + " " + value + ": field " + (i + 1) + " missing"); return f[i].Trim(); }
            switch (kind)
            {
                case "account":
                    if (store.FindAccountByName(Need(0)) != null) return;
                    int balance = f.Length > 3 ? int.Parse(f[3]) : 0;
                    store.AddAccount(Need(0), Need(1), Need(2), balance);
                    break;
                case "person":
                {
                    Account a = store.FindAccountByName(Need(0)) ?? throw new ArgumentException("no account " + f[0]);
                    if (store.people.Any(x => x.userId == a.id && x.name == Need(1) && x.phone == Need(2))) return;
                    store.AddPerson(a.id, Need(1), Need(2), Need(3), Need(4));
                    break;
                }
                case "check":
                {
                    Account a = store.FindAccountByName(Need(0)) ?? throw new ArgumentException("no account " + f[0]);
                    Person p = store.people.FirstOrDefault(x => x.userId == a.id && x.name == Need(1))
                        ?? throw new ArgumentException("account " + f[0] + " has no person " + f[1]);
                    if (store.checks.Any(c => c.people == p.id && c.create_time == Need(2))) return;
                    store.AddCheck(a.id, p.id, Need(2), f.Length > 3 ? string.Join(",", f.Skip(3)) : "");
                    break;
                }
            }
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: ApiServer [port] [--data file.json] [--account user,password,hospital[,balance]]... "
                + "[--person user,name,phone,sexCode,yyyy-MM-dd]... [--check user,personName,yyyy-MM-dd HH:mm:ss[,log]]...");
            return 2;
        }
    }
}
