// Stand-in for the retailer's SAP Gateway back end (OData "d" envelopes), Google Places and the SEPOMEX zip-code service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StandIn.Api
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--urls");
            var url = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("JALDETIX_API_URL") ?? "http://127.0.0.1:5080";
            using var server = ApiServer.Start(url);
            Console.WriteLine("JaldeTix API stand-in listening on " + server.Url);
            server.App.WaitForShutdown();
        }
    }

    /// Started by the exe and by tests: ApiServer.Start("http://127.0.0.1:0") picks a free port, see Url.
    public sealed class ApiServer : IDisposable
    {
        public WebApplication App { get; private set; }
        public string Url { get; private set; }
        /// <summary>
        /// All data the app writes (new clients, guests and orders) lives only in this object. It
        /// is lost when the server stops, and each start begins again from seed.json, unlike a back
        /// end that keeps what was registered.
        /// </summary>
        readonly Store store = new Store();

        public static ApiServer Start(string url = "http://127.0.0.1:0")
        {
            var s = new ApiServer();
            var b = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = typeof(ApiServer).Assembly.GetName().Name, ContentRootPath = AppContext.BaseDirectory });
            b.Logging.ClearProviders();
            b.WebHost.UseUrls(url.TrimEnd('/'));
            s.App = b.Build();
            s.store.Map(s.App);
            s.App.StartAsync().GetAwaiter().GetResult();
            s.Url = s.App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().Replace("[::]", "127.0.0.1") + "/";
            return s;
        }

        public void Dispose() { App.StopAsync().GetAwaiter().GetResult(); ((IDisposable)App).Dispose(); }
    }

    class Store
    {
        readonly JsonObject seed;
        readonly object gate = new object();
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        /// <summary>
        /// Order numbers restart from this same value on every start, so separate runs hand out the
        /// same numbers.
        /// </summary>
        long nextOrder = 4500001234;

        public Store()
        {
            using var s = typeof(Store).Assembly.GetManifestResourceStream("seed.json");
            seed = JsonNode.Parse(s).AsObject();
            seed["orders"] = new JsonArray();
        }

        JsonArray A(string name) => seed[name].AsArray();
        static string S(JsonNode n, string key) => n?[key]?.GetValue<string>() ?? "";
        static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());
        static bool Same(string a, string b) => string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        static string TrimZeros(string id) => (id ?? "").Trim().TrimStart('0');
        static bool Expired(JsonNode c) => DateTimeOffset.TryParse(S(c, "VIGENCIA"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var v) && v < DateTimeOffset.Now;
        JsonNode Employee(string number) => A("employees").FirstOrDefault(e => TrimZeros(S(e, "number")) == TrimZeros(number));
        JsonNode Client(string number) => A("clients").FirstOrDefault(e => TrimZeros(S(e, "number")) == TrimZeros(number));

        // Answers JSON; image paths of the seed ("/images/...") become absolute URLs of this server.
        static IResult Json(HttpContext ctx, JsonNode node, int status = 200)
        {
            var text = node.ToJsonString(Opts).Replace("\"/images/", $"\"{ctx.Request.Scheme}://{ctx.Request.Host}/images/");
            return Results.Text(text, "application/json; charset=utf-8", null, status);
        }
        static IResult D(HttpContext ctx, JsonNode n) => Json(ctx, new JsonObject { ["d"] = n });
        static IResult List(HttpContext ctx, IEnumerable<JsonNode> items) =>
            Json(ctx, new JsonObject { ["d"] = new JsonObject { ["results"] = new JsonArray(items.Select(i => i.DeepClone()).ToArray()) } });
        static JsonObject Obj(params (string k, JsonNode v)[] p) { var o = new JsonObject(); foreach (var (k, v) in p) o[k] = v; return o; }

        public void Map(WebApplication app)
        {
            // Every image name answers the same fixed PNG bytes, including a name the seed never
            // mentions.
            app.MapGet("/images/{name}", (string name) => Results.Bytes(Png, "image/png"));

            // ---- log-in ----
            app.MapGet("/sap/login/employee", (HttpContext c, string number, string rfc) =>
            {
                var e = Employee(number);
                var ok = e != null && Same(S(e, "rfc"), rfc);
                return D(c, Obj(("ID_EMPLEADO", number), ("RFC", rfc), ("ID_CODIGO", ok ? "01" : e == null ? "02" : "03"),
                    ("NOMBRE_EMPEADO", ok ? S(e, "name") : ""), ("MESSAGE", ok ? "" : e == null ? "Empleado no encontrado." : "El RFC no corresponde al empleado.")));
            });
            app.MapGet("/sap/login/client", (HttpContext c, string number, string phone) =>
            {
                lock (gate)
                {
                    var cl = Client(number);
                    var code = cl == null ? "21" : Digits(S(cl, "phone")) != Digits(phone) ? "22" : "20";
                    var r = Obj(("ID_CLIENTE", number), ("CODE", code),
                        ("MESSAGE", code == "20" ? "Bienvenido" : code == "21" ? "Número de cliente no encontrado." : "Número telefónico no registrado."));
                    if (code == "20")
                    {
                        r["NUM_TEL"] = S(cl, "phone"); r["IN_ID_CLIENTE"] = S(cl, "number"); r["IN_NOM_PERSONA"] = S(cl, "name");
                        r["IN_CODIGO_POSTAL"] = S(cl, "zip"); r["IN_CALLE_NO"] = S(cl, "street"); r["IN_EMAIL"] = S(cl, "email"); r["IN_NUM_TEL"] = S(cl, "phone");
                        r["INVITADOS"] = Guests(S(cl, "number"));
                    }
                    return D(c, r);
                }
            });
            // kind=employee: principal is the employee's RFC or number; kind=client: the principal client's number.
            app.MapGet("/sap/login/additional", (HttpContext c, string phone, string principal, string kind) =>
            {
                lock (gate)
                {
                    var ad = A("additionals").FirstOrDefault(a => Digits(S(a, "phone")) == Digits(phone) && Digits(phone).Length > 0);
                    var owner = ad == null ? null : kind == "client" ? Client(S(ad, "principal")) : Employee(S(ad, "principal"));
                    var ok = owner != null && (Same(S(owner, "number"), principal) || TrimZeros(S(owner, "number")) == TrimZeros(principal) || Same(S(owner, "rfc"), principal));
                    var msg = ok ? "Bienvenido " + S(ad, "name") : ad == null ? "El teléfono no está registrado como invitado."
                        : kind == "client" ? "El número de cliente no corresponde al invitado." : "El RFC no corresponde al invitado.";
                    return D(c, Obj(("ID_TIPO", kind == "client" ? "C" : "E"), ("ID_EMPLEADO", ok ? S(owner, "number") : ""), ("NUM_TEL", phone),
                        ("RFC", ok ? S(owner, "rfc") : ""), ("CODE", ok ? "11" : "12"), ("MESSAGE", msg), ("INVITADOS", "")));
                }
            });

            // ---- additionals (guests) ----
            app.MapGet("/sap/employees/{number}/additionals", (HttpContext c, string number, string rfc) =>
            {
                lock (gate)
                {
                    var e = Employee(number) ?? Client(number); // keyed by number: a client (whose log-in phone the app keeps as RFC) is answered too
                    var ok = e != null && (string.IsNullOrEmpty(rfc) || Same(S(e, "rfc"), rfc) || Same(S(e, "phone"), rfc));
                    return D(c, Obj(("ID_TIPO", "E"), ("ID_EMPLEADO", number), ("RFC", rfc ?? ""), ("CODE", ok ? 10 : 12),
                        ("MESSAGE", ok ? "" : "Empleado no encontrado."), ("INVITADOS", ok ? Guests(S(e, "number")) : "")));
                }
            });
            app.MapGet("/sap/clients/{number}/additionals", (HttpContext c, string number) =>
            {
                lock (gate)
                {
                    var cl = Client(number);
                    return D(c, Obj(("ID_TIPO", "C"), ("ID_EMPLEADO", number), ("CODE", cl != null ? 10 : 12),
                        ("MESSAGE", cl != null ? "" : "Cliente no encontrado."), ("INVITADOS", cl != null ? Guests(S(cl, "number")) : "")));
                }
            });
            app.MapPost("/sap/employees/{number}/additionals", async (HttpContext c, string number) => await AddGuest(c, Employee(number), true));
            app.MapPost("/sap/clients/{number}/additionals", async (HttpContext c, string number) => await AddGuest(c, Client(number), false));
            app.MapDelete("/sap/additionals/{phone}", (HttpContext c, string phone, string principal) =>
            {
                lock (gate)
                {
                    var ad = A("additionals").FirstOrDefault(a => Digits(S(a, "phone")) == Digits(phone) && TrimZeros(S(a, "principal")) == TrimZeros(principal));
                    if (ad != null) A("additionals").Remove(ad);
                    return D(c, Obj(("ID_EMPLEADO", principal), ("NUM_TEL", phone), ("CODE", ad != null ? "30" : "31"),
                        ("MESSAGE", ad != null ? $"Se eliminó a {S(ad, "name")} de tus invitados." : "El invitado no existe.")));
                }
            });

            // ---- kilos ----
            app.MapGet("/sap/employees/{number}/kg", (HttpContext c, string number) =>
            {
                var e = Employee(number);
                var cl = e == null ? Client(number) : null; // keyed by number: a client gets what is left of its goal
                if (cl != null) return D(c, Obj(("ID_EMPLEADO", number), ("KG_DISPONIBLES", (Num(S(cl, "meta")) - Num(S(cl, "kilos"))).ToString(CultureInfo.InvariantCulture))));
                return e == null ? Results.NotFound() : D(c, Obj(("ID_EMPLEADO", number), ("KG_DISPONIBLES", S(e, "kg"))));
            });
            app.MapGet("/sap/clients/{number}/kg", (HttpContext c, string number) =>
            {
                lock (gate)
                {
                    var cl = Client(number);
                    var e = cl == null ? Employee(number) : null; // keyed by number: an employee's additional gets what the employee used of its goal
                    if (e != null) return D(c, Obj(("ID_EMPLEADO", number), ("KILOS", (Num(S(e, "meta")) - Num(S(e, "kg"))).ToString(CultureInfo.InvariantCulture)), ("META", S(e, "meta"))));
                    return cl == null ? Results.NotFound() : D(c, Obj(("ID_EMPLEADO", number), ("KILOS", S(cl, "kilos")), ("META", S(cl, "meta"))));
                }
            });

            // ---- new client ----
            app.MapPost("/sap/clients", async (HttpContext c) =>
            {
                var body = (await JsonNode.ParseAsync(c.Request.Body))?.AsObject() ?? new JsonObject();
                string name = S(body, "IN_NOM_PERSONA").Trim(), phone = Digits(S(body, "IN_NUM_TEL")), zip = Digits(S(body, "IN_CODIGO_POSTAL"));
                var missing = new List<string>();
                if (name.Length == 0) missing.Add("nombre");
                if (phone.Length != 10) missing.Add("teléfono de 10 dígitos");
                if (zip.Length != 5) missing.Add("código postal");
                var r = body.DeepClone().AsObject();
                lock (gate)
                {
                    if (missing.Count == 0 && A("clients").Any(x => Digits(S(x, "phone")) == phone))
                    {
                        r["CODE"] = "03"; r["MESSAGE"] = "Ya existe un cliente con ese número telefónico.";
                    }
                    else if (missing.Count > 0)
                    {
                        r["CODE"] = "02"; r["MESSAGE"] = "Faltan datos: " + string.Join(", ", missing) + ".";
                    }
                    else
                    {
                        var number = (A("clients").Max(x => long.Parse(S(x, "number"))) + 1).ToString();
                        A("clients").Add(Obj(("number", number), ("phone", phone), ("name", name), ("zip", zip), ("street", S(body, "IN_CALLE_NO")),
                            ("email", S(body, "IN_EMAIL")), ("kilos", "0"), ("meta", "100")));
                        r["CODE"] = "01"; r["ID_CLIENTE"] = number; r["NUM_TEL"] = phone;
                        r["MESSAGE"] = $"Registro exitoso. Tu número de cliente es {number}.";
                    }
                }
                return D(c, r);
            });

            // ---- catalogs ----
            app.MapGet("/sap/products", (HttpContext c, string category, string zone) =>
                List(c, A("products").Where(p => Same(S(p, "CATEGORIA"), category)).Select(p => PriceIn(p, zone)).Where(p => p != null)));
            app.MapGet("/sap/promotions", (HttpContext c, string segment) =>
                List(c, A("promotions").Where(p => S(p, "SEGMENTO") == "TODOS" || Same(S(p, "SEGMENTO"), segment))));
            app.MapGet("/sap/coupons", (HttpContext c, string id) => List(c, A("coupons").Where(x => TrimZeros(S(x, "ID_CLIENTE")) == TrimZeros(id) && !Expired(x))));
            app.MapGet("/sap/coupons/employee", (HttpContext c, string id) => List(c, A("employeeCoupons").Where(x => TrimZeros(S(x, "ID_CLIENTE")) == TrimZeros(id) && !Expired(x))));
            // for=EMPLEADO|CLIENTE with id, or for=EMPLEADOS (all employees)
            app.MapGet("/sap/giftcards", (HttpContext c, string @for, string id) =>
                List(c, A("giftCards").Where(x => Same(S(x, "PARA"), @for) && (@for == "EMPLEADOS" || TrimZeros(S(x, "ID_CLIENTE")) == TrimZeros(id)) && !Expired(x))));
            // type=CLIENTE|EMPLEADO|NOREGISTRADO|GENERAL; personal ones (ID_CLIENTE set) only for that client
            app.MapGet("/sap/notifications", (HttpContext c, string type, string client) =>
                List(c, A("notifications").Where(n => Same(S(n, "TIPO"), type) && (S(n, "ID_CLIENTE") == "" || TrimZeros(S(n, "ID_CLIENTE")) == TrimZeros(client)))));
            app.MapGet("/sap/cfdi", (HttpContext c, string catalogo) => List(c, A("cfdi").Where(x => string.IsNullOrEmpty(catalogo) || Same(S(x, "CATALOGO"), catalogo))));
            app.MapGet("/sap/recipes", (HttpContext c) => List(c, A("recipes")));
            app.MapGet("/sap/tips", (HttpContext c) => List(c, A("tips")));
            app.MapGet("/sap/homeimages", (HttpContext c, string categoria) => List(c, A("homeImages").Where(x => string.IsNullOrEmpty(categoria) || Same(S(x, "CATEGORIA"), categoria))));
            app.MapGet("/sap/stores", (HttpContext c, string state) => List(c, A("stores").Where(x => string.IsNullOrEmpty(state) || Same(S(x, "STATE"), state))));
            app.MapGet("/sap/zipcodes/delivery", (HttpContext c) => List(c, A("deliveryZipCodes").Select(z => (JsonNode)Obj(("CP", z.GetValue<string>())))));

            // ---- SEPOMEX ----
            app.MapGet("/sepomex/{cp}", (HttpContext c, string cp) =>
            {
                var z = A("zipCodes").FirstOrDefault(x => S(x, "cp") == cp);
                return Json(c, Obj(("error", z == null), ("code_error", z == null ? 105 : 0), ("error_message", z == null ? "Código postal no encontrado" : null),
                    ("response", z?.DeepClone())), z == null ? 404 : 200);
            });

            // ---- Google Places ----
            app.MapGet("/maps/api/place/autocomplete/json", (HttpContext c, string input, string location) =>
            {
                var at = (location ?? "").Split(',').Select(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0).ToArray();
                // A place matches only when its main and secondary text, with case and accents
                // folded away, contains every word of the input. Matches are sorted by
                // great-circle distance from location, whereas Google's Place Autocomplete treats
                // location as a bias on its own ranking. Google also requires a key parameter,
                // which is not read here.
                var words = Fold(input).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var found = A("places").Where(p => words.All(w => Fold(S(p, "main_text") + " " + S(p, "secondary_text")).Contains(w)))
                    .OrderBy(p => at.Length == 2 ? Km(at[0], at[1], p["lat"].GetValue<double>(), p["lng"].GetValue<double>()) : 0)
                    .Select(p => (JsonNode)Obj(("place_id", S(p, "place_id")), ("description", S(p, "main_text") + ", " + S(p, "secondary_text")),
                        ("structured_formatting", Obj(("main_text", S(p, "main_text")), ("secondary_text", S(p, "secondary_text")))))).ToArray();
                // Each prediction carries only place_id, description and structured_formatting,
                // while Google's predictions also include fields such as terms, types and
                // matched_substrings.
                return Json(c, Obj(("predictions", new JsonArray(found)), ("status", found.Length > 0 ? "OK" : "ZERO_RESULTS")));
            });
            app.MapGet("/maps/api/place/details/json", (HttpContext c, string place_id) =>
            {
                // The key and fields parameters are not read. The result always holds just
                // place_id, name, formatted_address and geometry.location, whereas Google returns
                // the fields that the request names.
                var p = A("places").FirstOrDefault(x => S(x, "place_id") == place_id);
                if (p == null) return Json(c, Obj(("status", "NOT_FOUND")));
                var loc = Obj(("lat", p["lat"].GetValue<double>()), ("lng", p["lng"].GetValue<double>()));
                return Json(c, Obj(("status", "OK"), ("result", Obj(("place_id", place_id), ("name", S(p, "main_text")),
                    ("formatted_address", S(p, "main_text") + ", " + S(p, "secondary_text")), ("geometry", Obj(("location", loc)))))));
            });

            MapOrders(app);
        }

        static string Fold(string s) => new string((s ?? "").Normalize(System.Text.NormalizationForm.FormD)
            .Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();
        static double Km(double la1, double lo1, double la2, double lo2)
        {
            static double r(double d) => d * Math.PI / 180;
            double dla = r(la2 - la1), dlo = r(lo2 - lo1);
            var a = Math.Sin(dla / 2) * Math.Sin(dla / 2) + Math.Cos(r(la1)) * Math.Cos(r(la2)) * Math.Sin(dlo / 2) * Math.Sin(dlo / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        // The product as sold in a zone (its price there, or the "*" price), or null when not sold there; no zone: the "*" price.
        static JsonNode PriceIn(JsonNode p, string zone)
        {
            var prices = p["PRECIOS"].AsObject();
            var key = prices.Select(kv => kv.Key).FirstOrDefault(k => !string.IsNullOrEmpty(zone) && Fold(k) == Fold(zone)) ?? (prices.ContainsKey("*") ? "*" : null);
            if (key == null) return null;
            var o = p.DeepClone().AsObject();
            o.Remove("PRECIOS");
            o["PRECIO"] = prices[key].GetValue<string>();
            return o;
        }

        string Guests(string principal) =>
            string.Join("|", A("additionals").Where(a => TrimZeros(S(a, "principal")) == TrimZeros(principal)).Select(a => S(a, "phone") + "$" + S(a, "name")));

        const int MaxGuests = 5;
        async Task<IResult> AddGuest(HttpContext c, JsonNode owner, bool employee)
        {
            var body = (await JsonNode.ParseAsync(c.Request.Body))?.AsObject() ?? new JsonObject();
            string phone = Digits(S(body, "NUM_TEL")), name = S(body, "NOMBRE").Trim(), rfc = S(body, "RFC");
            lock (gate)
            {
                string code = "14", msg;
                if (owner == null) msg = employee ? "Empleado no encontrado." : "Cliente no encontrado.";
                else if (employee && !Same(S(owner, "rfc"), rfc)) msg = "El RFC no corresponde al empleado.";
                else if (phone.Length != 10) msg = "El número de teléfono debe tener 10 dígitos.";
                else if (name.Length == 0) msg = "Falta el nombre del invitado.";
                else if (A("additionals").Any(a => Digits(S(a, "phone")) == phone)) msg = "Ese número ya está registrado como invitado.";
                else if (A("additionals").Count(a => TrimZeros(S(a, "principal")) == TrimZeros(S(owner, "number"))) >= MaxGuests) msg = $"Solo puedes tener {MaxGuests} invitados.";
                else
                {
                    A("additionals").Add(Obj(("phone", phone), ("name", name), ("principal", S(owner, "number"))));
                    code = "13"; msg = $"{name} fue agregado como invitado.";
                }
                return D(c, Obj(("ID_TIPO", employee ? "E" : "C"), ("ID_EMPLEADO", S(owner, "number")), ("NUM_TEL", phone), ("RFC", rfc),
                    ("CODE", code), ("MESSAGE", msg), ("INVITADOS", owner == null ? "" : Guests(S(owner, "number")))));
            }
        }

        static readonly CultureInfo Mx = CultureInfo.GetCultureInfo("es-MX");
        static decimal Num(string s) => decimal.TryParse((s ?? "").Replace("$", "").Replace(",", "").Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0;

        // Orders: registered in the ZSCP_REGISTRO_PEDIDOS entity set, listed back as the user's history (newest first).
        void MapOrders(WebApplication app)
        {
            app.MapPost("/sap/orders", async (HttpContext c) =>
            {
                var o = (await JsonNode.ParseAsync(c.Request.Body))?["ZSCP_REGISTRO_PEDIDOS"]?.AsObject();
                var items = o?["PRODUCTOS"]?["PRODUCTON"]?.AsArray().Where(i => i != null).ToList() ?? new List<JsonNode>();
                var missing = new List<string>();
                if (o == null || S(o, "ID_CLIENTE").Trim() == "") missing.Add("número de cliente");
                if (S(o, "NOM_PERSONA").Trim() == "") missing.Add("nombre de quien recibe");
                if (Digits(S(o, "TELEFONO")).Length != 10) missing.Add("teléfono de 10 dígitos");
                if (!S(o, "DIRECCION").Any(char.IsLetter)) missing.Add("dirección de entrega");
                if (Digits(S(o, "CODIGO_POSTAL")).Length != 5) missing.Add("código postal");
                if (S(o, "METODO_PAGO").Trim() == "") missing.Add("forma de pago");
                if (items.Count == 0 || items.Any(i => Num(S(i, "CANTIDAD")) <= 0 || S(i, "PRODUCTO") == "")) missing.Add("productos");
                if (Same(S(o, "FACTURA"), "Si") && new[] { "RFC", "RAZON_SOCIAL", "USO_CFDI" }.Any(k => S(o, k).Trim() == "")) missing.Add("datos de facturación");
                string refusal = missing.Count > 0 ? "No se pudo registrar el pedido, faltan: " + string.Join(", ", missing) + "."
                    : !A("deliveryZipCodes").Any(z => z.GetValue<string>() == Digits(S(o, "CODIGO_POSTAL"))) ? $"No hay servicio a domicilio en el código postal {S(o, "CODIGO_POSTAL")}." : null;
                if (refusal != null)
                    return Json(c, Obj(("error", Obj(("code", "ZSCP/002"), ("message", Obj(("lang", "es"), ("value", refusal)))))), 400);
                lock (gate)
                {
                    var number = (nextOrder++).ToString();
                    var entrega = S(o, "FECHA_ENTREGA");
                    var rows = items.Select((i, n) =>
                    {
                        decimal q = Num(S(i, "CANTIDAD")), p = Num(S(i, "PRECIO"));
                        return (JsonNode)Obj(("ITEM", (n + 1).ToString()), ("DESCRIPCION", S(i, "DESCRIPCION")), ("CANTIDAD", $"{q.ToString("0.##", Mx)} {S(i, "UNIDAD")}".Trim()),
                            ("PRECIO", p.ToString("C", Mx)), ("TOTAL", (q * p).ToString("C", Mx)));
                    }).ToArray();
                    A("orders").Add(Obj(("ID_CLIENTE", S(o, "ID_CLIENTE").Trim()), ("ID_PEDIDO", number), ("FECHA", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")),
                        ("FECHA_ENTREGA", entrega.Length == 8 ? $"{entrega[..2]}/{entrega[2..4]}/{entrega[4..]}" : entrega), ("HORA_ENTREGA", S(o, "HORA_ENTREGA")),
                        ("PRODUCTOS", Obj(("PRODUCTOS_DETALLE", new JsonArray(rows))))));
                    var r = o.DeepClone().AsObject();
                    r["CODE"] = "01";
                    r["MESSAGE"] = $"Pedido {number} registrado";
                    return Json(c, Obj(("ZSCP_REGISTRO_PEDIDOSSet", Obj(("ZSCP_REGISTRO_PEDIDOS", r)))), 201);
                }
            });
            app.MapGet("/sap/orders", (HttpContext c, string number) =>
            {
                lock (gate) return List(c, A("orders").Where(x => TrimZeros(S(x, "ID_CLIENTE")) == TrimZeros(number)).Reverse().ToList());
            });
        }
    }
}
