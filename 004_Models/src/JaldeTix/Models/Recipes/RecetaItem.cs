/*
 * JSON shape of one recipe: title, description and image, plus two nested lists. Ingredientes and
 * Preparacion each wrap an ITEM array, one of ingredient texts and one of numbered steps.
 * SteepNumber stays a string, so sorting by it as text puts "10" before "2" unless it is parsed
 * first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaldeTix.Models.Recipes
{
    public class RecetaItem
    {
        [JsonProperty("TITULO")]
        public string Titulo { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        [JsonProperty("IMAGEN")]
        public string Imagen { get; set; }

        [JsonProperty("INGREDIENTES")]
        public Ingredientes Ingredientes { get; set; }

        [JsonProperty("PREPARACION")]
        public Preparacion Preparacion { get; set; }
    }

    public class Ingredientes
    {
        [JsonProperty("ITEM")]
        public List<IngredienteItem> Item { get; set; }
    }

    public class IngredienteItem
    {
        [JsonProperty("INGREDIENTE")]
        public string Ingrediente { get; set; }
    }

    public class Preparacion
    {
        [JsonProperty("ITEM")]
        public List<PreparacionItem> Item { get; set; }
    }

    public class PreparacionItem
    {
        [JsonProperty("STEEP_NUMBER")]
        public string SteepNumber { get; set; }

        [JsonProperty("PREPARACION")]
        public string Preparacion { get; set; }
    }
}
