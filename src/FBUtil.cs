using System.Collections.Generic;
using System.Text.Json;

public class FBUtil {
	/// <summary>
	/// The fields of a JSON profile object, each as text.
	/// </summary>
	public static Dictionary<string, string> DeserializeJSONProfile (string response) {
		Dictionary<string, string> profile = new Dictionary<string, string>();
		foreach (JsonProperty field in JsonDocument.Parse(response).RootElement.EnumerateObject())
			profile[field.Name] = field.Value.ToString();
		return profile;
	}
}
