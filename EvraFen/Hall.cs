/*
 * Describes a hall by ID, name, street, postcode and city, and HallBegin, with equality over all
 * five values.
 */
using System;

namespace EvraFen
{
    public class Hall
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Street { get; set; }

        public string PostcodeCity { get; set; }

        public string HallBegin { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var hall = (Hall) obj;

            // Calls Equals on this hall's strings, so Name, Street, PostcodeCity and HallBegin
            // must be non-null on this side.
            return ID == hall.ID && Name.Equals(hall.Name) && Street.Equals(hall.Street) &&
                   PostcodeCity.Equals(hall.PostcodeCity) && HallBegin.Equals(hall.HallBegin);
        }

        public override int GetHashCode()
        {
            // Hashes Name alone, times 11; halls that are equal share Name, so they hash alike.
            return (Name != null ? Name.GetHashCode() : 0) * 11;
        }
    }
}
