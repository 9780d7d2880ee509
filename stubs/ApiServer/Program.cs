// Stand-in for the chain's web API: the routes the app calls, served from the in-memory Store (see README).
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using ApiServer;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null };
var store = new Store(Path.Combine(AppContext.BaseDirectory, "data.json"), json);
var S = store.S;
var gate = new SemaphoreSlim(1);
var pixel = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=");

// The app sends "//api/..." paths; one request at a time keeps the store consistent.
app.Use(async (ctx, next) =>
{
    ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/"));
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});
// A lost connection for tests: POST /test/down?path=/brands drops every request under that path; an empty path ends it.
var down = "";
app.Use(async (ctx, next) =>
{
    if (down != "" && ctx.Request.Path.StartsWithSegments(down)) ctx.Abort();
    else await next();
});
app.MapPost("/test/down", (HttpRequest r) => down = Q(r, "path"));
app.UseRouting();

UserRec Me(HttpRequest r) => store.UserByToken(r.Headers.Authorization);
string Q(HttpRequest r, string key) => r.Query[key].ToString();
int I(string value, int fallback) => int.TryParse(value, out var i) ? i : fallback;
string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}/";
string Link(HttpRequest r, string path) => string.IsNullOrEmpty(path) || path.Contains("://") ? path : Base(r) + path.TrimStart('/');
IResult Reply(int code, string message, int status = 200) => Results.Json(new { Code = code, Message = message }, (JsonSerializerOptions)null, statusCode: status);
IResult SignedOut() => Reply(401, "Su sesión ha expirado. Inicie sesión nuevamente.", 401);
string Schedule(BranchRec b)
{
    var days = new[] { "Dom", "Lun", "Mar", "Mié", "Jue", "Vie", "Sáb" };
    var text = b.WorkingDays.Count == 7 ? "Todos los días" : string.Join(", ", b.WorkingDays.Select(d => days[d]));
    return $"{text}: {b.OpenHour}:00 - {b.CloseHour}:00";
}
object BranchView(HttpRequest r, BranchRec b) => new { b.Id, b.Name, b.Address, b.Phone, Image = Link(r, b.Image), Schedule = Schedule(b), b.Latitude, b.Longitude };

#region Catalogue
app.MapGet("/products", (HttpRequest r) =>
{
    var found = store.D.Products.AsEnumerable();
    if (I(Q(r, "CategoryId"), 0) is var category && category > 0) found = found.Where(p => p.CategoryId == category);
    if (I(Q(r, "BrandId"), 0) is var brand && brand > 0) found = found.Where(p => p.BrandId == brand);
    if (I(Q(r, "LaboratoryId"), 0) is var laboratory && laboratory > 0) found = found.Where(p => p.LaboratoryId == laboratory);
    if (bool.TryParse(Q(r, "promocion"), out var deal) && deal) found = found.Where(p => p.Deal);
    if (bool.TryParse(Q(r, "allowSale"), out var sale) && sale) found = found.Where(p => p.OnSale);
    return Store.Page(store.Search(found, Q(r, "Name"), Q(r, "OrderBy")), I(Q(r, "PageNumber"), 1), I(Q(r, "PageSize"), 20)).Select(store.ItemView);
});
app.MapGet("/api/ProductsByList/{listName}", (string listName, HttpRequest r) =>
{
    var ids = store.D.ProductLists.TryGetValue(listName, out var list) ? list : new List<int>();
    var found = ids.Select(store.Product).Where(p => p != null && (!bool.TryParse(Q(r, "allowSale"), out var sale) || !sale || p.OnSale));
    return Store.Page(store.Search(found, Q(r, "Name"), ""), I(Q(r, "PageNumber"), 1), I(Q(r, "PageSize"), 20)).Select(store.ItemView);
});
app.MapGet("/categories", (HttpRequest r) => store.D.Categories.Where(c => Store.Matches(c.Name, Q(r, "Name"))).OrderBy(c => c.Name));
IResult Paged(HttpContext ctx, List<Named> list, string path)
{
    var r = ctx.Request;
    var (name, page, size) = (Q(r, "Name"), I(Q(r, "PageNumber"), 1), I(Q(r, "PageSize"), 5));
    var found = list.Where(x => Store.Matches(x.Name, name)).OrderBy(x => x.Name).ToList();
    var pages = (found.Count + size - 1) / size;
    string PageLink(int n) => $"{path}?Name={Uri.EscapeDataString(name)}&PageNumber={n}&PageSize={size}";
    ctx.Response.Headers["X-Pagination"] = JsonSerializer.Serialize(new { CurrentPage = page, PageSize = size, TotalCount = found.Count, TotalPages = pages, PreviousPageLink = page > 1 ? PageLink(page - 1) : null, NextPageLink = page < pages ? PageLink(page + 1) : null });
    return Results.Ok(Store.Page(found, page, size));
}
app.MapGet("/brands", (HttpContext ctx) => Paged(ctx, store.D.Brands, "/brands"));
app.MapGet("/laboratories", (HttpContext ctx) => Paged(ctx, store.D.Laboratories, "/laboratories"));
app.MapGet("/api/GetProductFilterOrderOptions", () => store.D.SortOptions);
app.MapGet("/productbarcode/{barCode}", (string barCode) =>
{
    var found = store.D.Products.Where(p => p.Barcode == barCode.Trim()).Select(store.ItemView).ToList();
    return found.Count == 0 ? Results.NotFound() : Results.Ok(found);
});
app.MapGet("/api/product/{itemId:int}", (int itemId) => store.Product(itemId) is { } p ? Results.Ok(store.DetailView(p)) : Results.NotFound());
app.MapGet("/api/suggestedproducts/{itemId:int}", (int itemId) =>
{
    var p = store.Product(itemId);
    var found = store.D.Products.Where(x => x.Id != itemId && x.AllowSale && x.Stock > 0 && (p == null ? x.Deal : x.CategoryId == p.CategoryId || x.BrandId == p.BrandId));
    return found.OrderByDescending(x => p != null && x.CategoryId == p.CategoryId).ThenBy(x => x.Price).Take(6).Select(store.ItemView);
});
#endregion

#region Company and home
int[] VersionParts(string v) => (v ?? "").Split('.').Select(x => int.TryParse(x, out var n) ? n : -1).Concat(Enumerable.Repeat(0, 4)).Take(4).ToArray();
app.MapPost("/api/version", (VersionIn v) =>
{
    var (current, latest) = (VersionParts(v?.VersionNumber), VersionParts(S.CurrentVersion));
    var older = !string.IsNullOrWhiteSpace(v?.VersionNumber) && !current.Contains(-1) && current.Zip(latest).SkipWhile(x => x.First == x.Second).Select(x => x.First < x.Second).FirstOrDefault();
    return new { NewVersion = older, UpdateUrl = S.UpdateUrl, S.CurrentVersion };
});
app.MapPost("/api/salesChannels/Welcome", (HttpRequest r) =>
{
    var u = Me(r);
    return new { Message = string.Format(S.WelcomeMessage, u == null ? "" : $", {u.FirstName},"), MessageHtml = S.WelcomeMessageHtml ?? "" };
});
app.MapGet("/Banners", (HttpRequest r) => store.D.Banners.Where(b => b.From <= DateTime.Today && DateTime.Today <= b.To).OrderBy(b => b.Priority)
    .Select(b => new { Banner_Image = Link(r, "Images/" + b.Image), b.Page_Url, b.Priority }));
app.MapGet("/Sucursales", (HttpRequest r) => store.D.Branches.Where(b => Store.Matches(b.Name, Q(r, "SearchText")) || Store.Matches(b.Address, Q(r, "SearchText"))).Select(b => BranchView(r, b)));
app.MapGet("/PickupBranches", (HttpRequest r) =>
{
    double? Coordinate(string key) => double.TryParse(Q(r, key).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
    var (lat, lon) = (Coordinate("latitude"), Coordinate("longitude"));
    var now = DateTime.Now;
    var found = store.D.Branches.Where(b => b.Pickup && (Store.Matches(b.Name, Q(r, "SearchText")) || Store.Matches(b.Address, Q(r, "SearchText"))))
        .Select(b => (B: b, Distance: lat.HasValue && lon.HasValue ? Math.Round(Store.Distance(lat.Value, lon.Value, b.Latitude, b.Longitude), 1) : 0))
        .OrderBy(x => x.Distance).ThenBy(x => x.B.Id).ToList();
    return found.Select((x, i) =>
    {
        var working = x.B.WorkingDays.Contains((int)now.DayOfWeek);
        var open = working && now.Hour >= x.B.OpenHour && now.Hour < x.B.CloseHour;
        return new
        {
            x.B.Id, x.B.Name, x.B.Address, x.B.Phone, Image = Link(r, x.B.Image), Schedule = Schedule(x.B), x.B.Latitude, x.B.Longitude, IsAvailable = open, IsWorkingToday = working, IsEnabled = true,
            IsDefaultBranch = i == 0 && lat.HasValue, NotAvailableMessage = open ? "" : working ? $"Horario de hoy: {x.B.OpenHour}:00 - {x.B.CloseHour}:00" : "Esta sucursal no abre hoy.", x.Distance,
            PickupStartTime = TimeSpan.FromHours(working ? x.B.OpenHour : 0), PickupEndTime = TimeSpan.FromHours(working ? x.B.CloseHour : 0)
        };
    });
});
app.MapGet("/contact/subjectTypesHelp", () => store.D.SubjectTypes);
app.MapGet("/api/menu", (HttpRequest r) => store.D.Menu.Where(m => m.OperatingSystems == null || m.OperatingSystems.Contains(Q(r, "OperatingSystem"), StringComparer.OrdinalIgnoreCase))
    .OrderBy(m => m.Position).Select(m => new { m.Command, m.Display, m.IconUrl, m.Position, Parameters = m.Parameters ?? new() }));
app.MapGet("/api/CategoryMenu/{categoryName?}", (string categoryName) => store.D.CategoryMenus.TryGetValue(categoryName ?? "", out var menu)
    ? new { Options = menu.Options.OrderBy(o => o.Position).Select(m => new { m.Command, m.Display, m.IconUrl, m.Position, Parameters = m.Parameters ?? new() }).ToList<object>(), menu.Disclaimers }
    : new { Options = new List<object>(), Disclaimers = new Dictionary<string, Disclaimer>() });
app.MapGet("/Images/{**path}", (string path) => store.Uploads.TryGetValue(path, out var file) ? Results.File(file.Bytes, file.Type) : Results.File(pixel, "image/png"));
app.MapGet("/tracking/{orderId:int}", (int orderId) =>
{
    var o = store.D.Orders.FirstOrDefault(x => x.OrderId == orderId);
    return o == null ? Results.NotFound() : Results.Content($"<html><body><h2>Orden {o.OrderId}</h2><p>{store.Advance(o).Status} desde {o.StatusDate:g}</p></body></html>", "text/html; charset=utf-8");
});
#endregion

#region Health directory
IResult Providers(List<Provider> list, int type, HttpRequest r)
{
    var (specialty, city, name) = (Q(r, "SpecialtyId"), Q(r, "CityId"), Q(r, "Name"));
    var found = list.Where(p => (specialty == "" || p.SpecialtyIds.Contains(specialty)) && (city == "" || p.CityId == city) && Store.Matches(p.Name, name))
        .Select(p => new
        {
            p.Id, p.Name, Specialties = p.SpecialtyIds.Select(id => new { Id = id, Name = store.Name(store.D.Specialties, id) }), City = new { Id = p.CityId, Name = store.Name(store.D.Cities, p.CityId) },
            p.Address, HealthProviderType = type, p.PhoneNumber, p.Latitude, p.Longitude
        }).ToList();
    return found.Count == 0 ? Results.NotFound() : Results.Ok(found);
}
app.MapGet("/Doctors/DoctorInfo", (HttpRequest r) => Providers(store.D.Doctors, 0, r));
app.MapGet("/Clinicas/ClinicasInfo", (HttpRequest r) => Providers(store.D.Clinics, 1, r));
app.MapGet("/Speciality/SpecialityInfo", () => store.D.Specialties.Select(s => new { s.Id, s.Name }));
app.MapGet("/Cities/CitiesInfo", () => store.D.Cities.Select(c => new { c.Id, c.Name }));
#endregion

#region Accounts
app.MapPost("/api/account/login", (LoginIn l) => store.Session(store.UserByEmail(l.Email) is { } u && !string.IsNullOrEmpty(u.Password) && u.Password == l.Password ? u : null));
app.MapPost("/api/account/externallogin", (ExternalLoginIn l) =>
{
    var u = string.IsNullOrWhiteSpace(l.Token) ? null : store.D.Users.FirstOrDefault(x => x.SocialAccountToken == l.Token);
    return store.Session(u, l.AccountType == 1 ? l.Token : null);
});
app.MapGet("/api/account/facebookuser", (HttpRequest r) => store.D.FacebookAccounts.FirstOrDefault(f => f.Token == Q(r, "token")) is { } f
    ? Results.Ok(new { f.Email, UserName = f.Email, f.FirstName, f.LastName }) : Results.NotFound());
app.MapPost("/api/account/register", (UserRec n) =>
{
    var email = string.IsNullOrWhiteSpace(n.Email) ? n.UserName : n.Email;
    if (string.IsNullOrWhiteSpace(email)) return Reply(1, "El correo es requerido.", 400);
    if (store.UserByEmail(email) != null) return Reply(1, "Ya existe una cuenta con este correo.", 409);
    if (string.IsNullOrWhiteSpace(n.Password) && string.IsNullOrWhiteSpace(n.SocialAccountToken)) return Reply(1, "La contraseña es requerida.", 400);
    return Results.Ok(store.Session(store.Register(n), n.SocialAccountType == 1 ? n.SocialAccountToken : null));
});
app.MapGet("/api/account/user", (HttpRequest r) => Me(r) is { } u ? Results.Ok(store.UserView(u)) : Results.Unauthorized());
app.MapPost("/api/account/user", (UserRec n, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    (u.FirstName, u.LastName, u.Document_id, u.TelbelorCard, u.Fax) = (n.FirstName, n.LastName, n.Document_id?.Replace("-", ""), n.TelbelorCard, n.Fax);
    (u.HomePhoneNumber, u.CellPhoneNumber, u.Address, u.Address2, u.State, u.City, u.SectorId) = (n.HomePhoneNumber, n.CellPhoneNumber, n.Address, n.Address2, n.State, n.City, n.SectorId);
    return Reply(0, "Perfil actualizado.");
});
app.MapPost("/api/account/resetpassword", (LoginIn l) =>
{
    if (store.UserByEmail(l.Email) is { } u)
    {
        u.Password = "Tmp" + Store.Digits(6);
        Console.WriteLine($"[correo] Para {u.Email}: su contraseña temporal es {u.Password}");
    }
    return Reply(0, "Si el correo está registrado, recibirá una contraseña temporal.");
});
app.MapPost("/api/account/changepassword", (PasswordIn p, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    if (string.IsNullOrWhiteSpace(p.Password) || p.Password != p.ConfirmationPassword) return Reply(1, "Las contraseñas no coinciden.", 400);
    u.Password = p.Password;
    return Reply(0, "Contraseña actualizada.");
});
app.MapPost("/api/account/linkfacebook", (ExternalLoginIn l, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    if (store.D.Users.Any(x => x != u && x.SocialAccountToken == l.Token)) return Reply(2, "Esta cuenta de Facebook ya está enlazada a otro usuario.");
    (u.SocialAccountToken, u.SocialAccountType) = (l.Token, 1);
    return Reply(1, "Cuenta enlazada correctamente.");
});
#endregion

#region Addresses
app.MapGet("/api/ShippingAddress", (HttpRequest r) => Me(r) is { } u ? Results.Ok(u.Addresses.Select(store.AddressView)) : Results.Unauthorized());
app.MapPost("/api/ShippingAddress", (JsonElement body, HttpRequest r) =>
{
    // The contact form posts here too; it is told apart by its Comment and SubjectType.
    if (body.ValueKind == JsonValueKind.Object && body.EnumerateObject().Any(p => p.Name.Equals("Comment", StringComparison.OrdinalIgnoreCase) || p.Name.Equals("SubjectType", StringComparison.OrdinalIgnoreCase)))
    {
        var contact = body.Deserialize<ContactIn>(json);
        var subject = store.D.SubjectTypes.FirstOrDefault(s => s.Id == contact.SubjectType);
        if (subject == null) return Reply(1, "Seleccione el asunto de su mensaje.");
        if (string.IsNullOrWhiteSpace(contact.Comment) || string.IsNullOrWhiteSpace(contact.Email)) return Reply(1, "Escriba su correo y su mensaje.");
        store.ContactMessages.Add(new { contact.Name, contact.Email, contact.Phone, contact.Comment, Subject = subject.Name, UserId = Me(r)?.UserId, Date = DateTime.Now });
        Console.WriteLine($"[contacto] {subject.Name} de {contact.Name} <{contact.Email}>: {contact.Comment}");
        return Reply(0, $"Gracias {contact.Name}, recibimos su mensaje y le responderemos a {contact.Email}.");
    }
    if (Me(r) is not { } u) return Results.Unauthorized();
    var a = body.Deserialize<AddressRec>(json);
    if (store.CheckAddress(a) is { } error) return Reply(1, error, 400);
    a.ShippingAddressId = store.D.Users.SelectMany(x => x.Addresses).Select(x => x.ShippingAddressId ?? 0).DefaultIfEmpty(0).Max() + 1;
    u.Addresses.Add(a);
    return Results.Ok(store.AddressView(a));
});
app.MapPost("/api/ShippingAddress/{id:int}", (int id, AddressRec a, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var index = u.Addresses.FindIndex(x => x.ShippingAddressId == id);
    if (index < 0) return Results.NotFound();
    if (store.CheckAddress(a) is { } error) return Reply(1, error, 400);
    a.ShippingAddressId = id;
    u.Addresses[index] = a;
    return Results.Ok(store.AddressView(a));
});
app.MapPost("/api/ShippingAddress/{id:int}/delete", (int id, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    return u.Addresses.RemoveAll(x => x.ShippingAddressId == id) == 0 ? Results.NotFound() : Reply(0, "Dirección eliminada.");
});
app.MapGet("/api/states", (HttpRequest r) => store.D.States.Where(s => Store.Matches(s.Name, Q(r, "Name"))).Select(s => new { s.Id, s.Name }));
app.MapGet("/api/states/{stateId}/cities", (string stateId, HttpRequest r) => store.D.Cities.Where(c => c.StateId == stateId && Store.Matches(c.Name, Q(r, "Name"))).Select(c => new { c.Id, c.Name }));
app.MapGet("/api/states/{stateId}/cities/{cityId}/sectors", (string stateId, string cityId, HttpRequest r) =>
    store.D.Sectors.Where(s => s.CityId == cityId && store.D.Cities.Any(c => c.Id == cityId && c.StateId == stateId) && Store.Matches(s.Name, Q(r, "Name"))).Select(s => new { s.Id, s.Name }));
#endregion

#region Cards and payment methods
app.MapGet("/api/v2/creditCards", (HttpRequest r) => Me(r) is { } u ? Results.Ok(u.Cards.Select(store.CardView)) : Results.Unauthorized());
app.MapGet("/api/v2/creditCards/types", () => store.D.CardTypes);
app.MapPost("/api/v2/creditCards", (CardIn c, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var type = store.D.CardTypes.FirstOrDefault(t => t.Id == c.CardTypeId);
    var number = (c.CardNumber ?? "").Replace(" ", "");
    if (type == null || !Regex.IsMatch(number, type.RegEx)) return Reply(1, "El número de tarjeta no es válido.", 400);
    if (c.ExpirationYear * 12 + c.ExpirationMonth < DateTime.Today.Year * 12 + DateTime.Today.Month || c.ExpirationMonth is < 1 or > 12) return Reply(1, "La tarjeta está vencida.", 400);
    if (u.Cards.Any(x => x.CardNumber == number)) return Reply(1, "Esta tarjeta ya está registrada.", 409);
    var card = new CardRec { Id = "c-" + Store.Digits(8), CardNumber = number, CardHolderName = c.OwnerName?.Trim().ToUpperInvariant(), CardTypeId = type.Id, ExpirationMonth = c.ExpirationMonth, ExpirationYear = c.ExpirationYear, Status = 1 };
    u.Cards.Add(card);
    return Results.Ok(store.CardView(card));
});
app.MapDelete("/api/v2/creditCards/{id}", (string id, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    return u.Cards.RemoveAll(x => x.Id == id) == 0 ? Results.NotFound() : Results.Ok();
});
app.MapPost("/api/v2/creditCards/RequestValidationCode", (CodeRequestIn c, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var card = u.Cards.FirstOrDefault(x => x.Id == c.CreditCardId);
    if (card == null) return Results.NotFound();
    var regex = store.D.CardTypes.First(t => t.Id == card.CardTypeId).CvvRegEx;
    var cvv = new[] { c.Cvv.ToString(), c.Cvv.ToString("000"), c.Cvv.ToString("0000") }.FirstOrDefault(x => Regex.IsMatch(x, regex));
    if (cvv == null) return Results.Ok(new { IsValid = false, Message = "El código de seguridad no es válido." });
    (card.Cvv, card.ValidationCode, card.Status) = (cvv, Store.Digits(6), (short)1);
    Console.WriteLine($"[banco] Código de validación de la tarjeta terminada en {card.CardNumber[^4..]}: {card.ValidationCode}");
    return Results.Ok(new { IsValid = true, Message = $"Enviamos un código de validación al titular de la tarjeta terminada en {card.CardNumber[^4..]}." });
});
app.MapPost("/api/v2/creditCards/validate", (ValidateCardIn v, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var card = u.Cards.FirstOrDefault(x => x.Id == v.CreditCardId);
    if (card == null || u.CustomerId != v.CustomerId) return Results.NotFound();
    if (card.ValidationCode == null || card.ValidationCode != v.ValidationCode?.Trim()) return Results.Ok(new { IsValid = false, Message = "El código de validación no es correcto." });
    (card.Status, card.ValidationCode) = (2, null);
    return Results.Ok(new { IsValid = true, Message = "Tarjeta confirmada." });
});
app.MapGet("/api/PaymentMethods", (HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var methods = new List<object> { new { Id = "", Type = 1, Description = "Efectivo", Description2 = "Pago al recibir o al retirar", TextIcon = "", Enabled = true, IsCreditCardPending = false } };
    methods.AddRange(u.Cards.Select(c => new { c.Id, Type = 2, Description = $"{store.D.CardTypes.FirstOrDefault(t => t.Id == c.CardTypeId)?.Name} terminada en {c.CardNumber[^4..]}", Description2 = c.CardHolderName, TextIcon = "", Enabled = c.Status == 2, IsCreditCardPending = c.Status != 2 }));
    methods.Add(new { Id = "", Type = 3, Description = "Tarjeta al recibir", Description2 = "El mensajero lleva el terminal", TextIcon = "", Enabled = true, IsCreditCardPending = false });
    return Results.Ok(methods);
});
#endregion

#region Insurance
app.MapGet("/insurances", () => store.D.Insurers.Select(i => new { i.Insurance_Id, i.Nombre, Name = i.Nombre }));
app.MapPost("/orders/cart/calculateInsuranceCoverage", (HttpRequest r) =>
{
    // The request carries no cart: the caller's latest cart (or the latest one) and its owner's insurer decide.
    var me = Me(r);
    var cart = store.Carts.Values.Where(c => me == null || c.UserId == me.UserId).OrderByDescending(c => c.LastUpdatedTime).FirstOrDefault();
    var owner = me ?? store.D.Users.FirstOrDefault(u => u.UserId == cart?.UserId);
    var insurer = store.Insurer(owner?.Insurances.FirstOrDefault()?.InsuranceId ?? 0);
    return new { coveredAmount = cart == null ? 0 : store.CoveragePercent(insurer, cart.Items.Select(i => (i.ItemId, i.Quantity))) };
});
app.MapGet("/account/ars", (HttpRequest r) => Me(r) is { } u
    ? Results.Ok(u.Insurances.Select(i => new { i.InsuranceId, InsuranceName = store.Insurer(i.InsuranceId)?.Nombre, i.InsuranceNumber, i.IdentityNumber, IdentityImageLink = Link(r, i.IdentityImageLink), CarnetImageLink = Link(r, i.CarnetImageLink) }))
    : Results.Unauthorized());
string Upload(IFormFile file)
{
    using var stream = new MemoryStream();
    file.CopyTo(stream);
    var key = "Uploads/" + Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
    store.Uploads[key] = (stream.ToArray(), string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType);
    return "Images/" + key;
}
async Task<IResult> SaveInsurance(HttpRequest r, string existingNumber)
{
    if (Me(r) is not { } u) return SignedOut();
    if (!r.HasFormContentType) return Reply(1, "Solicitud inválida.", 400);
    var form = await r.ReadFormAsync();
    var (number, identity) = (form["InsuranceNumber"].ToString().Trim(), form["IdentityNumber"].ToString().Trim());
    var insurer = store.Insurer(I(form["InsuranceId"], 0));
    var current = existingNumber == null ? null : u.Insurances.FirstOrDefault(i => i.InsuranceNumber == existingNumber);
    if (existingNumber != null && current == null) return Reply(1, "El seguro no existe.", 404);
    if (insurer == null) return Reply(1, "Seleccione una aseguradora válida.", 400);
    if (number == "" || identity == "") return Reply(1, "El número de afiliado y la cédula son requeridos.", 400);
    if (u.Insurances.Any(i => i != current && i.InsuranceNumber == number)) return Reply(1, "Ya tiene registrado este número de afiliado.", 409);
    if (form.Files["DocumentPhoto"] is not { Length: > 0 } document || form.Files["CarnetPhoto"] is not { Length: > 0 } carnet) return Reply(1, "Debe adjuntar la foto de la cédula y del carnet.", 400);
    var saved = current ?? new InsuranceRec();
    (saved.InsuranceId, saved.InsuranceNumber, saved.IdentityNumber, saved.IdentityImageLink, saved.CarnetImageLink) = (insurer.Insurance_Id, number, identity, Upload(document), Upload(carnet));
    if (current == null) u.Insurances.Add(saved);
    return Reply(0, $"Seguro de {insurer.Nombre} guardado.");
}
app.MapPost("/account/ars", (HttpRequest r) => SaveInsurance(r, null));
app.MapPut("/account/ars/{insuranceId}/{insuranceNumber}", (string insuranceNumber, HttpRequest r) => SaveInsurance(r, insuranceNumber));
app.MapDelete("/account/ars/{insuranceNumber}", (string insuranceNumber, HttpRequest r) =>
{
    if (Me(r) is not { } u) return SignedOut();
    return u.Insurances.RemoveAll(i => i.InsuranceNumber == insuranceNumber) == 0 ? Reply(1, "El seguro no existe.", 404) : Reply(0, "Seguro eliminado.");
});
#endregion

#region Cart, checkout and orders
app.MapPost("/api/cart", (CartIn c, HttpRequest r) =>
{
    c.UserId = Me(r)?.UserId ?? c.UserId;
    c.Items ??= new();
    store.Carts[c.ShoppingCartId] = c;
    return Reply(0, $"Carrito actualizado: {c.Items.Sum(i => i.Quantity)} artículos.");
});
app.MapGet("/api/cart/{id:guid}", (Guid id) => store.Carts.TryGetValue(id, out var c) ? Results.Ok(c) : Results.NotFound());
app.MapPost("/api/cart/validate", (List<CartLine> items, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    if (items.Count > 0 && store.Carts.TryGetValue(items[0].ShopingCartId, out var cart)) (cart.Items, cart.UserId) = (items, u.UserId);
    return Results.Ok(items.Select(store.Validate).ToList());
});
app.MapGet("/api/checkout/status", () =>
{
    var open = DateTime.Now.Hour >= S.SalesFromHour && DateTime.Now.Hour < S.SalesToHour;
    return new { AllowSale = open, Disclaimer = open ? "" : string.Format(S.SalesClosedDisclaimer, S.SalesFromHour, S.SalesToHour) };
});
app.MapPost("/api/orders/validate/{step:int}", (int step, OrderIn o, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var error = store.CheckOrder(u, o, step);
    return Reply(error == null ? 0 : 1, error ?? (step == 1 ? "Dirección válida." : "Orden válida."));
});
app.MapPost("/api/orders", async (HttpRequest r) =>
{
    if (Me(r) is not { } u) return SignedOut();
    if (!r.HasFormContentType) return Reply(1, "Solicitud inválida.", 400);
    var form = await r.ReadFormAsync();
    var o = JsonSerializer.Deserialize<OrderIn>(form["Order"].ToString(), json);
    var error = store.CheckOrder(u, o, 3);
    var photo = form.Files["PrescriptionPhoto"];
    if (error == null && o.Insurance != null && photo is not { Length: > 0 }) error = "Debe adjuntar la foto de la receta.";
    if (error != null) return Reply(1, error);
    var order = store.PlaceOrder(u, o, photo == null ? null : Upload(photo));
    return Reply(0, $"Su orden #{order.OrderId} fue recibida. Total a pagar: {Store.Money(store.Totals(order).Total)}.");
});
IEnumerable<OrderRec> MyOrders(UserRec u) => store.D.Orders.Where(o => o.UserId == u.UserId).Select(store.Advance).OrderByDescending(o => o.Date);
app.MapGet("/api/orders/inprogress", (HttpRequest r) => Me(r) is { } u ? Results.Ok(MyOrders(u).Where(store.InProgress).Select(o => store.OrderView(o, Base(r))).ToList()) : Results.Unauthorized());
app.MapGet("/api/orders", (HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var from = DateTime.TryParse(Q(r, "DateFrom"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var f) ? f.Date : DateTime.MinValue;
    var to = DateTime.TryParse(Q(r, "DateTo"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t.Date : DateTime.MaxValue.Date;
    return Results.Ok(MyOrders(u).Where(o => o.Date.Date >= from && o.Date.Date <= to).Select(o => store.OrderView(o, Base(r))).ToList());
});
app.MapGet("/api/orders/{orderId:int}", (int orderId, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    return MyOrders(u).FirstOrDefault(o => o.OrderId == orderId) is { } o ? Results.Ok(store.OrderView(o, Base(r))) : Results.NotFound();
});
app.MapPost("/api/orders/{orderId:int}/parking", (int orderId, ParkingIn p, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var o = MyOrders(u).FirstOrDefault(x => x.OrderId == orderId);
    if (o == null) return Results.NotFound();
    if (o.IsDelivery || !(store.Branch(o.BranchId)?.ParkingPickup ?? false) || o.Status != "Procesada" || p.Vehicle == null) return Reply(1, "Esta orden no está lista para recogida en el parqueo.", 409);
    if (!u.Vehicles.Any(v => v.Brand == p.Vehicle.Brand && v.Model == p.Vehicle.Model && v.Year == p.Vehicle.Year && v.Color == p.Vehicle.Color)) u.Vehicles.Add(p.Vehicle);
    (o.CustomerArrived, o.PickupVehicle, o.PickupNotes, o.AuthorizationCode, o.StatusDate) = (true, $"{p.Vehicle.Brand} {p.Vehicle.Model} {p.Vehicle.Year} {p.Vehicle.Color}", p.PickupNotes, Store.Digits(6), DateTime.Now);
    return Results.Ok(o.AuthorizationCode);
});
app.MapGet("/api/vehicles", (HttpRequest r) => Me(r) is { } u ? Results.Ok(u.Vehicles) : Results.Unauthorized());
#endregion

#region Survey and loyalty
app.MapGet("/api/survey", (HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    var survey = store.D.Survey;
    if (u.Survey?.Status == 2 || !MyOrders(u).Any(o => o.Status == "Entregada")) return Results.NoContent();
    return Results.Ok(new
    {
        survey.SurveyId, survey.Title, survey.CreatedDate, Commentary = u.Survey?.Commentary ?? "", u.CustomerId, Status = u.Survey?.Status ?? 1,
        SurveyQuestions = survey.Questions.Select(q => u.Survey?.SurveyQuestions?.FirstOrDefault(a => a.QuestionNumber == q.QuestionNumber) is { } a
            ? new SurveyQuestion { SurveyId = survey.SurveyId, QuestionNumber = q.QuestionNumber, QuestionDescription = q.QuestionDescription, Answer = a.Answer, IsAnswered = a.IsAnswered }
            : new SurveyQuestion { SurveyId = survey.SurveyId, QuestionNumber = q.QuestionNumber, QuestionDescription = q.QuestionDescription })
    });
});
app.MapPost("/api/survey", (SurveyIn s, HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    if (s.SurveyId != store.D.Survey.SurveyId) return Results.NotFound();
    u.Survey = s;
    var answered = s.SurveyQuestions?.Count(q => q.IsAnswered) ?? 0;
    var liked = s.SurveyQuestions?.Count(q => q.IsAnswered && q.Answer == 1) ?? 0;
    return Results.Ok(new { Url = "", Html = $"<h2>¡Gracias, {u.FirstName}!</h2><p>Respondió {answered} de {store.D.Survey.Questions.Count} preguntas ({liked} positivas).</p>" });
});
app.MapGet("/api/quaderix", (HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    if (string.IsNullOrWhiteSpace(u.Document_id)) return Results.NoContent();
    var delivered = MyOrders(u).Where(o => o.Status == "Entregada").ToList();
    return Results.Ok(new { Balance = (double)(u.Points + delivered.Sum(store.Points) - u.RedeemedPoints), LastPurchase = (double)(delivered.Select(o => store.Totals(o).Total).FirstOrDefault()), u.LastRedemption });
});
app.MapGet("/api/quaderix/lastinvoice", (HttpRequest r) =>
{
    if (Me(r) is not { } u) return Results.Unauthorized();
    return MyOrders(u).FirstOrDefault(o => o.Status == "Entregada") is { } o ? Results.Ok(store.OrderView(o, Base(r))) : Results.NoContent();
});
#endregion

app.Run();

record VersionIn(string OperatingSystem, string VersionNumber);
record LoginIn(string Email, string Password);
record ExternalLoginIn(string Token, int AccountType, string AuthorizationCode);
record PasswordIn(string Password, string ConfirmationPassword);
record ContactIn(string Name, string Email, string Phone, string Comment, int SubjectType);
record CardIn(int CustomerId, string OwnerName, int ExpirationMonth, int ExpirationYear, string CardNumber, int CardTypeId);
record CodeRequestIn(string CreditCardId, int Cvv);
record ValidateCardIn(string CreditCardId, string ValidationCode, int CustomerId);
record ParkingIn(Vehicle Vehicle, string PickupNotes);
