// Stand-in for the SelsaVel backend: the HTTP listener, routing, token checks and error answers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    /// <summary>
    /// The replacement backend: listens on <c>prefix</c> (the app's apiEndPoint), answers the paths of the
    /// client's <c>APIs</c> class from an in-memory store. Host it in-process (tests) or run ApiServer.exe.
    /// </summary>
    public partial class Server : IDisposable
    {
        /// <summary>The answer to a missing, unknown or expired token (equals the client's CustomMessages.authError).</summary>
        public const string AuthError = "Your session has expired. Please login again.";
        public const string TokenHeader = "SelsaVel-Token";

        enum Auth { None, Any, Pharmacy }   // Any: a pharmacy token or the sign-up token of an unregistered phone

        class Route
        {
            public string Method;
            public string[] Parts;
            public Auth Auth;
            public Func<Call, JToken> Run;
        }

        class Call
        {
            public JObject Body;
            public NameValueCollection Query;
            public Dictionary<string, string> Args = new Dictionary<string, string>();
            public string Token;
            public Session Session;
            public Pharmacy Pharmacy;
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<Route> routes = new List<Route>();
        readonly Store store;
        readonly string basePath;
        Thread thread;

        public string Prefix { get; }

        /// <summary>Raised with (phone digits incl. country code, OTP) each time an OTP is generated.</summary>
        public event Action<string, string> OtpGenerated;

        public Server(string prefix) : this(prefix, null) { }

        /// <param name="seedFile">seed.json to load; null: the one next to this assembly (or the embedded copy).</param>
        public Server(string prefix, string seedFile)
        {
            if (!prefix.EndsWith("/")) prefix += "/";
            Prefix = prefix;
            basePath = new Uri(prefix.Replace("://+", "://localhost").Replace("://*", "://localhost")).AbsolutePath;
            store = Store.Load(seedFile);
            store.OtpGenerated = (phone, otp) => OtpGenerated?.Invoke(phone, otp);
            listener.Prefixes.Add(prefix);
            RegisterAccount();
            RegisterHome();
            RegisterClaims();
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "ApiServer" };
            thread.Start();
        }

        public void Stop()
        {
            try { if (listener.IsListening) listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            thread?.Join(2000);
        }

        public void Dispose() => Stop();

        /// <summary>The OTP currently valid for that phone (as sent by send-otp), or null.</summary>
        public string OtpFor(string phoneCode, string phoneNumber)
        {
            lock (store.Sync) return store.Otps.TryGetValue(J.Digits(phoneCode) + J.Digits(phoneNumber), out var otp) ? otp : null;
        }

        /// <summary>Changes a medicine's stored price; devices get it in their next delta sync. False when unknown.</summary>
        public bool UpdateMedicinePrice(string drugId, int insuranceId, string price)
        {
            lock (store.Sync)
            {
                var m = store.MedicineOf(drugId, insuranceId);
                if (m == null) return false;
                m.Row["pharmacy_price"] = price;
                store.Touch(m);
                return true;
            }
        }

        /// <summary>Removes a medicine; devices get its drug_id in updatedMedicine at their next delta sync.</summary>
        public bool RemoveMedicine(string drugId, int insuranceId)
        {
            lock (store.Sync)
            {
                var m = store.MedicineOf(drugId, insuranceId);
                if (m == null) return false;
                m.Removed = true;
                store.Touch(m);
                return true;
            }
        }

        /// <summary>Adds a medicine for an insurer; returns its numeric id (0 when the insurer is unknown).</summary>
        public int AddMedicine(string drugId, int insuranceId, string name, string brandName, string price)
        {
            lock (store.Sync)
            {
                var ins = store.Insurer(insuranceId);
                if (ins == null) return 0;
                var m = new Medicine
                {
                    Row = new JObject
                    {
                        ["id"] = store.NextMedicineId++, ["drug_id"] = drugId, ["brand_name"] = brandName, ["name"] = name,
                        ["pharmacy_price"] = price, ["insurance_company_id"] = insuranceId, ["insurance_company_name"] = J.S(ins, "name"),
                        ["local_agent"] = "", ["manufacturer_company"] = "", ["dosage_units"] = "", ["quantity_measuring"] = ""
                    }
                };
                store.Medicines.Add(m);
                store.Touch(m);
                return (int)m.Row["id"];
            }
        }

        // ---------------------------------------------------------------- plumbing

        void On(string method, string pattern, Auth auth, Func<Call, JToken> run) =>
            routes.Add(new Route { Method = method, Parts = pattern.Split('/'), Auth = auth, Run = run });

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { if (!listener.IsListening) return; continue; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            JToken result;
            try
            {
                var rq = ctx.Request;
                var path = Uri.UnescapeDataString(rq.Url.AbsolutePath);
                path = path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? path.Substring(basePath.Length) : path.TrimStart('/');
                if (rq.HttpMethod == "GET")
                {
                    StoredFile file;
                    lock (store.Sync) store.Files.TryGetValue(path, out file);
                    if (file != null) { Write(ctx, 200, file.ContentType, file.Bytes); return; }
                }
                var parts = path.Split('/');
                Call call = null;
                Route route = null;
                foreach (var r in routes)
                {
                    if (r.Method != rq.HttpMethod || r.Parts.Length != parts.Length) continue;
                    var c = new Call();
                    bool ok = true;
                    for (int i = 0; i < parts.Length && ok; i++)
                        if (r.Parts[i].StartsWith("{")) c.Args[r.Parts[i].Trim('{', '}')] = parts[i];
                        else ok = string.Equals(r.Parts[i], parts[i], StringComparison.OrdinalIgnoreCase);
                    if (ok) { route = r; call = c; break; }
                }
                if (route == null) throw new ApiError(404, "No such endpoint: " + rq.HttpMethod + " " + path);
                call.Query = rq.QueryString;
                call.Token = rq.Headers[TokenHeader];
                call.Body = ReadBody(rq);
                lock (store.Sync)
                {
                    if (route.Auth != Auth.None) Authenticate(call, route.Auth);
                    result = route.Run(call) ?? new JObject();
                }
            }
            catch (ApiError e) { status = e.Status; result = e.Body; }
            catch (Exception e) { status = 500; result = J.Msg(e.Message); }
            try { Write(ctx, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(result.ToString(Formatting.None))); }
            catch (Exception) { /* the client went away */ }
        }

        void Authenticate(Call c, Auth need)
        {
            var s = store.Find(c.Token);
            var ph = s == null ? null : store.PharmacyById(s.PharmacyId);
            if (s == null || (need == Auth.Pharmacy && ph == null)) throw new ApiError(401, AuthError);
            c.Session = s;
            c.Pharmacy = ph;
        }

        static JObject ReadBody(HttpListenerRequest rq)
        {
            if (!rq.HasEntityBody) return new JObject();
            string text;
            using (var r = new StreamReader(rq.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
            if (J.Empty(text)) return new JObject();
            try { return Store.Parse(text); }
            catch (JsonException e) { throw new ApiError(400, "Invalid JSON body: " + e.Message); }
        }

        static void Write(HttpListenerContext ctx, int status, string contentType, byte[] bytes)
        {
            var rs = ctx.Response;
            rs.StatusCode = status;
            rs.ContentType = contentType;
            rs.ContentLength64 = bytes.Length;
            rs.OutputStream.Write(bytes, 0, bytes.Length);
            rs.OutputStream.Close();
            rs.Close();
        }

        static string Arg(Call c, string name) => c.Args.TryGetValue(name, out var v) ? v : null;
        static string Q(Call c, string name) => c.Query?[name];
    }
}
