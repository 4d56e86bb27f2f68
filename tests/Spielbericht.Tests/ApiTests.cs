/*
 * Runs RequestManager's POST and GET calls against a local ApiServer that each test builds for
 * itself. The constructor copies data.json into a new temp folder, starts the server on a port
 * found by FreePort and points the ApiUrl setting at it, and Dispose stops it afterwards. xUnit
 * creates a new class instance for each test, so every test gets its own copy of the data. The
 * tests check the Match, Passport, SIM, Mail and DB routes for their results and for refusals,
 * which arrive as a ResponseException with an HTTP status. They also check the files the server
 * writes into the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using EvraFen;
using EvraFen.ESB;
using EvraFen.Utils;
using Spielbericht.Exceptions;
using Spielbericht.Net;
using Xunit;

namespace Spielbericht.Tests
{
    /// <summary>
    /// RequestManager against the stand-in service, started for each test on a free port with a
    /// copy of its data.
    /// </summary>
    public class ApiTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder gives every test instance its own directory, so reports, mails and
        /// entered results written by one test never reach another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ApiServer.ApiServer server;

        public ApiTests()
        {
            Directory.CreateDirectory(folder);
            // The data file must sit beside the test assembly; copying it means the result entered
            // by the Seal test changes only this copy.
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "/data.json", Path.Combine(folder, "data.json"));
            int port = FreePort();
            server = new ApiServer.ApiServer(folder);
            // The listener prefix needs its trailing slash, while ApiUrl is stored without one;
            // the GET test shows route Passport arriving as /api/Passport.
            server.Start("http://127.0.0.1:" + port + "/api/");
            // Properties.Settings.Default is shared by the whole process, so each test points it
            // at its own port again.
            Properties.Settings.Default["ApiUrl"] = "http://127.0.0.1:" + port + "/api";
        }

        public void Dispose()
        {
            // Only the server is stopped; the temp folder and the files written into it stay on
            // disk.
            server.Dispose();
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused port, which is read back and
        /// then released so the server or a listener can bind it.
        /// </summary>
        private static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>
        /// Amount limits how many matches come back: login hsg with 3 gives exactly 3, and 1 gives
        /// only the first.
        /// </summary>
        private static MatchEnvelope Envelope(string login, string password, int amount)
        {
            return new MatchEnvelope { Amount = amount, Login = new LoginEnvelope { Login = login, Password = password } };
        }

        [Fact]
        public async Task Match_GivesTheMatchesOfTheLoginsTeamsWithEncryptedPasswords()
        {
            var matches = await RequestManager.DoPost<List<Match>>("Match", Envelope("staffel", "staffel", 25));
            Assert.True(matches.Count >= 7);
            // The order is checked by comparing the GameBegin sequence with a sorted copy of
            // itself.
            Assert.Equal(matches.Select(m => m.GameBegin).OrderBy(d => d), matches.Select(m => m.GameBegin));
            Assert.Equal(18, matches[0].GameBegin.Hour);
            Assert.True(matches[0].LeagueNumber.Length > 36);

            // Passwords arrive encrypted, each under its own passphrase: "Passwort" for the team
            // and referee passwords and "Ergebnispasswort" for the result password.
            var crypt = new RijndaelManagedCryptController();
            Assert.Equal("tvm-vor", crypt.decrypt(matches[0].HomeTeam.Password, "Passwort"));
            Assert.Equal("tvm-nach", crypt.decrypt(matches[0].HomeTeam.PasswordResult, "Ergebnispasswort"));
            Assert.Equal("sr-pfeiffer", crypt.decrypt(matches[0].Referee1.Password, "Passwort"));

            var own = await RequestManager.DoPost<List<Match>>("Match", Envelope("hsg", "hsg", 3));
            Assert.Equal(3, own.Count);
            // Each match returned for login hsg has team 1002 as either home or guest.
            Assert.All(own, m => Assert.Contains("1002", new[] { m.HomeTeam.TeamNr, m.GuestTeam.TeamNr }));
        }

        [Fact]
        public async Task Match_RefusesAWrongPassword()
        {
            // A wrong password is not an empty list but a ResponseException carrying 401.
            var refused = await Assert.ThrowsAsync<ResponseException>(() => RequestManager.DoPost<List<Match>>("Match", Envelope("tvm", "falsch", 25)));
            Assert.Equal(HttpStatusCode.Unauthorized, refused.Status);
        }

        [Fact]
        public async Task Passport_GivesTheSquadOfTheTeam()
        {
            var passports = await RequestManager.DoPost<List<Passport>>("Passport", new PassportEnvelope { TeamNr = "1002" });
            Assert.True(passports[0].Squad);
            Assert.Contains(passports, p => p.Position.Goalkeeper);
            // Officials are selected by enum value at or above OfficalA, which works only while
            // the official positions follow every player position in PositionName; the check also
            // fixes their order as A to D.
            Assert.Equal(new[] { "OfficalA", "OfficalB", "OfficalC", "OfficalD" },
                passports.Where(p => p.Position.PositionName >= PositionName.OfficalA).Select(p => p.Position.PositionName.ToString()));
            // An unknown team number gives an empty list, not an error.
            Assert.Empty(await RequestManager.DoPost<List<Passport>>("Passport", new PassportEnvelope { TeamNr = "9999" }));
        }

        [Fact]
        public async Task Seal_PostsAreAnsweredTrueAndTheResultIsEntered()
        {
            // Amount 1 takes the first tvm match, which is then given the final score 27:25 and
            // sealed.
            var match = (await RequestManager.DoPost<List<Match>>("Match", Envelope("tvm", "tvm", 1)))[0];
            match.FileName = "Bezirksliga_001_TV_Musterstadt_HSG_Beispieltal";
            match.GoalsEnd1 = 27;
            match.GoalsEnd2 = 25;
            var sim = new SIM(match) { Sealed = true };
            // Each route must answer true; together they must leave a .sim under reports, a mail
            // text holding 27:25 and the new GoalsEnd1 in the match data.
            foreach (string route in new[] { "SIM", "Mail", "DB" })
            {
                Assert.True(await RequestManager.DoPost<bool>(route, sim));
            }

            Assert.True(File.Exists(Path.Combine(folder, "reports", match.FileName + ".sim")));
            Assert.Contains("27:25", File.ReadAllText(Path.Combine(folder, "mails", match.FileName + ".txt")));
            Assert.Equal(27, (await RequestManager.DoPost<List<Match>>("Match", Envelope("tvm", "tvm", 1)))[0].GoalsEnd1);

            // A body holding only Sealed and no match is answered with 400.
            var refused = await Assert.ThrowsAsync<ResponseException>(() => RequestManager.DoPost<bool>("SIM", new { Sealed = true }));
            Assert.Equal(HttpStatusCode.BadRequest, refused.Status);
        }

        [Fact]
        public async Task DoGet_SendsAGetWithThePayloadAsTheQuery()
        {
            // A listener of its own sees the request; the stand-in service answers POSTs only.
            int port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/api/");
                listener.Start();
                Properties.Settings.Default["ApiUrl"] = "http://127.0.0.1:" + port + "/api";
                // The first request is recorded as method plus path and query, answered with the
                // body true so that DoGet<bool> can read it, and closed so the client call
                // returns.
                Task<string> seen = listener.GetContextAsync().ContinueWith(t =>
                {
                    string request = t.Result.Request.HttpMethod + " " + t.Result.Request.Url.PathAndQuery;
                    byte[] reply = Encoding.UTF8.GetBytes("true");
                    t.Result.Response.OutputStream.Write(reply, 0, reply.Length);
                    t.Result.Response.Close();
                    return request;
                });

                Assert.True(await RequestManager.DoGet<bool>("Passport", new { TeamNr = "1002", Name = "TV Muster" }));
                // The anonymous payload's properties become query parameters in declaration order,
                // and the space in the name is encoded as %20.
                Assert.Equal("GET /api/Passport?TeamNr=1002&Name=TV%20Muster", await seen);
            }
        }
    }
}
