// Stand-in for the WPU web service (UserService.php and WebshopService.php): every answer is computed
// from data.json and the sessions it keeps in memory; GET /images/NAME answers a blank PNG.
// Start: dotnet run --project stubs/WpuServer -- --urls http://127.0.0.1:5080
using System.Security.Cryptography;
using System.Text.Json;

namespace WpuServer;

public static class Server
{
    private static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
            new JsonSerializerOptions(JsonSerializerDefaults.Web));
        var sessions = new Dictionary<string, (int UserId, DateTimeOffset Until)>();

        app.MapGet("/images/{name}", (string name) => Results.Bytes(BlankPng, "image/png"));
        app.MapGet("/v1/Services/{service}.php", (string service, HttpRequest request) =>
        {
            lock (sessions)
            {
                try
                {
                    return Results.Json(new { success = true, reason = "", result = Answer(service, request, data, sessions) });
                }
                catch (Refused refused)
                {
                    return Results.Json(new { success = false, reason = refused.Message, result = (object)null });
                }
            }
        });
        return app;
    }

    private static object Answer(string service, HttpRequest request, Data data, Dictionary<string, (int UserId, DateTimeOffset Until)> sessions)
    {
        string Need(string key) => request.Query[key].FirstOrDefault() ?? throw new Refused("invalid_data");

        DateTimeOffset? ValidUntil()
        {
            var until = sessions.TryGetValue(Need("token"), out var s) && s.UserId.ToString() == Need("user_id") ? s.Until : (DateTimeOffset?)null;
            return until > DateTimeOffset.UtcNow ? until : null;
        }

        User Authorised()
        {
            var userId = request.Query["user_id"].FirstOrDefault();
            var valid = request.Query["token"].Count > 0 && userId != null && ValidUntil() != null;
            return valid ? data.Users.First(u => u.Id.ToString() == userId) : throw new Refused("invalid_token");
        }

        object NewToken(int userId)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            sessions[token] = (userId, DateTimeOffset.UtcNow.AddDays(7));
            return new { userid = userId, token };
        }

        object Shops(IEnumerable<Webshop> shops) => shops.Select(s => new
        {
            id = s.Id,
            webshopName = s.Name,
            webshopImage = $"{request.Scheme}://{request.Host}/images/{s.Image}",
            maxCashback = s.CashbackText,
            url = s.Url
        }).ToArray();

        switch (service + "." + request.Query["method"].FirstOrDefault())
        {
            case "UserService.Login":
                var user = data.Users.FirstOrDefault(u => string.Equals(u.Email, Need("username"), StringComparison.OrdinalIgnoreCase)
                    && u.Password == Need("password"));
                Need("device");
                return user != null ? NewToken(user.Id) : throw new Refused("invalid_login");
            case "UserService.GetMyUserData":
                var me = Authorised();
                return new { data_firstname = me.Firstname, data_insertion = me.Insertion, data_lastname = me.Lastname, user_email = me.Email };
            case "UserService.SessionValid":
                var until = ValidUntil();
                return new { valid = until != null, valid_until = until?.ToUnixTimeSeconds() };
            case "UserService.RefreshToken":
                var refreshed = Authorised();
                Need("device");
                sessions.Remove(Need("token"));
                return NewToken(refreshed.Id);
            case "WebshopService.GetMostPopulairWebshops":
                Authorised();
                return Shops(data.Webshops.OrderByDescending(s => s.Popularity));
            case "WebshopService.GetBestCashbackWebshops":
                Authorised();
                return Shops(data.Webshops.OrderByDescending(s => s.Cashback));
            case "WebshopService.GetRecommendedWebshops":
                Authorised();
                return Shops(data.Webshops.Where(s => s.Recommended));
            case "WebshopService.GetCategories":
                Authorised();
                return data.Categories.Select(c => new { id = c.Id, name = c.Name }).ToArray();
            case "WebshopService.GetWebshopsByCategoryId":
                Authorised();
                return Shops(data.Webshops.Where(s => s.Categories.Contains(Need("id"))));
            case "WebshopService.GetWebshopPartnerUrl":
                var partner = Authorised();
                var shop = data.Webshops.FirstOrDefault(s => s.Id == Need("id")) ?? throw new Refused("invalid_data");
                return new { url = $"{shop.Url}?partner={partner.Id}" };
            case "WebshopService.Search":
                Authorised();
                return Shops(data.Webshops.Where(s => s.Name.Contains(Need("query"), StringComparison.OrdinalIgnoreCase)));
            default:
                throw new Refused("invalid_data");
        }
    }

    private sealed class Refused(string reason) : Exception(reason);

    private sealed record User(int Id, string Email, string Password, string Firstname, string Insertion, string Lastname);

    private sealed record Category(string Id, string Name);

    private sealed record Webshop(string Id, string Name, string Image, int Popularity, double Cashback, string CashbackText,
        bool Recommended, string[] Categories, string Url);

    private sealed record Data(User[] Users, Category[] Categories, Webshop[] Webshops);
}
