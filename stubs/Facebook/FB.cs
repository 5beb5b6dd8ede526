// Stand-in for the Facebook SDK (a sign-in service, not rebuilt). The user who logs in comes from
// the settings FB_USER_ID and FB_FIRST_NAME; with no user set, a login fails. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook
{
    public enum HttpMethod { GET }
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }
    public FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }
    public static string AccessToken { get; private set; }

    internal static void Reset()
    {
        IsLoggedIn = false;
        UserId = AccessToken = null;
    }

    /// <summary>
    /// onHideUnity is never called here, while the SDK calls it when its own dialogs hide or show
    /// the game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null) { onInitComplete(); }

    public static void Login(string scope, FacebookDelegate callback)
    {
        string id = Environment.GetEnvironmentVariable("FB_USER_ID");
        if (string.IsNullOrEmpty(id))
        {
            callback(new FBResult("", "login cancelled: no Facebook user is set"));
            return;
        }
        IsLoggedIn = true;
        UserId = id;
        // The token is a random hex string, not one issued by Facebook.
        AccessToken = Guid.NewGuid().ToString("N");
        GetAuthResponse(callback);
    }

    public static void GetAuthResponse(FacebookDelegate callback)
    {
        if (!IsLoggedIn) callback(new FBResult("", "not logged in"));
        else callback(new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "user_id", UserId }, { "access_token", AccessToken } })));
    }

    /// <summary>Answers "/me?fields=..." with the logged-in user's id and the asked fields that are known.</summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        // Only paths that begin with /me are answered here, while the SDK sends any Graph API path
        // to Facebook.
        if (!IsLoggedIn || !query.StartsWith("/me"))
        {
            callback(new FBResult("", IsLoggedIn ? "unsupported request " + query : "not logged in"));
            return;
        }
        Dictionary<string, string> profile = new Dictionary<string, string> { { "id", UserId } };
        int at = query.IndexOf("fields=");
        foreach (string field in at < 0 ? new string[0] : query.Substring(at + 7).Split(','))
            if (field == "first_name") profile[field] = Environment.GetEnvironmentVariable("FB_FIRST_NAME") ?? "";
        callback(new FBResult(JsonSerializer.Serialize(profile)));
    }
}
