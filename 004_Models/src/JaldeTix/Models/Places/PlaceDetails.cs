/*
 * JSON shape of a place-details reply, reduced to its coordinates: PlaceDetails, then geometry,
 * then location with lat and lng as doubles. Missing keys leave Lat and Lng at 0.
 */
using Newtonsoft.Json;

namespace JaldeTix.Libraries.Places.Models
{
    public class PlaceDetails
    {
        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }
    }

    public class Geometry
    {
        [JsonProperty("location")]
        public PlaceLocation Location { get; set; }
    }

    public class PlaceLocation
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }

        [JsonProperty("lng")]
        public double Lng { get; set; }
    }
}
