using System;
using System.Linq;
using System.Threading.Tasks;
using Qualato.Api;
using Qualato.Constants;
using Qualato.Utils;
using Xunit;

namespace Qualato.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, but Session is static, so only a fresh login
        /// resets it.
        /// </summary>
        private readonly UserService _users = new UserService();
        private readonly WebshopService _webshops = new WebshopService();

        public CoreTests()
        {
            _ = StandIns.Url;
        }

        private Task LogIn(string username = "anna.devries@example.com", string password = "welkom01") =>
            _users.Login(username, password, Device.Android);

        [Fact]
        public async Task Login_SetsTheSessionOrGivesTheReason()
        {
            var wrong = await _users.Login("anna.devries@example.com", "nope", Device.Android);
            Assert.False(wrong.Success);
            Assert.Equal("invalid_login", wrong.Reason);

            var result = await _users.Login("Anna.DeVries@example.com", "welkom01", Device.Android);
            Assert.True(result.Success);
            Assert.Equal(7, Session.UserId);
            Assert.Equal(result.Result.Token, Session.Token);
        }

        [Fact]
        public async Task UserData_GivesFullNameWithAndWithoutInsertion()
        {
            await LogIn();
            Assert.True((await _users.GetMyUserData()).Success);
            // FullName joins first name, insertion and last name. Bob has no insertion, and the
            // expected "Bob Smit" shows that no extra space is left.
            Assert.Equal("Anna de Vries", Session.UserData.FullName);
            Assert.Equal("anna.devries@example.com", Session.UserData.Email);

            await LogIn("bob@shopper.nl", "geheim22");
            await _users.GetMyUserData();
            Assert.Equal("Bob Smit", Session.UserData.FullName);
        }

        [Fact]
        public async Task SessionValid_OnlyForTheUsersToken()
        {
            await LogIn();
            var token = Session.Token;
            // A token is valid only together with the user id it was issued for; 12 is the other
            // test user.
            Assert.True(await _users.SessionValid(token, 7));
            Assert.False(await _users.SessionValid(token, 12));
            Assert.False(await _users.SessionValid("unknown", 7));
        }

        [Fact]
        public async Task RefreshToken_EndsTheOldToken()
        {
            await LogIn();
            var old = Session.Token;
            var result = await _users.RefreshToken(old, 7, Device.Android);

            Assert.True(result.Success);
            Assert.NotEqual(old, Session.Token);
            Assert.True(await _users.SessionValid(result.Result.Token, 7));
            Assert.False(await _users.SessionValid(old, 7));
            // The refresh removed the old token on the service, so a second refresh with it is
            // refused with invalid_token.
            Assert.Equal("invalid_token", (await _users.RefreshToken(old, 7, Device.Android)).Reason);
        }

        [Fact]
        public async Task BuiltInLists_ComeInTheirOrder()
        {
            await LogIn();
            var popular = (await _webshops.GetMostPopulairWebshops()).Result.Select(w => w.Id).ToArray();
            Assert.Equal(new[] { "101", "102", "103" }, popular.Take(3));
            // The Data variant must give the same shops in the same order as the wrapped call.
            Assert.Equal(popular, (await _webshops.GetMostPopulairWebshopsData()).Select(w => w.Id));
            Assert.Equal(new[] { "107", "110", "103" }, (await _webshops.GetBestCashbackWebshops()).Result.Select(w => w.Id).Take(3));
            // Recommended shops keep the data file's order, because the service only filters them.
            Assert.Equal(new[] { "101", "103", "106", "110" }, (await _webshops.GetRecommendedWebshops()).Result.Select(w => w.Id));
        }

        [Fact]
        public async Task Categories_AndTheExtraCategories()
        {
            await LogIn();
            var categories = await _webshops.GetCategories();
            Assert.Equal(new[] { "Fashion", "Electronics", "Travel", "Home & Garden", "Books" }, categories.Result.Select(c => c.Name));
            // GetExtraCategories is synchronous, so these three come from the client itself, each
            // holding a single value.
            Assert.Equal(new[] { "-357", "-358", "-359" }, _webshops.GetExtraCategories().Select(c => c.Values.Single()));
        }

        [Fact]
        public async Task WebshopsByCategory_EmptyForUnknownOrFailure()
        {
            await LogIn();
            Assert.Equal(new[] { "Shoe Corner", "Denim Store", "Sport Corner" }, (await _webshops.GetWebshopsByCategory("1")).Select(w => w.WebshopName));
            // An unknown category and a refused request both give an empty list rather than an
            // error.
            Assert.Empty(await _webshops.GetWebshopsByCategory("99"));

            StandIns.EndSession();
            Assert.Empty(await _webshops.GetWebshopsByCategory("1"));
        }

        [Fact]
        public async Task PartnerUrl_CarriesTheUserId()
        {
            await LogIn("bob@shopper.nl", "geheim22");
            var result = await _webshops.GetWebshopPartnerUrl("103");
            // partner= carries the logged-in user's id, 12 for Bob; an unknown shop id is refused
            // with invalid_data.
            Assert.Equal("https://sunnytrips.example/?partner=12", result.Result.Url);
            Assert.Equal("invalid_data", (await _webshops.GetWebshopPartnerUrl("999")).Reason);
        }

        [Fact]
        public async Task Search_FindsNamesAndNeedsAValidToken()
        {
            await LogIn();
            var found = await _webshops.Search("CORNER");
            Assert.Equal(new[] { "Shoe Corner", "Sport Corner" }, found.Result.Select(w => w.WebshopName));
            // The service builds image URLs from the request's scheme and host, so here they are
            // plain http.
            Assert.Equal("http", new Uri(found.Result[0].WebshopImage).Scheme);

            StandIns.EndSession();
            var refused = await _webshops.Search("corner");
            Assert.False(refused.Success);
            Assert.Equal("invalid_token", refused.Reason);
        }

        [Fact]
        public void UnreachableService_GivesInvalidData()
        {
            // Nothing listens on port 9; a wrong path gets a 404 with an empty body.
            foreach (var url in new[] { "http://127.0.0.1:9/", StandIns.Url + "missing/" })
            {
                // The test is not async, so it waits synchronously. Offline puts the real URL back
                // even when an assertion inside throws.
                StandIns.Offline(() =>
                {
                    var result = _users.Login("anna.devries@example.com", "welkom01", Device.Android).GetAwaiter().GetResult();
                    Assert.False(result.Success);
                    Assert.Equal("invalid_data", result.Reason);
                }, url);
            }
        }

        [Fact]
        public void StringUtils_CheckEmailEmptyAndEncode()
        {
            Assert.True("anna.devries@example.com".IsEmail());
            Assert.True("bob-1@shop.co.uk".IsEmail());
            // A domain with no dot is rejected, while a longer top-level domain such as .info
            // passes.
            Assert.False("anna@example".IsEmail());
            Assert.True("anna@example.info".IsEmail());
            Assert.False("no at.example.com".IsEmail());
            // IsEmpty treats whitespace-only strings and null as empty.
            Assert.True(" \t".IsEmpty());
            Assert.True(((string)null).IsEmpty());
            // Spaces become +, and &, = and the two UTF-8 bytes of é are percent-encoded.
            Assert.Equal("a+b%26c%3D%C3%A9", "a b&c=é".UrlEncode());
        }
    }
}
