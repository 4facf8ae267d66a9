/*
 * Binds the "results" array; a missing key leaves ResultItem null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaldeTix.Models.Generics
{
	public class SAPGenericResult<T> where T : class
	{
		[JsonProperty("results")]
		public IEnumerable<T> ResultItem { get; set; }
	}
}
