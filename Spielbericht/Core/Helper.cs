/*
 * Static helpers for the match-report screens: placeholder handling for name boxes, checking a
 * typed password against the decrypted credentials of the current match, flagging duplicate shirt
 * numbers in a squad table, turning an object list into a DataTable, and turning a squad table
 * plus the officials' name boxes into passports. CheckPassword and WritePassportsToSIM both read
 * the SessionController's current match and sim, change the sim, and persist it through the one
 * shared SimCreator. The sim file is therefore rewritten after each accepted password and after
 * each squad save, so it follows the in-memory sim at those points.
 */
using Newtonsoft.Json;
using EvraFen;
using EvraFen.Utils;
using Spielbericht.Properties;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Spielbericht.Core
{
    /// <summary>
    /// Must stay static and non-generic, because ToDataTable is declared as an extension method.
    /// </summary>
    public static class Helper
    {
        #region Members
        /// <summary>
        /// One shared instance serves every call: decrypt takes a second argument chosen per
        /// password kind, while every encrypt call in this class passes the same fixed key.
        /// </summary>
        private static RijndaelManagedCryptController crypt = new RijndaelManagedCryptController();
        /// <summary>
        /// Shared writer used by both CheckPassword and WritePassportsToSIM to persist the current
        /// sim.
        /// </summary>
        private static SimCreator simCreator = new SimCreator();
        #endregion
        /// <summary>
        /// Wipes the "Name" and "Vorname" placeholder texts so the user can type at once. Any other
        /// text is selected, except when the box is empty, the pointer is outside it and the left
        /// button is held down. In that one case nothing happens.
        /// </summary>
        public static void ClearTextbox(object sender)
        {
            // A sender that is not a TextBox makes this cast throw InvalidCastException.
            var tb = (TextBox)sender;
            if (tb.Text == "Name" || tb.Text == "Vorname")
            {
                tb.Text = "";
            }
            else if (tb.Text != "" || tb.IsMouseOver || Mouse.LeftButton != MouseButtonState.Pressed)
            {
                tb.SelectAll();
            }

        }

        /// <summary>
        /// Accepts the team values "home", "guest", "referee1" and "referee2". For home and guest,
        /// a time of "before" picks the before-game slot, and any other time value picks the
        /// after-game slot. The outcome is reported only through the box background; on success the
        /// sim file is also rewritten.
        /// </summary>
        public static void CheckPassword(object sender, string team, string time)
        {
            PasswordBox passwordbox = sender as PasswordBox;

            var match = SessionController.Instance.CurrentMatch;
            var sim = SessionController.Instance.CurrentSim;
            // Converts hex colour strings into brushes for the success and failure backgrounds
            // below.
            var bc = new BrushConverter();

            // Declared dynamic so that either a decrypted value or null can be compared directly
            // against the typed string further down.
            dynamic password = null;
            dynamic pwResult = null;

            // A failing decrypt, or a null team or referee on the match, throws inside this block.
            // The catch then resets both values to null, so the check below rejects the input.
            try
            {
                // Only the two teams carry a result password; for referees pwResult stays null, so
                // only their main password can match.
                if (team == "home")
                {
                    password = crypt.decrypt(match.HomeTeam.Password, "Passwort");
                    pwResult = crypt.decrypt(match.HomeTeam.PasswordResult, "Ergebnispasswort");
                }
                else if (team == "guest")
                {
                    password = crypt.decrypt(match.GuestTeam.Password, "Passwort");
                    pwResult = crypt.decrypt(match.GuestTeam.PasswordResult, "Ergebnispasswort");
                }
                else if (team == "referee1")
                {
                    password = crypt.decrypt(match.Referee1.Password, "Passwort");
                }
                else if (team == "referee2")
                {
                    password = crypt.decrypt(match.Referee2.Password, "Passwort");
                }
            }
            catch (Exception ex)
            {
                password = null;
                pwResult = null;
            }

            // Either the main or the result password is accepted. Because password must be
            // non-null, an unknown team string or a failed decrypt always ends in the else branch.
            if (password != null && (passwordbox.Password == password || passwordbox.Password == pwResult))
            {
                // Builds a fresh Password by copying every slot from sim.Passwords, or null when
                // no Passwords exist yet. Only the slot for this team and time is filled with the
                // re-encrypted input, and only if that slot was empty. An already stored slot is
                // never overwritten by a later entry.
                Password p = new Password();
                if (team == "home")
                {
                    if (time == "before")
                    {
                        if (passwordbox.Password == password)
                        {
                            // Example: team "home", time "before", no stored HomeBeforeGame. The
                            // typed main password is encrypted into that slot, and the other five
                            // slots are copied unchanged or stay null.
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : crypt.encrypt(password, "YOUR_ENCRYPTION_KEY");
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                        }
                        else if (passwordbox.Password == pwResult)
                        {
                            // Same slot as the branch above; only the source differs, here the
                            // result password that was typed in.
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : crypt.encrypt(pwResult, "YOUR_ENCRYPTION_KEY");
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                        }
                    }
                    else
                    {
                        // Any time value other than "before" lands here and fills HomeAfterGame,
                        // leaving HomeBeforeGame as stored.
                        if (passwordbox.Password == password)
                        {
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : crypt.encrypt(password, "YOUR_ENCRYPTION_KEY");
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                        }
                        else if (passwordbox.Password == pwResult)
                        {
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : crypt.encrypt(pwResult, "YOUR_ENCRYPTION_KEY");
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                        }
                    }
                }
                else if (team == "guest")
                {
                    // Mirrors the home logic for the guest slots, with the same first-entry-wins
                    // rule.
                    if (time == "before")
                    {
                        if (passwordbox.Password == password)
                        {
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : crypt.encrypt(password, "YOUR_ENCRYPTION_KEY");
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                        }
                        else if (passwordbox.Password == pwResult)
                        {
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : crypt.encrypt(pwResult, "YOUR_ENCRYPTION_KEY");
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                        }
                    }
                    else
                    {
                        // Non-"before" time for the guest team fills GuestAfterGame only.
                        if (passwordbox.Password == password)
                        {
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : crypt.encrypt(password, "YOUR_ENCRYPTION_KEY");
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                        }
                        else if (passwordbox.Password == pwResult)
                        {
                            p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : crypt.encrypt(pwResult, "YOUR_ENCRYPTION_KEY");
                            p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                            p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                            p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                            p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                            p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                        }
                    }
                }
                else if (team == "referee1")
                {
                    // Referee slots ignore the time argument; each referee has a single slot.
                    p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : crypt.encrypt(password, "YOUR_ENCRYPTION_KEY");
                    p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : null;
                    p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                    p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                    p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                    p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                }
                else if (team == "referee2")
                {
                    p.Referee2 = sim.Passwords != null && sim.Passwords.Referee2 != null ? sim.Passwords.Referee2 : crypt.encrypt(password, "YOUR_ENCRYPTION_KEY");
                    p.Referee1 = sim.Passwords != null && sim.Passwords.Referee1 != null ? sim.Passwords.Referee1 : null;
                    p.HomeBeforeGame = sim.Passwords != null && sim.Passwords.HomeBeforeGame != null ? sim.Passwords.HomeBeforeGame : null;
                    p.HomeAfterGame = sim.Passwords != null && sim.Passwords.HomeAfterGame != null ? sim.Passwords.HomeAfterGame : null;
                    p.GuestBeforeGame = sim.Passwords != null && sim.Passwords.GuestBeforeGame != null ? sim.Passwords.GuestBeforeGame : null;
                    p.GuestAfterGame = sim.Passwords != null && sim.Passwords.GuestAfterGame != null ? sim.Passwords.GuestAfterGame : null;
                }
                // The rebuilt object replaces the old one, is written back to the session, and is
                // persisted to the sim file before the box is painted with the success brush. If
                // writing the file throws, the background is not changed.
                sim.Passwords = p;
                SessionController.Instance.CurrentSim = sim;
                simCreator.createSimFile(sim);
                passwordbox.Background = (Brush)bc.ConvertFrom("#5cb85c");
            }
            else
            {
                // A stored password that cannot be decrypted shows red as well.
                passwordbox.Background = (Brush)bc.ConvertFrom("#d9534f");
            }
        }

        /// <summary>
        /// Marks every row whose Trikotnummer occurs more than once by setting its Farbe column to
        /// true. Example: shirt numbers 7, 7 and 10 mark both rows with 7 and leave the row with 10
        /// untouched. Rows with equal empty values are grouped together as well.
        /// </summary>
        public static void CheckDataTable(DataTable dt)
        {
            // Grouping uses default object equality on the cell values, so the column's stored
            // type decides what counts as the same number.
            var SamePlayer = dt.AsEnumerable().GroupBy(r => r["Trikotnummer"]).Where(r => r.Count() > 1).SelectMany(r => r);

            // ToList materialises the matches before any row is written, so the grouping query is
            // not re-evaluated while cells change.
            SamePlayer.ToList().ForEach(r =>
            {
                // Only true is ever written here. A row that no longer has a duplicate keeps an
                // earlier true, because nothing in this method resets it.
                r["Farbe"] = true;
            });
        }

        /// <summary>
        /// Extension method that turns a sequence into a DataTable with one column per public
        /// instance property and one row per item. An empty sequence yields a table with columns
        /// but no rows.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> items)
        {
            // The table is named after the element type, e.g. a list of Player gives a table named
            // "Player".
            var tb = new DataTable(typeof(T).Name);

            // The same props array drives both the column creation and the per-row value order, so
            // columns and values stay aligned by index.
            PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in props)
            {
                // Each column takes the property's declared type.
                tb.Columns.Add(prop.Name, prop.PropertyType);
            }

            foreach (var item in items)
            {
                var values = new object[props.Length];

                for (var i = 0; i < props.Length; i++)
                {
                    // Reads each property through reflection, in the same order as the columns.
                    values[i] = props[i].GetValue(item, null);
                }

                tb.Rows.Add(values);
            }

            return tb;
        }

        /// <summary>
        /// Builds passports from the squad table and the four official name pairs, then stores them
        /// on the home or guest team chosen by the table name. Finally it writes the match into the
        /// current sim and rewrites the sim file. Players come first in the list, followed by
        /// officials A to D.
        /// </summary>
        public static void WritePassportsToSIM(EvraFen.ESB.Match match, DataTable dt, TextBox txtOfficalALastName, TextBox txtOfficalAFirstName, TextBox txtOfficalBLastName, TextBox txtOfficalBFirstName, TextBox txtOfficalCLastName, TextBox txtOfficalCFirstName, TextBox txtOfficalDLastName, TextBox txtOfficalDFirstName)
        {
            var passports = new List<Passport>();

            foreach (DataRow r in dt.Rows)
            {
                // Rows missing any of last name, first name, birth date or shirt number are
                // skipped silently. A DBNull cell converts to an empty string, so null cells are
                // skipped as well.
                if (r["Nachname"].ToString() != "" && r["Vorname"].ToString() != "" && r["Geburtsdatum"].ToString() != "" && r["Trikotnummer"].ToString() != "")
                {
                    var passport = new Passport();
                    // The pass number is not required; an empty one is copied as it stands.
                    passport.PassNumber = r["Passnummer"].ToString();
                    var pos = new Position();
                    // Convert.ToBoolean throws on a DBNull or non-boolean cell, so Torwart must
                    // hold a value for every row that passes the filter above.
                    if (Convert.ToBoolean(r["Torwart"]))
                    {
                        pos.PositionName = PositionName.Goalkeeper;
                        // Only goalkeepers get the Goalkeeper flag set; field players keep the
                        // Position default.
                        pos.Goalkeeper = true;
                    }
                    else
                    {
                        pos.PositionName = PositionName.FieldPlayer;
                    }
                    passport.Position = pos;
                    var per = new EvraFen.Person();
                    per.LastName = r["Nachname"].ToString();
                    per.FirstName = r["Vorname"].ToString();
                    // Parsed through a string with the current culture; a date text that cannot be
                    // parsed throws FormatException and aborts the whole save.
                    per.Birthdate = Convert.ToDateTime(r["Geburtsdatum"].ToString());
                    // Throws if the shirt number cell cannot be converted to an int.
                    per.ShirtNumber = Convert.ToInt32(r["Trikotnummer"]);
                    passport.Player = per;
                    if (Convert.ToBoolean(r["Aktiv"]))
                    {
                        passport.Active = true;
                    }
                    else
                    {
                        passport.Active = false;
                    }
                    passports.Add(passport);
                }
            }

            // Only the last-name box decides whether an official is added; both an empty box and
            // the "Name" placeholder cleared by ClearTextbox count as absent. The first name is
            // taken as it stands.
            if (txtOfficalALastName.Text != "" && txtOfficalALastName.Text != "Name")
            {
                var officalA = new Passport();
                // Officials get an empty pass number and are always marked active.
                officalA.PassNumber = "";
                var posOfficalA = new Position();
                posOfficalA.PositionName = PositionName.OfficalA;
                officalA.Position = posOfficalA;
                officalA.Active = true;
                var perOfficalA = new EvraFen.Person();
                perOfficalA.FirstName = txtOfficalAFirstName.Text;
                perOfficalA.LastName = txtOfficalALastName.Text;
                officalA.Player = perOfficalA;
                passports.Add(officalA);
            }

            if (txtOfficalBLastName.Text != "" && txtOfficalBLastName.Text != "Name")
            {
                var officalB = new Passport();
                officalB.PassNumber = "";
                var posOfficalB = new Position();
                posOfficalB.PositionName = PositionName.OfficalB;
                officalB.Position = posOfficalB;
                officalB.Active = true;
                var perOfficalB = new EvraFen.Person();
                perOfficalB.FirstName = txtOfficalBFirstName.Text;
                perOfficalB.LastName = txtOfficalBLastName.Text;
                officalB.Player = perOfficalB;
                passports.Add(officalB);
            }

            if (txtOfficalCLastName.Text != "" && txtOfficalCLastName.Text != "Name")
            {
                var officalC = new Passport();
                officalC.PassNumber = "";
                var posOfficalC = new Position();
                posOfficalC.PositionName = PositionName.OfficalC;
                officalC.Position = posOfficalC;
                officalC.Active = true;
                var perOfficalC = new EvraFen.Person();
                perOfficalC.FirstName = txtOfficalCFirstName.Text;
                perOfficalC.LastName = txtOfficalCLastName.Text;
                officalC.Player = perOfficalC;
                passports.Add(officalC);
            }

            if (txtOfficalDLastName.Text != "" && txtOfficalDLastName.Text != "Name")
            {
                var officalD = new Passport();
                officalD.PassNumber = "";
                var posOfficalD = new Position();
                posOfficalD.PositionName = PositionName.OfficalD;
                officalD.Position = posOfficalD;
                officalD.Active = true;
                var perOfficalD = new EvraFen.Person();
                perOfficalD.FirstName = txtOfficalDFirstName.Text;
                perOfficalD.LastName = txtOfficalDLastName.Text;
                officalD.Player = perOfficalD;
                passports.Add(officalD);
            }

            // Any table name other than "Home" or "Guest" leaves both teams unchanged, but the
            // match is still written to the sim below.
            if (dt.TableName == "Home")
            {
                match.HomeTeam.Passports = passports;
                // Only the in-memory setting flag is set here; nothing in this method saves the
                // settings.
                Settings.Default.frmSquadHome = true;
            }
            else if (dt.TableName == "Guest")
            {
                match.GuestTeam.Passports = passports;
                Settings.Default.frmSquadGuest = true;
            }
            // The match passed in replaces sim.Match before the file is written, so the caller's
            // match object is what ends up persisted.
            var sim = SessionController.Instance.CurrentSim;
            sim.Match = match;

            simCreator.createSimFile(sim);
        }
    }
}
