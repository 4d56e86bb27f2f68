/*
 * Holds one game's record: league and game identifiers, both teams, the hall, the goal counts
 * GoalsHT1, GoalsHT2, GoalsEnd1 and GoalsEnd2, points, referees and officials, start and end
 * times, counters, and lists of events. Events, PlayerEvents and Teams are backed by fields that
 * start as empty lists, so they read as non-null until a setter assigns null. Equals compares a
 * chosen subset of these values. GetHashCode hashes only members that Equals also compares.
 */
using System;
using System.Collections.Generic;
using EvraFen.Events;

namespace EvraFen.ESB
{
    public class Match
    {
        /// <summary>
        /// Starts empty; the Teams setter can replace the whole list, including with null.
        /// </summary>
        private List<Team> teams = new List<Team>();

        public int GameNumber { get; set; }

        public int ID { get; set; }

        public string LeagueShortName { get; set; }

        public string LeagueName { get; set; }

        public string LeagueNumber { get; set; }

        public string FileName { get; set; }

        public DateTime Timestamp { get; set; }

        public int ChangedBy { get; set; }

        public bool IsNew { get; set; }

        public DateTime GameDate { get; set; }

        public Team HomeTeam { get; set; }

        public Team GuestTeam { get; set; }

        public int GoalsHT1 { get; set; }

        public int GoalsHT2 { get; set; }

        public int GoalsEnd1 { get; set; }

        public int GoalsEnd2 { get; set; }

        public int PointsHome { get; set; }

        public int PointsGuest { get; set; }

        public Hall Hall { get; set; }

        public int RefereeTeam { get; set; }

        public Person Referee1 { get; set; }

        public Person Referee2 { get; set; }

        public Person Timekeeper { get; set; }

        public Person TechnicalDelegate { get; set; }

        public Person Secretary { get; set; }

        public Person RefereeObserver { get; set; }

        public int Notice { get; set; }

        public int Spielbericht { get; set; }

        public DateTime GameBegin { get; set; }

        public DateTime GameEnd { get; set; }

        public int half { get; set; }

        public int MaxPlayer { get; set; }

        public int Spectator { get; set; }

        /// <summary>
        /// Starts empty so Events can be appended to at once; Equals compares this list by
        /// reference.
        /// </summary>
        private List<Event> events = new List<Event>();

        public List<Event> Events
        {
            get { return events; }
            set { events = value; }
        }
        /// <summary>
        /// Starts empty like events; PlayerEvents takes no part in Equals or GetHashCode.
        /// </summary>
        private List<PlayerEvent> playerEvents = new List<PlayerEvent>();

        public List<PlayerEvent> PlayerEvents
        {
            get { return playerEvents; }
            set { playerEvents = value; }
        }

        public List<Team> Teams
        {
            get { return teams; }
            set { teams = value; }
        }

        /// <summary>
        /// HomeTeam, GuestTeam, Teams, PlayerEvents, TechnicalDelegate, FileName, LeagueShortName,
        /// MaxPlayer and Spectator are never compared. LeagueName, LeagueNumber, Hall and the five
        /// Person members are compared by calling Equals on this instance's values, so those must
        /// be non-null on this side.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var match = (Match) obj;

            // Events is compared with ==, which on a List tests reference identity: two matches
            // are equal only if they share the very same Events list object, whatever its
            // contents.
            if (GameNumber == match.GameNumber &&
                ID == match.ID &&
                LeagueName.Equals(match.LeagueName) &&
                LeagueNumber.Equals(match.LeagueNumber) &&
                Timestamp.Equals(match.Timestamp) &&
                ChangedBy == match.ChangedBy &&
                IsNew == match.IsNew &&
                GameDate.Equals(match.GameDate) &&
                GoalsHT1 == match.GoalsHT1 && 
                GoalsHT2 == match.GoalsHT2 && 
                GoalsEnd1 == match.GoalsEnd1 && 
                GoalsEnd2 == match.GoalsEnd2 && 
                PointsHome == match.PointsHome &&
                PointsGuest  == match.PointsGuest  &&
                Hall.Equals(match.Hall) &&
                RefereeTeam  == match.RefereeTeam  &&
                Referee1.Equals(match.Referee1) &&
                Referee2.Equals(match.Referee2) &&
                Timekeeper.Equals(match.Timekeeper) &&
                Secretary.Equals(match.Secretary) &&
                RefereeObserver.Equals(match.RefereeObserver) &&
                Notice == match.Notice &&
                Spielbericht == match.Spielbericht &&
                GameBegin.Equals(match.GameBegin) &&
                GameEnd.Equals(match.GameEnd) &&
                half == match.half &&
                Events == match.Events)
            {   
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Only GameNumber is multiplied by 397 before the XOR chain, because * binds tighter
            // than ^. For example, GameNumber 2 contributes 794. A null reference contributes 0.
            // Only what Equals compares is hashed, so equal matches hash alike.
            return (GameNumber != 0 ? GameNumber.GetHashCode() : 0) * 397 ^
                   (LeagueName != null ? LeagueName.GetHashCode() : 0) ^
                   (LeagueNumber != null ? LeagueNumber.GetHashCode() : 0) ^
                   Timestamp.GetHashCode() ^
                   GameDate.GetHashCode() ^
                   (Hall != null ? Hall.GetHashCode() : 0) ^
                   (Referee1 != null ? Referee1.GetHashCode() : 0) ^
                   (Referee2 != null ? Referee2.GetHashCode() : 0) ^
                   (Timekeeper != null ? Timekeeper.GetHashCode() : 0) ^
                   (Secretary != null ? Secretary.GetHashCode() : 0) ^
                   (RefereeObserver != null ? RefereeObserver.GetHashCode() : 0) ^
                   GameBegin.GetHashCode() ^
                   GameEnd.GetHashCode();
        }
    }
}
