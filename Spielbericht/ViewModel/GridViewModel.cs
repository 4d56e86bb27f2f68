/*
 * Builds the home and guest squad tables and club names for a match-report grid from the current
 * session's match. The constructor creates tables named "Heim" and "Gast" and passes each to
 * GetSquadDetails. GetSquadDetails adds a fixed column set and one row per active passport, with
 * officials labelled OA to OD. It then copies the game times of warnings, penalties,
 * disqualifications and blue cards from the match's player events into the matching rows, and
 * sorts the result. AddPlayerHandler later appends player rows to whatever table SquadHomeDetails
 * holds. Both table-building and name lookups read SessionController.Instance, so a current sim
 * and match must exist before construction.
 */
using System;
using System.Linq;
using System.Data;
using EvraFen;
using EvraFen.ESB;
using EvraFen.Events;
using Spielbericht.Core;

namespace Spielbericht.ViewModel
{
    class GridViewModel : Syncfusion.Windows.Shared.NotificationObject
    {
        /// <summary>
        /// Hold the table GetSquadDetails returned, which is a sorted copy whenever the passed
        /// table got at least one row.
        /// </summary>
        DataTable _SquadHomeDetails;
        DataTable _SquadGuestDetails;
        /// <summary>
        /// Club names taken from GetClubName, kept as plain strings.
        /// </summary>
        String _Home;
        String _Guest;

        public GridViewModel()
        {
            // The table name is what GetSquadDetails uses to choose the team, so these names must
            // stay "Heim" and "Gast".
            DataTable dtHome = new DataTable("Heim");
            DataTable dtGuest = new DataTable("Gast");
            SquadHomeDetails = GetSquadDetails(dtHome);
            SquadGuestDetails = GetSquadDetails(dtGuest);
            // Only the exact string "Home" selects the home team; any other value, including
            // "Guest", yields the guest name.
            ClubNameHome = GetClubName("Home");
            ClubNameGuest = GetClubName("Guest");
        }

        /// <summary>
        /// Returns true for any argument, null included.
        /// </summary>
        private bool CanAddPlayer(Passport passport)
        {
            return true;
        }

        /// <summary>
        /// Always appends to the home table, whatever team the passport belongs to. Passnummer,
        /// Torwart and Offizieller are left unset, so they hold DBNull. The row goes at the end and
        /// is not re-sorted. A null passport is ignored.
        /// </summary>
        public void AddPlayerHandler(Passport passport)
        {
            if (passport == null)
                return;
            DataRow dr = SquadHomeDetails.NewRow();
            dr["Trikotnummer"] = passport.Player.ShirtNumber;
            dr["Vorname"] = passport.Player.FirstName;
            dr["Nachname"] = passport.Player.LastName;
            // Verwarnung is an int column, so the empty marker here is DBNull rather than an empty
            // string.
            dr["Verwarnung"] = DBNull.Value;
            dr["ZweiMin1"] = "";
            dr["ZweiMin2"] = "";
            dr["ZweiMinDisqualifikation"] = "";
            dr["Disqualifikation"] = "";
            dr["BlaueKarte"] = "";
            dr["Spielstand"] = "";
            SquadHomeDetails.Rows.Add(dr);
        }

        public DataTable SquadHomeDetails
        {
            get
            {
                return _SquadHomeDetails;
            }
            set
            {
                _SquadHomeDetails = value;
            }
        }

        public DataTable SquadGuestDetails
        {
            get
            {
                return _SquadGuestDetails;
            }
            set
            {
                _SquadGuestDetails = value;
            }
        }

        public String ClubNameHome
        {
            get
            {
                return _Home;
            }
            set
            {
                _Home = value;
            }
        }

        public String ClubNameGuest
        {
            get
            {
                return _Guest;
            }
            set
            {
                _Guest = value;
            }
        }       
        
        /// <summary>
        /// Adds the columns to the caller's table and fills it, but returns a new sorted copy, or
        /// the empty table itself when no row was added, so that rows can still be added to it.
        /// </summary>
        public DataTable GetSquadDetails(DataTable dt)
        {
            // The order of these columns is a positional contract for the object arrays passed to
            // Rows.Add below; adding or moving a column means changing every array.
            dt.Columns.Add("Passnummer");
            dt.Columns.Add("Torwart", typeof(bool));
            dt.Columns.Add("Offizieller", typeof(bool));
            dt.Columns.Add("Trikotnummer");
            dt.Columns.Add("Vorname");
            dt.Columns.Add("Nachname");
            dt.Columns.Add("Verwarnung", typeof(int));
            dt.Columns.Add("ZweiMin1");
            dt.Columns.Add("ZweiMin2");
            dt.Columns.Add("ZweiMinDisqualifikation");
            dt.Columns.Add("Disqualifikation");
            dt.Columns.Add("BlaueKarte");
            dt.Columns.Add("Spielstand");

            // The match's passports and events both come from CurrentSim.Match, and the event list
            // is read once here before the rows are built.
            var sim = SessionController.Instance.CurrentSim;
            var events = sim.Match.PlayerEvents;

            // Declared dynamic so the home and guest branches can share one loop; member access on
            // each passport is resolved at run time.
            dynamic passports = null;

            // An exact "Heim" picks the home passports; any other table name, for example "Gast",
            // falls through to the guest team.
            if (dt.TableName == "Heim")
            {
                passports = sim.Match.HomeTeam.Passports;
            }
            else
            {
                passports = sim.Match.GuestTeam.Passports;
            }
            
            foreach (var passport in passports)
            {
                // Inactive passports get no row at all.
                if ((bool)passport.Active)
                {
                    // Any position other than the four official ones counts as a player, including
                    // a null PositionName: every != test is then true, and Torwart ends up false.
                    if (passport.Position.PositionName != EvraFen.PositionName.OfficalA && passport.Position.PositionName != EvraFen.PositionName.OfficalB && passport.Position.PositionName != EvraFen.PositionName.OfficalC && passport.Position.PositionName != EvraFen.PositionName.OfficalD)
                    {
                        // Values are positional and line up with the columns added above; the null
                        // for Verwarnung is stored as DBNull.
                        dt.Rows.Add(new object[] {
                            passport.PassNumber, //Passnummer
                            passport.Position.PositionName != null && passport.Position.PositionName == EvraFen.PositionName.Goalkeeper ? true : false, //Torwart
                            false, //Offizieller
                            passport.Player.ShirtNumber, //Trikotnummer 
                            passport.Player.FirstName, //Vorname
                            passport.Player.LastName, //Nachname
                            null, //Verwarnung
                            "", //ZweiMin1
                            "", //ZweiMin2
                            "", //ZweiMinDisqualifikation
                            "", //Disqualifikation
                            "", //BlaueKarte
                            "" // Spielstand
                        });
                    }
                    else if (passport.Position.PositionName == EvraFen.PositionName.OfficalA)
                    {
                        // Official rows carry an empty pass number, so the event loop can only
                        // match them by first and last name. Their label sits in Trikotnummer and
                        // is sorted together with the shirt numbers.
                        dt.Rows.Add(new object[] {
                            "", //Passnummer
                            false, //Torwart
                            true, //Offizieller
                            "OA", //Trikotnummer 
                            passport.Player.FirstName, //Vorname
                            passport.Player.LastName, //Nachname
                            null, //Verwarnung
                            "", //ZweiMin1
                            "", //ZweiMin2
                            "", //ZweiMinDisqualifikation
                            "", //Disqualifikation
                            "", //BlaueKarte
                            "" // Spielstand
                        });
                    }
                    else if (passport.Position.PositionName == EvraFen.PositionName.OfficalB)
                    {
                        // Same shape as the OA row, labelled OB.
                        dt.Rows.Add(new object[] {
                            "", //Passnummer
                            false, //Torwart
                            true, //Offizieller
                            "OB", //Trikotnummer 
                            passport.Player.FirstName, //Vorname
                            passport.Player.LastName, //Nachname
                            null, //Verwarnung
                            "", //ZweiMin1
                            "", //ZweiMin2
                            "", //ZweiMinDisqualifikation
                            "", //Disqualifikation
                            "", //BlaueKarte
                            "" // Spielstand
                        });
                    }
                    else if (passport.Position.PositionName == EvraFen.PositionName.OfficalC)
                    {
                        // Same shape as the OA row, labelled OC.
                        dt.Rows.Add(new object[] {
                            "", //Passnummer
                            false, //Torwart
                            true, //Offizieller
                            "OC", //Trikotnummer 
                            passport.Player.FirstName, //Vorname
                            passport.Player.LastName, //Nachname
                            null, //Verwarnung
                            "", //ZweiMin1
                            "", //ZweiMin2
                            "", //ZweiMinDisqualifikation
                            "", //Disqualifikation
                            "", //BlaueKarte
                            "" // Spielstand
                        });
                    }
                    else if (passport.Position.PositionName == EvraFen.PositionName.OfficalD)
                    {
                        // Same shape as the OA row, labelled OD.
                        dt.Rows.Add(new object[] {
                            "", //Passnummer
                            false, //Torwart
                            true, //Offizieller
                            "OD", //Trikotnummer 
                            passport.Player.FirstName, //Vorname
                            passport.Player.LastName, //Nachname
                            null, //Verwarnung
                            "", //ZweiMin1
                            "", //ZweiMin2
                            "", //ZweiMinDisqualifikation
                            "", //Disqualifikation
                            "", //BlaueKarte
                            "" // Spielstand
                        });
                    }
                }
            }
            
            //Check auf Events
            if (events.Count != 0)
            {
                // Every row is checked against every event. The events cover the whole match and
                // are matched only by pass number or name, not by team.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    foreach (PlayerEvent playerEvent in events)
                    {
                        // A row matches by pass number only when that number is non-empty, so rows
                        // with an empty pass number never match an event whose pass number is also
                        // empty.
                        if (dt.Rows[j]["Passnummer"].ToString() == playerEvent.Player.PassNumber && dt.Rows[j]["Passnummer"].ToString() != "")
                        {
                            if (playerEvent.Category == Category.Warning)
                            {
                                // The game time is written as text. If a player has two events of
                                // the same category, the one later in the event list overwrites
                                // the earlier.
                                dt.Rows[j]["Verwarnung"] = playerEvent.GameTime.ToString();
                            }
                            if (playerEvent.Category == Category.TimePenalty)
                            {
                                dt.Rows[j]["ZweiMin1"] = playerEvent.GameTime.ToString();
                            }
                            if(playerEvent.Category == Category.TimePenalty2)
                            {
                                dt.Rows[j]["ZweiMin2"] = playerEvent.GameTime.ToString();
                            }
                            if (playerEvent.Category == Category.TimePenaltyDisqualification)
                            {
                                dt.Rows[j]["ZweiMinDisqualifikation"] = playerEvent.GameTime.ToString();
                                // Spielstand is shared by three categories, so the last such event
                                // in list order decides it. For example, a disqualification
                                // followed by a blue card leaves the blue card's score.
                                dt.Rows[j]["Spielstand"] = playerEvent.Score.ToString();
                            }
                            if (playerEvent.Category == Category.Disqualification)
                            {
                                dt.Rows[j]["Disqualifikation"] = playerEvent.GameTime.ToString();
                                dt.Rows[j]["Spielstand"] = playerEvent.Score.ToString();
                            }
                            if (playerEvent.Category == Category.BlueCard)
                            {
                                dt.Rows[j]["BlaueKarte"] = playerEvent.GameTime.ToString();
                                dt.Rows[j]["Spielstand"] = playerEvent.Score.ToString();
                            }
                        }
                        else if (dt.Rows[j]["Vorname"].ToString().Equals(playerEvent.Player.Player.FirstName) && dt.Rows[j]["Nachname"].ToString().Equals(playerEvent.Player.Player.LastName))
                        {
                            // This name fallback is reached when the pass numbers differ or the
                            // row's pass number is empty, which is how official rows receive their
                            // events. Both names are compared with an exact, case-sensitive
                            // Equals.
                            if (playerEvent.Category == Category.Warning)
                            {
                                dt.Rows[j]["Verwarnung"] = playerEvent.GameTime.ToString();
                            }
                            if (playerEvent.Category == Category.TimePenalty)
                            {
                                dt.Rows[j]["ZweiMin1"] = playerEvent.GameTime.ToString();
                            }
                            if (playerEvent.Category == Category.TimePenalty2)
                            {
                                dt.Rows[j]["ZweiMin2"] = playerEvent.GameTime.ToString();
                            }
                            if (playerEvent.Category == Category.TimePenaltyDisqualification)
                            {
                                dt.Rows[j]["ZweiMinDisqualifikation"] = playerEvent.GameTime.ToString();
                                dt.Rows[j]["Spielstand"] = playerEvent.Score.ToString();
                            }
                            if (playerEvent.Category == Category.Disqualification)
                            {
                                dt.Rows[j]["Disqualifikation"] = playerEvent.GameTime.ToString();
                                dt.Rows[j]["Spielstand"] = playerEvent.Score.ToString();
                            }
                            if (playerEvent.Category == Category.BlueCard)
                            {
                                dt.Rows[j]["BlaueKarte"] = playerEvent.GameTime.ToString();
                                dt.Rows[j]["Spielstand"] = playerEvent.Score.ToString();
                            }
                        }
                    }
                }
            }
            

            // With no rows, the caller's own table is returned unchanged, so rows added to it
            // later still land in that table.
            DataTable dtResult = dt;

            //sort the datatable
            if (dt != null && dt.Rows.Count > 0)
            {
                // Goalkeepers map to 0 and all other rows to 1, so a keeper with shirt 12 comes
                // before a field player with shirt 1. Within each group, rows are ordered by the
                // Trikotnummer text using NaturalSortComparer. CopyToDataTable builds a new table
                // from the ordered rows.
                dtResult = dt.AsEnumerable().OrderBy(r => r.Field<bool>("Torwart") == true ? 0 : 1).ThenBy(r2 => r2.Field<string>("Trikotnummer"), new NaturalSortComparer<string>(true)).CopyToDataTable();
            }

            return dtResult;
        }
        
        /// <summary>
        /// Reads SessionController.Instance.CurrentMatch, not CurrentSim.Match as GetSquadDetails
        /// does. Only "Home" picks the home team, so "home" in lower case returns the guest team's
        /// name.
        /// </summary>
        public String GetClubName(String team)
        {
            Match match = SessionController.Instance.CurrentMatch;
            String name = "";
            if (team == "Home")
            {
                name = match.HomeTeam.Name;
            }
            else
            {
                name = match.GuestTeam.Name;
            }
            return name;
        }
    }
}
