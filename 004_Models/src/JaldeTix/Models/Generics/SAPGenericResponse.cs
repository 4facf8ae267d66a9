/*
 * Unwraps a reply whose "d" object holds a "results" list of T.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Generics
{
	public class SAPGenericResponse<T> where T : class
	{
		[JsonProperty("d")]
		public SAPGenericResult<T> Result { get; set; }
	}
}
