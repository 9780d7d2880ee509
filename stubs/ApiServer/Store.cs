// Stand-in for the chain's web API: the in-memory store seeded from data.json and the work behind each route.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace ApiServer;

#region Seed and request shapes
public class Settings { public string CurrentVersion { get; set; } public string UpdateUrl { get; set; } public string WelcomeMessage { get; set; } public string WelcomeMessageHtml { get; set; } public int SalesFromHour { get; set; } public int SalesToHour { get; set; } public string SalesClosedDisclaimer { get; set; } public decimal AmountPerPoint { get; set; } public int StatusStepSeconds { get; set; } public int TrackingRefreshTime { get; set; } public int MaxUnitsPerItem { get; set; } }
public class Named { public int Id { get; set; } public string Name { get; set; } }
public class IdName { public string Id { get; set; } public string Name { get; set; } public string StateId { get; set; } public string CityId { get; set; } public bool Delivery { get; set; } public double Latitude { get; set; } public double Longitude { get; set; } }
public class Product { public int Id { get; set; } public string Name { get; set; } public string Detail { get; set; } public string ImageLink { get; set; } public decimal Price { get; set; } public decimal RetailPrice { get; set; } public decimal TaxRate { get; set; } public int Stock { get; set; } public int CategoryId { get; set; } public int BrandId { get; set; } public int LaboratoryId { get; set; } public bool Deal { get; set; } public bool AllowSale { get; set; } public bool Coverable { get; set; } public string Barcode { get; set; } public string Disclaimer { get; set; } public bool OnSale => Price < RetailPrice; }
public class SortOption { public int Id { get; set; } public string Description { get; set; } }
public class BranchRec { public int Id { get; set; } public string Name { get; set; } public string Address { get; set; } public string Phone { get; set; } public string Image { get; set; } public int OpenHour { get; set; } public int CloseHour { get; set; } public List<int> WorkingDays { get; set; } public double Latitude { get; set; } public double Longitude { get; set; } public bool Pickup { get; set; } public bool ParkingPickup { get; set; } }
public class Provider { public int Id { get; set; } public string Name { get; set; } public List<string> SpecialtyIds { get; set; } public string CityId { get; set; } public string Address { get; set; } public string PhoneNumber { get; set; } public double Latitude { get; set; } public double Longitude { get; set; } }
public class InsurerRec { public int Insurance_Id { get; set; } public string Nombre { get; set; } public int Coverage { get; set; } }
public class CardType { public int Id { get; set; } public string Name { get; set; } public string Mask { get; set; } public string RegEx { get; set; } public string CvvRegEx { get; set; } }
public class BannerRec { public string Image { get; set; } public string Page_Url { get; set; } public int Priority { get; set; } public DateTime From { get; set; } public DateTime To { get; set; } }
public class MenuParam { public string Key { get; set; } public string Value { get; set; } }
public class MenuOption { public string Command { get; set; } public string Display { get; set; } public string IconUrl { get; set; } public int Position { get; set; } public List<string> OperatingSystems { get; set; } public List<MenuParam> Parameters { get; set; } }
public class Disclaimer { public string Message { get; set; } }
public class CategoryMenu { public List<MenuOption> Options { get; set; } public Dictionary<string, Disclaimer> Disclaimers { get; set; } }
public class SubjectType { public int Id { get; set; } public string Name { get; set; } }
public class SurveyQuestion { public int SurveyId { get; set; } public int QuestionNumber { get; set; } public string QuestionDescription { get; set; } public int Answer { get; set; } public bool IsAnswered { get; set; } }
public class SurveyRec { public int SurveyId { get; set; } public string Title { get; set; } public DateTime CreatedDate { get; set; } public List<SurveyQuestion> Questions { get; set; } }
public class SurveyIn { public int SurveyId { get; set; } public string Commentary { get; set; } public int Status { get; set; } public List<SurveyQuestion> SurveyQuestions { get; set; } }
public class FacebookAccount { public string Token { get; set; } public string Email { get; set; } public string FirstName { get; set; } public string LastName { get; set; } }
public class Vehicle { public string Brand { get; set; } public string Model { get; set; } public string Year { get; set; } public string Color { get; set; } }
public class AddressRec { public int? ShippingAddressId { get; set; } public string AddressName { get; set; } public string Street { get; set; } public string Number { get; set; } public string ProvinceId { get; set; } public string MunicipalityId { get; set; } public int? SectorId { get; set; } public string Phone { get; set; } public string PostalCode { get; set; } public string Reference { get; set; } }
public class CardRec { public string Id { get; set; } public string CardNumber { get; set; } public string CardHolderName { get; set; } public int CardTypeId { get; set; } public int ExpirationMonth { get; set; } public int ExpirationYear { get; set; } public short Status { get; set; } public string Cvv { get; set; } public string ValidationCode { get; set; } }
public class InsuranceRec { public int InsuranceId { get; set; } public string InsuranceNumber { get; set; } public string IdentityNumber { get; set; } public string IdentityImageLink { get; set; } public string CarnetImageLink { get; set; } }
public class UserRec
{
    public string UserId { get; set; } public int CustomerId { get; set; } public string Role { get; set; } public string UserName { get; set; } public string Email { get; set; } public string Password { get; set; }
    public string FirstName { get; set; } public string LastName { get; set; } public string Document_id { get; set; } public string TelbelorCard { get; set; } public string Fax { get; set; } public string HomePhoneNumber { get; set; } public string CellPhoneNumber { get; set; }
    public string Address { get; set; } public string Address2 { get; set; } public string State { get; set; } public string City { get; set; } public string SectorId { get; set; } public string Zip { get; set; }
    public int SocialAccountType { get; set; } public string SocialAccountToken { get; set; } public string SocialAuthorizationCode { get; set; } public int Points { get; set; } public int LastRedemption { get; set; } public int RedeemedPoints { get; set; }
    public List<Vehicle> Vehicles { get; set; } = new(); public List<AddressRec> Addresses { get; set; } = new(); public List<CardRec> Cards { get; set; } = new(); public List<InsuranceRec> Insurances { get; set; } = new();
    public SurveyIn Survey { get; set; }
}
public class Line { public int Id { get; set; } public string Name { get; set; } public int Units { get; set; } public decimal Price { get; set; } public decimal MsrpPrice { get; set; } public decimal Tax { get; set; } }
public class OrderRec
{
    public int OrderId { get; set; } public string UserId { get; set; } public int DaysAgo { get; set; } public DateTime Date { get; set; } public bool IsDelivery { get; set; } public int AddressId { get; set; } public int BranchId { get; set; } public string PickupTime { get; set; } public string PickupPhone { get; set; }
    public short PaymentType { get; set; } public decimal CashAmount { get; set; } public string CardId { get; set; } public int InsuranceId { get; set; } public int Coverage { get; set; } public string PrescriptionPhotoLink { get; set; }
    public string Status { get; set; } public DateTime StatusDate { get; set; } public List<Line> Lines { get; set; } public bool CustomerArrived { get; set; } public string PickupVehicle { get; set; } public string PickupNotes { get; set; } public string AuthorizationCode { get; set; }
}
public class CartLine { public int ItemId { get; set; } public string Name { get; set; } public decimal SalePrice { get; set; } public decimal MsrpPrice { get; set; } public int Quantity { get; set; } public decimal Tax { get; set; } public Guid ShopingCartId { get; set; } }
public class CartIn { public string UserId { get; set; } public List<CartLine> Items { get; set; } public Guid ShoppingCartId { get; set; } public DateTime LastUpdatedTime { get; set; } }
public class DeliveryIn { public int AddressId { get; set; } public int BranchId { get; set; } public bool IsDelivery { get; set; } public string PickupTime { get; set; } public string PickupPhone { get; set; } }
public class PaymentIn { public short Type { get; set; } public decimal CashAmount { get; set; } public string CardId { get; set; } public string Cvv { get; set; } }
public class InsuranceIn { public int Insurance_Id { get; set; } public string Nombre { get; set; } public int Cobertura { get; set; } }
public class OrderIn { public Guid ShoppingCartId { get; set; } public DeliveryIn DeliveryMethod { get; set; } public List<Line> Products { get; set; } public PaymentIn PaymentMethod { get; set; } public InsuranceIn Insurance { get; set; } public string PrescriptionPhotoFileName { get; set; } }

public class Data
{
    public Settings Settings { get; set; } public List<Named> Categories { get; set; } public List<Named> Brands { get; set; } public List<Named> Laboratories { get; set; } public List<Product> Products { get; set; }
    public Dictionary<string, List<int>> ProductLists { get; set; } public List<SortOption> SortOptions { get; set; } public List<BranchRec> Branches { get; set; } public List<IdName> States { get; set; } public List<IdName> Cities { get; set; } public List<IdName> Sectors { get; set; }
    public List<IdName> Specialties { get; set; } public List<Provider> Doctors { get; set; } public List<Provider> Clinics { get; set; } public List<InsurerRec> Insurers { get; set; } public List<CardType> CardTypes { get; set; } public List<BannerRec> Banners { get; set; }
    public List<MenuOption> Menu { get; set; } public Dictionary<string, CategoryMenu> CategoryMenus { get; set; } public List<SubjectType> SubjectTypes { get; set; } public SurveyRec Survey { get; set; } public List<FacebookAccount> FacebookAccounts { get; set; }
    public List<UserRec> Users { get; set; } public List<OrderRec> Orders { get; set; }
}
#endregion

public class Store
{
    public Data D;
    public Settings S => D.Settings;
    // A token is the user id signed with a fixed secret, so it stays valid when the server starts again.
    static readonly byte[] TokenSecret = Encoding.UTF8.GetBytes("app22019-api-replacement");
    public readonly Dictionary<Guid, CartIn> Carts = new();
    public readonly Dictionary<string, (byte[] Bytes, string Type)> Uploads = new(StringComparer.OrdinalIgnoreCase);
    public readonly List<object> ContactMessages = new();
    static readonly string[] DeliveryFlow = { "Recibida", "Procesada", "En camino", "Entregada" };
    static readonly string[] PickupFlow = { "Recibida", "Procesada", "Entregada" };

    public Store(string path, JsonSerializerOptions options)
    {
        D = JsonSerializer.Deserialize<Data>(File.ReadAllText(path), options);
        D.ProductLists = new(D.ProductLists, StringComparer.OrdinalIgnoreCase);
        D.CategoryMenus = new(D.CategoryMenus, StringComparer.OrdinalIgnoreCase);
        foreach (var o in D.Orders)
        {
            o.Date = (DateTime.Now.AddHours(-1) < DateTime.Today ? DateTime.Today : DateTime.Now.AddHours(-1)).AddDays(-o.DaysAgo);
            o.StatusDate = o.Status == "Procesada" ? DateTime.Now : o.Date;
            o.Lines = o.Lines.Select(l => Product(l.Id) is { } p ? new Line { Id = p.Id, Name = p.Name, Units = l.Units, Price = p.Price, MsrpPrice = p.RetailPrice, Tax = p.TaxRate } : l).ToList();
        }
    }

    #region Helpers
    public static string Fold(string s) => new string((s ?? "").Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant().Trim();
    public static bool Matches(string value, string query) => string.IsNullOrWhiteSpace(query) || Fold(value).Contains(Fold(query));
    public static string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => RandomNumberGenerator.GetInt32(10)));
    public static string Money(decimal d) => "RD$" + d.ToString("N2", CultureInfo.InvariantCulture);
    public Product Product(int id) => D.Products.FirstOrDefault(p => p.Id == id);
    public BranchRec Branch(int id) => D.Branches.FirstOrDefault(b => b.Id == id);
    public IdName Sector(string id) => D.Sectors.FirstOrDefault(x => x.Id == id);
    public InsurerRec Insurer(int id) => D.Insurers.FirstOrDefault(x => x.Insurance_Id == id);
    public string Name(List<IdName> list, string id) => list.FirstOrDefault(x => x.Id == id)?.Name;
    #endregion

    #region Accounts
    public UserRec UserByToken(IEnumerable<string> authorization)
    {
        foreach (var value in authorization.SelectMany(a => (a ?? "").Split(',')))
        {
            var parts = value.Trim().Split(' ', 2);
            var userId = parts.Length == 2 ? parts[1].Trim().Split('.')[0] : "";
            if (parts.Length == 2 && parts[0].Equals("Bearer", StringComparison.OrdinalIgnoreCase) && Token(userId) == parts[1].Trim())
                return D.Users.FirstOrDefault(u => u.UserId == userId);
        }
        return null;
    }

    static string Token(string userId) => userId + "." + Convert.ToHexString(HMACSHA256.HashData(TokenSecret, Encoding.UTF8.GetBytes(userId)));

    public UserRec UserByEmail(string email) => D.Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase) || string.Equals(u.UserName, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>The sign-in answer has the shape the app keeps as its session: TokenInfo and UserInfo.</summary>
    public object Session(UserRec u, string facebookToken = null)
    {
        if (u == null) return new { TokenInfo = (object)null, UserInfo = (object)null };
        var token = Token(u.UserId);
        return new { TokenInfo = new { Access_Token = token, Token_Type = "bearer", Facebook_Access_Token = facebookToken }, UserInfo = UserView(u) };
    }

    public object UserView(UserRec u) => new
    {
        u.UserId, u.CustomerId, u.Role, u.UserName, u.Email, u.FirstName, u.LastName, u.Document_id, u.TelbelorCard, u.Fax, u.HomePhoneNumber, u.CellPhoneNumber, u.Address, u.Address2, u.Zip,
        u.State, StateName = Name(D.States, u.State), u.City, CityName = Name(D.Cities, u.City), u.SectorId, SectorName = Name(D.Sectors, u.SectorId), u.SocialAccountType, u.SocialAccountToken,
        FirstOrderDate = D.Orders.Where(o => o.UserId == u.UserId).Select(o => (DateTime?)o.Date).Min()
    };

    public UserRec Register(UserRec n)
    {
        n.Email = string.IsNullOrWhiteSpace(n.Email) ? n.UserName : n.Email;
        n.Document_id = n.Document_id?.Replace("-", "");
        var id = D.Users.Count == 0 ? 1001 : D.Users.Max(u => u.CustomerId) + 1;
        n.UserId = "u-" + id; n.CustomerId = id; n.Role = "Cliente"; n.UserName = n.Email;
        if (n.SocialAccountType == 0 && !string.IsNullOrWhiteSpace(n.SocialAuthorizationCode)) n.SocialAccountType = 2;
        n.Vehicles = new(); n.Addresses = new(); n.Cards = new(); n.Insurances = new();
        D.Users.Add(n);
        return n;
    }
    #endregion

    #region Catalogue
    public object ItemView(Product p) => new { p.Id, p.Name, p.Detail, p.ImageLink, p.Price, RetailPrice = p.RetailPrice, p.AllowSale, p.OnSale, Tax = p.TaxRate, Disclaimer = p.Disclaimer ?? "" };

    public object DetailView(Product p) => new { ProductId = p.Id, Nombre = p.Name, Producto_Nombre = p.Detail, ThumbnailImage = p.ImageLink, p.Price, p.RetailPrice, p.AllowSale, p.OnSale, p.TaxRate, Disclaimer = p.Disclaimer ?? "", p.Stock };

    public IEnumerable<Product> Search(IEnumerable<Product> source, string name, string orderBy)
    {
        var found = source.Where(p => Matches(p.Name, name) || Matches(p.Detail, name));
        return orderBy switch
        {
            "2" => found.OrderBy(p => p.Price),
            "3" => found.OrderByDescending(p => p.Price),
            "4" => found.OrderBy(p => p.Name),
            _ => found.OrderByDescending(p => !string.IsNullOrWhiteSpace(name) && Fold(p.Name).StartsWith(Fold(name))).ThenByDescending(p => p.Stock > 0).ThenBy(p => p.Id)
        };
    }

    public static IEnumerable<T> Page<T>(IEnumerable<T> list, int page, int size) => list.Skip(Math.Max(0, page - 1) * Math.Max(1, size)).Take(Math.Max(1, size));

    /// <summary>A cart line checked against the catalogue: current prices, tax, online sale and stock.</summary>
    public object Validate(CartLine line)
    {
        var p = Product(line.ItemId);
        if (p == null) return new { Id = line.ItemId, line.Name, line.SalePrice, RetailPrice = line.MsrpPrice, Tax = line.Tax, Validated = false, Message = "Este artículo ya no está disponible." };
        string message = null;
        if (!p.AllowSale) message = "Este artículo no está disponible para la venta en línea.";
        else if (p.Stock <= 0) message = "Artículo agotado.";
        else if (p.Stock < line.Quantity) message = $"Solo quedan {p.Stock} unidades disponibles.";
        else if (line.Quantity > S.MaxUnitsPerItem) message = $"Puede comprar hasta {S.MaxUnitsPerItem} unidades de este artículo.";
        else if (p.Price != line.SalePrice || p.RetailPrice != line.MsrpPrice || p.TaxRate != line.Tax) message = $"El precio cambió a {Money(p.Price)}.";
        return new { p.Id, p.Name, SalePrice = p.Price, RetailPrice = p.RetailPrice, Tax = p.TaxRate, Validated = message == null, Message = message ?? "" };
    }

    /// <summary>The percent of the cart the insurer pays: its coverage on the lines it covers.</summary>
    public int CoveragePercent(InsurerRec insurer, IEnumerable<(int Id, int Units)> lines)
    {
        var priced = lines.Select(l => (P: Product(l.Id), l.Units)).Where(x => x.P != null).ToList();
        var total = priced.Sum(x => x.P.RetailPrice * x.Units);
        if (insurer == null || total == 0) return 0;
        var covered = priced.Where(x => x.P.Coverable).Sum(x => x.P.RetailPrice * x.Units);
        return (int)Math.Round(insurer.Coverage * covered / total);
    }
    #endregion

    #region Orders
    string[] Flow(OrderRec o) => o.IsDelivery ? DeliveryFlow : PickupFlow;
    bool WaitsForCustomer(OrderRec o) => !o.IsDelivery && (Branch(o.BranchId)?.ParkingPickup ?? false) && !o.CustomerArrived;

    /// <summary>Orders move one status every StatusStepSeconds; a parking pickup waits at "Procesada" until the customer arrives.</summary>
    public OrderRec Advance(OrderRec o)
    {
        var flow = Flow(o);
        var i = Array.IndexOf(flow, o.Status);
        while (i >= 0 && i < flow.Length - 1 && DateTime.Now >= o.StatusDate.AddSeconds(S.StatusStepSeconds) && !(flow[i] == "Procesada" && WaitsForCustomer(o)))
        {
            o.StatusDate = o.StatusDate.AddSeconds(S.StatusStepSeconds);
            o.Status = flow[++i];
        }
        return o;
    }

    public bool InProgress(OrderRec o) => o.Status != "Entregada" && o.Status != "Cancelada";

    public (decimal Subtotal, decimal Discounts, decimal Itbis, decimal Total) Totals(OrderRec o)
    {
        decimal subtotal = 0, net = 0, itbis = 0, gross = 0, msrpGross = 0;
        foreach (var l in o.Lines)
        {
            var unitNet = Math.Round(l.Price / (1 + l.Tax / 100), 2);
            subtotal += l.Units * Math.Round(l.MsrpPrice / (1 + l.Tax / 100), 2);
            net += l.Units * unitNet;
            itbis += l.Units * (l.Price - unitNet);
            gross += l.Units * l.Price;
            msrpGross += l.Units * l.MsrpPrice;
        }
        if (o.InsuranceId == 0) return (subtotal, subtotal - net, itbis, gross);
        var covered = Math.Round(msrpGross * o.Coverage / 100, 2);
        return (subtotal, covered, msrpGross - subtotal, msrpGross - covered);
    }

    public int Points(OrderRec o) => S.AmountPerPoint > 0 ? (int)(Totals(o).Total / S.AmountPerPoint) : 0;

    public object OrderView(OrderRec o, string baseUrl)
    {
        Advance(o);
        var (subtotal, discounts, itbis, total) = Totals(o);
        var branch = Branch(o.BranchId);
        var flow = Flow(o);
        var position = Array.IndexOf(flow, o.Status) + 1;
        var user = D.Users.FirstOrDefault(u => u.UserId == o.UserId);
        var address = user?.Addresses.FirstOrDefault(a => a.ShippingAddressId == o.AddressId);
        var sector = Sector(address?.SectorId?.ToString());
        var onTheWay = o.Status == "En camino";
        var fraction = Math.Clamp((DateTime.Now - o.StatusDate).TotalSeconds / Math.Max(1, S.StatusStepSeconds), 0, 1);
        var elapsed = DateTime.Now - o.StatusDate;
        return new
        {
            OrderId = o.OrderId.ToString(), o.Date, o.IsDelivery, Itbis = (double)itbis, Subtotal = (double)subtotal, Discounts = (double)discounts, Total = (double)total, o.Status,
            Sucursal = branch?.Name, SucursalId = o.BranchId.ToString(), AlreTiaPoints = Points(o), o.AuthorizationCode, o.PickupNotes, o.PickupVehicle, o.CustomerArrived,
            IsParkingPickup = !o.IsDelivery && (branch?.ParkingPickup ?? false), CanTrackOrder = InProgress(o), S.TrackingRefreshTime,
            Detail = o.Lines.Select(l => new { l.Id, l.Name, l.Price, l.MsrpPrice, Sku = 0, Subtotal = l.Units * (o.InsuranceId == 0 ? l.Price : l.MsrpPrice), l.Tax, l.Units }),
            TimeLineInfo = new
            {
                StatusCount = flow.Length, StatusPosition = position, IsOnTheWay = onTheWay, TrackingLink = baseUrl + "tracking/" + o.OrderId,
                DriverLatitude = onTheWay && sector != null ? branch.Latitude + (sector.Latitude - branch.Latitude) * fraction : branch?.Latitude ?? 0,
                DriverLongitude = onTheWay && sector != null ? branch.Longitude + (sector.Longitude - branch.Longitude) * fraction : branch?.Longitude ?? 0,
                o.Status, StatusDate = (DateTime?)o.StatusDate,
                StatusElapsedTime = elapsed.TotalMinutes < 1 ? "Hace un momento" : elapsed.TotalHours < 1 ? $"Hace {(int)elapsed.TotalMinutes} min" : elapsed.TotalDays < 1 ? $"Hace {(int)elapsed.TotalHours} h" : $"Hace {(int)elapsed.TotalDays} días",
                BranchGpsLatitude = branch?.Latitude ?? 0, BranchGpsLongitude = branch?.Longitude ?? 0, BranchName = branch?.Name, BranchAddress = branch?.Address, o.PickupTime,
                ShippingAddress1 = address == null ? null : $"{address.Street} {address.Number}".Trim(), ShippingAddress2 = address?.Reference,
                DisplayableStateCity = address == null ? null : string.Join(", ", new[] { sector?.Name, Name(D.Cities, address.MunicipalityId), Name(D.States, address.ProvinceId) }.Where(x => x != null))
            }
        };
    }

    /// <summary>Checks an order for the given step (1 delivery, 2 payment); null when it is valid.</summary>
    public string CheckOrder(UserRec u, OrderIn o, int step)
    {
        if (o.Products == null || !o.Products.Any()) return "El carrito está vacío.";
        foreach (var line in o.Products)
        {
            var p = Product(line.Id);
            if (p == null || !p.AllowSale) return $"El artículo {line.Name} no está disponible para la venta en línea.";
            if (p.Stock < line.Units) return $"Solo quedan {p.Stock} unidades de {p.Name}.";
        }
        if (step == 1 || (step == 3 && o.DeliveryMethod != null))
        {
            if (o.DeliveryMethod == null) return "Seleccione un método de entrega.";
            if (o.DeliveryMethod.IsDelivery)
            {
                var address = u.Addresses.FirstOrDefault(a => a.ShippingAddressId == o.DeliveryMethod.AddressId);
                if (address == null) return "La dirección seleccionada no existe.";
                var sector = Sector(address.SectorId?.ToString());
                if (sector == null || !sector.Delivery) return $"No tenemos servicio de entrega en {sector?.Name ?? "esta zona"}.";
            }
            else if (!(Branch(o.DeliveryMethod.BranchId)?.Pickup ?? false)) return "La sucursal seleccionada no ofrece recogida.";
        }
        if (step >= 2)
        {
            var pay = o.PaymentMethod;
            if ((pay == null || pay.Type == 0) && o.Insurance == null) return "Seleccione un método de pago.";
            var amount = o.Products.Sum(l => (Product(l.Id)?.Price ?? 0) * l.Units);
            if (pay?.Type == 1 && o.Insurance == null && pay.CashAmount < amount) return $"El monto en efectivo ({Money(pay.CashAmount)}) no cubre el total de la orden ({Money(amount)}).";
            if (pay?.Type == 2)
            {
                var card = u.Cards.FirstOrDefault(c => c.Id == pay.CardId);
                if (card == null) return "La tarjeta seleccionada no existe.";
                if (card.Status != 2) return "La tarjeta está pendiente de confirmación.";
                if (card.Cvv != null && card.Cvv != pay.Cvv) return "El código de seguridad de la tarjeta no es correcto.";
            }
            if (o.Insurance != null)
            {
                var insurer = Insurer(o.Insurance.Insurance_Id);
                if (insurer == null || !u.Insurances.Any(i => i.InsuranceId == insurer.Insurance_Id)) return $"No tiene registrado un seguro de {o.Insurance.Nombre ?? "esa aseguradora"}.";
            }
        }
        return null;
    }

    public OrderRec PlaceOrder(UserRec u, OrderIn o, string prescriptionLink)
    {
        var order = new OrderRec
        {
            OrderId = D.Orders.Count == 0 ? 5001 : D.Orders.Max(x => x.OrderId) + 1, UserId = u.UserId, Date = DateTime.Now, StatusDate = DateTime.Now, Status = "Recibida",
            IsDelivery = o.DeliveryMethod?.IsDelivery ?? false, AddressId = o.DeliveryMethod?.AddressId ?? 0, PickupTime = o.DeliveryMethod?.PickupTime, PickupPhone = o.DeliveryMethod?.PickupPhone,
            PaymentType = o.PaymentMethod?.Type ?? 0, CashAmount = o.PaymentMethod?.CashAmount ?? 0, CardId = o.PaymentMethod?.CardId, PrescriptionPhotoLink = prescriptionLink,
            Lines = o.Products.GroupBy(l => l.Id).Select(g => { var p = Product(g.Key); return new Line { Id = p.Id, Name = p.Name, Units = g.Sum(l => l.Units), Price = p.Price, MsrpPrice = p.RetailPrice, Tax = p.TaxRate }; }).ToList()
        };
        order.BranchId = order.IsDelivery ? NearestBranch(u.Addresses.FirstOrDefault(a => a.ShippingAddressId == order.AddressId)) : o.DeliveryMethod.BranchId;
        if (o.Insurance != null)
        {
            order.InsuranceId = o.Insurance.Insurance_Id;
            order.Coverage = CoveragePercent(Insurer(order.InsuranceId), order.Lines.Select(l => (l.Id, l.Units)));
        }
        foreach (var l in order.Lines) Product(l.Id).Stock -= l.Units;
        Carts.Remove(o.ShoppingCartId);
        D.Orders.Add(order);
        return order;
    }

    int NearestBranch(AddressRec a)
    {
        var s = Sector(a?.SectorId?.ToString());
        return s == null ? D.Branches[0].Id : D.Branches.OrderBy(b => Distance(b.Latitude, b.Longitude, s.Latitude, s.Longitude)).First().Id;
    }

    public static double Distance(double lat1, double lon1, double lat2, double lon2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lon2 - lon1) / 2), 2);
        return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }
    #endregion

    #region Addresses and cards
    public object AddressView(AddressRec a)
    {
        var sector = Sector(a.SectorId?.ToString());
        return new
        {
            a.ShippingAddressId, a.AddressName, a.Street, a.Number, a.ProvinceId, ProvinceName = Name(D.States, a.ProvinceId), a.MunicipalityId, MunicipalityName = Name(D.Cities, a.MunicipalityId),
            a.SectorId, SectorName = sector?.Name, a.Phone, a.PostalCode, a.Reference, Alert = sector != null && !sector.Delivery ? "Esta dirección está fuera de nuestra zona de entrega." : ""
        };
    }

    /// <summary>Null when the province, municipality and sector exist and belong together.</summary>
    public string CheckAddress(AddressRec a)
    {
        if (string.IsNullOrWhiteSpace(a.Street)) return "La calle es requerida.";
        var city = D.Cities.FirstOrDefault(c => c.Id == a.MunicipalityId);
        if (city == null || city.StateId != a.ProvinceId) return "Seleccione una provincia y un municipio válidos.";
        var sector = Sector(a.SectorId?.ToString());
        return sector == null || sector.CityId != city.Id ? "Seleccione un sector válido." : null;
    }

    public object CardView(CardRec c) => new
    {
        c.Id, CardNumber = "**** **** **** " + c.CardNumber[^4..], c.CardHolderName, c.CardTypeId, CardType = D.CardTypes.FirstOrDefault(t => t.Id == c.CardTypeId)?.Name, c.Status, c.ExpirationMonth, c.ExpirationYear
    };
    #endregion
}
