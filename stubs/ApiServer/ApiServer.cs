// Stand-in for the match report web service, which can't be had here. Written for this project
// from the app's requests (Net/RequestManager.cs): every route takes a JSON body by POST and answers
// with JSON and status 200, or with another status and a message. Its data is data.json beside the
// program: logins, matches and the passports of each team, with the passwords in plain text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using EvraFen;
using EvraFen.ESB;
using EvraFen.Utils;

namespace ApiServer
{
    public class ServerData
    {
        /// <summary>
        /// The Recht of each right is the TeamNr of a team the login reports for.
        /// </summary>
        public List<LoginEnvelope> Logins { get; set; }

        public List<Match> Matches { get; set; }

        /// <summary>
        /// Passports by TeamNr.
        /// </summary>
        public Dictionary<string, List<Passport>> Passports { get; set; }
    }

    public class ApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
        private readonly RijndaelManagedCryptController crypt = new RijndaelManagedCryptController();
        private readonly string folder;
        private readonly ServerData data;

        /// <summary>
        /// Reads data.json from the folder, where sealed reports and mails are written too.
        /// </summary>
        public ApiServer(string folder)
        {
            this.folder = folder;
            data = serializer.Deserialize<ServerData>(File.ReadAllText(Path.Combine(folder, "data.json")));
        }

        /// <summary>
        /// Answers the requests to the prefix, for example "http://127.0.0.1:5080/api/", one after
        /// another.
        /// </summary>
        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Answer(listener.GetContext());
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            string route = context.Request.Url.AbsolutePath.TrimEnd('/');
            route = route.Substring(route.LastIndexOf('/') + 1);
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string reply;
            try
            {
                reply = serializer.Serialize(Route(route, body));
            }
            catch (HttpException e)
            {
                context.Response.StatusCode = e.GetHttpCode();
                reply = e.Message;
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 400;
                reply = e.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = context.Response.StatusCode == 200 ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object Route(string route, string body)
        {
            switch (route)
            {
                case "Match":
                    return Matches(serializer.Deserialize<MatchEnvelope>(body));
                case "Passport":
                    List<Passport> passports;
                    return data.Passports.TryGetValue(serializer.Deserialize<PassportEnvelope>(body).TeamNr ?? "", out passports) ? passports : new List<Passport>();
                case "SIM":
                case "Mail":
                case "DB":
                    return Seal(route, body);
                default:
                    throw new HttpException(404, "Unbekannte Route: " + route);
            }
        }

        /// <summary>
        /// The matches of the login's teams by game start, at most Amount of them, with the team
        /// and referee passwords encrypted the way the app decrypts them.
        /// </summary>
        private List<Match> Matches(MatchEnvelope envelope)
        {
            LoginEnvelope login = data.Logins.FirstOrDefault(l => l.Equals(envelope.Login));
            if (login == null)
            {
                throw new HttpException(401, "Login oder Passwort ist falsch.");
            }

            var teams = login.Rights.Select(r => r.Recht).ToList();
            var matches = data.Matches.Where(m => teams.Contains(m.HomeTeam.TeamNr) || teams.Contains(m.GuestTeam.TeamNr))
                .OrderBy(m => m.GameBegin).Take(envelope.Amount)
                .Select(m => serializer.Deserialize<Match>(serializer.Serialize(m))).ToList();
            foreach (var match in matches)
            {
                foreach (var team in new[] { match.HomeTeam, match.GuestTeam })
                {
                    team.Password = crypt.encrypt(team.Password, "Passwort");
                    team.PasswordResult = crypt.encrypt(team.PasswordResult, "Ergebnispasswort");
                }
                match.Referee1.Password = crypt.encrypt(match.Referee1.Password, "Passwort");
                match.Referee2.Password = crypt.encrypt(match.Referee2.Password, "Passwort");
            }
            return matches;
        }

        /// <summary>
        /// SIM stores the sealed report as it came, Mail writes the mail that would be sent, and DB
        /// enters the result into the match data.
        /// </summary>
        private bool Seal(string route, string body)
        {
            var sim = serializer.Deserialize<SIM>(body);
            if (sim == null || sim.Match == null)
            {
                throw new HttpException(400, "Der Spielbericht enthält kein Spiel.");
            }

            Match match = sim.Match;
            if (route == "SIM")
            {
                Directory.CreateDirectory(Path.Combine(folder, "reports"));
                File.WriteAllText(Path.Combine(folder, "reports", match.FileName + ".sim"), body);
            }
            else if (route == "Mail")
            {
                Directory.CreateDirectory(Path.Combine(folder, "mails"));
                File.WriteAllText(Path.Combine(folder, "mails", match.FileName + ".txt"),
                    "An: " + match.HomeTeam.Name + ", " + match.GuestTeam.Name + "\r\n" +
                    "Betreff: Spielbericht " + match.LeagueName + " Spiel " + match.GameNumber + "\r\n\r\n" +
                    match.HomeTeam.Name + " - " + match.GuestTeam.Name + " " + match.GoalsEnd1 + ":" + match.GoalsEnd2 +
                    " (Halbzeit " + match.GoalsHT1 + ":" + match.GoalsHT2 + "), Zuschauer: " + match.Spectator + "\r\n" +
                    (sim.EmergencySealed ? "Der Spielbericht wurde notversiegelt." : "Der Spielbericht wurde versiegelt.") + "\r\n");
            }
            else
            {
                Match stored = data.Matches.FirstOrDefault(m => m.ID == match.ID);
                if (stored == null)
                {
                    throw new HttpException(404, "Das Spiel " + match.ID + " ist nicht bekannt.");
                }

                stored.GoalsHT1 = match.GoalsHT1;
                stored.GoalsHT2 = match.GoalsHT2;
                stored.GoalsEnd1 = match.GoalsEnd1;
                stored.GoalsEnd2 = match.GoalsEnd2;
                stored.PointsHome = match.PointsHome;
                stored.PointsGuest = match.PointsGuest;
                stored.Spectator = match.Spectator;
                File.WriteAllText(Path.Combine(folder, "data.json"), serializer.Serialize(data));
            }
            return true;
        }
    }
}
