/*
 * Builds the fixed test data. Pass and Event create passports and player events with only the
 * fields the tests compare, and Sim builds a match from them and wraps it in a SIM. Each call
 * returns new objects, so a test may change them without affecting another.
 */
using System;
using EvraFen;
using EvraFen.ESB;
using EvraFen.Events;
using Xunit;

// The tests share SessionController, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spielbericht.Tests
{
    static class Sample
    {
        /// <summary>
        /// Goalkeeper is derived from the position, and every player gets the same fixed birth date
        /// that the date checks expect.
        /// </summary>
        public static Passport Pass(string passNumber, string firstName, string lastName, int shirtNumber, PositionName position, bool active = true)
        {
            return new Passport
            {
                PassNumber = passNumber,
                Active = active,
                Position = new Position { PositionName = position, Goalkeeper = position == PositionName.Goalkeeper },
                Player = new Person { FirstName = firstName, LastName = lastName, ShirtNumber = shirtNumber, Birthdate = new DateTime(1990, 5, 17) }
            };
        }

        /// <summary>
        /// The event's passport holds only the pass number and names, the fields that the equality
        /// checks vary.
        /// </summary>
        public static PlayerEvent Event(Category category, string passNumber, string firstName, string lastName, string gameTime, string score = "")
        {
            return new PlayerEvent
            {
                Category = category,
                GameTime = gameTime,
                Score = score,
                Player = new Passport { PassNumber = passNumber, Player = new Person { FirstName = firstName, LastName = lastName } }
            };
        }

        /// <summary>
        /// Home: keeper 12, players 10 and 2, inactive 5 and official A; guest without passports.
        /// Events: a suspension of player 10 by pass number and a warning of the official by name.
        /// </summary>
        public static SIM Sim()
        {
            var match = new Match
            {
                FileName = "Test_001_Heim_Gast",
                LeagueName = "Bezirksliga",
                HomeTeam = new Team { Name = "Heim", TeamNr = "100" },
                GuestTeam = new Team { Name = "Gast", TeamNr = "200" },
                Referee1 = new Person { FirstName = "Rita", LastName = "Pfeife", Cost = new Cost { TravelCosts = 12.5m, Allowance = 20m } },
                Referee2 = new Person { FirstName = "Rolf", LastName = "Pfiff", Competed = false },
                MaxPlayer = 14
            };
            // This insertion order (P12, P10, P2, P5, then the official) is what the round-trip
            // test expects; the squad tables sort it again.
            match.HomeTeam.Passports.Add(Pass("P12", "Tom", "Tor", 12, PositionName.Goalkeeper));
            match.HomeTeam.Passports.Add(Pass("P10", "Max", "Muster", 10, PositionName.FieldPlayer));
            match.HomeTeam.Passports.Add(Pass("P2", "Paul", "Punkt", 2, PositionName.LeftBack));
            // Inactive, so both squad tables leave shirt 5 out.
            match.HomeTeam.Passports.Add(Pass("P5", "Ina", "Inaktiv", 5, PositionName.FieldPlayer, false));
            // The official has no pass number and shirt 0, so only the names tell officials apart.
            match.HomeTeam.Passports.Add(Pass("", "Otto", "Offiziell", 0, PositionName.OfficalA));
            match.PlayerEvents.Add(Event(Category.TimePenalty, "P10", "Max", "Muster", "12:30"));
            match.PlayerEvents.Add(Event(Category.Warning, "", "Otto", "Offiziell", "5"));
            return new SIM(match);
        }
    }
}
