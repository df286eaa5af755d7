// Stand-in for the Facebook SDK (a sign-in service): init and login answer from Facebook/profile.json, callbacks on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Facebook;
using UnityEngine;

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    /// <summary>Null when the call succeeded.</summary>
    public string Error { get; private set; }
}

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }

    public static void Init(InitDelegate onInitComplete)
    {
        EngineHost.Post(() =>
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        });
    }

    /// <summary>Always succeeds, as the profile file's user.</summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        // The scope argument is ignored here, while the SDK asks the user for those permissions.
        EngineHost.Post(() =>
        {
            UserId = LoadProfile()["id"].GetValue<string>();
            IsLoggedIn = true;
            if (callback != null)
            {
                callback(new FBResult(new JsonObject { ["is_logged_in"] = true, ["user_id"] = UserId }.ToJsonString()));
            }
        });
    }

    /// <summary>Answers the Graph API queries on the profile: "/me?fields=..." and "/me/friends".</summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        EngineHost.Post(() =>
        {
            var result = Answer(query);
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    /// <summary>Between tests: back to not initialized, not logged in.</summary>
    public static void ResetStandIn()
    {
        IsInitialized = false;
        IsLoggedIn = false;
        UserId = null;
    }

    private static JsonObject LoadProfile()
    {
        return (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook", "profile.json")));
    }

    private static FBResult Answer(string query)
    {
        if (!IsLoggedIn)
        {
            return new FBResult("", "(#104) An access token is required to request this resource.");
        }
        var profile = LoadProfile();
        var path = query;
        var fields = "id,name";
        var mark = query.IndexOf('?');
        if (mark >= 0)
        {
            path = query.Substring(0, mark);
            foreach (var pair in query.Substring(mark + 1).Split('&'))
            {
                if (pair.StartsWith("fields="))
                {
                    fields = Uri.UnescapeDataString(pair.Substring("fields=".Length));
                }
            }
        }
        // The version prefix ("/v2.0") does not change the answer.
        path = Regex.Replace(path, @"^/v\d+\.\d+", "").TrimEnd('/');
        if (path == "/me/friends")
        {
            return new FBResult(FriendsEdge(profile).ToJsonString());
        }
        // Only /me and /me/friends are answered here; any other path gives an error, though the
        // Graph API serves many more paths.
        if (path != "/me")
        {
            return new FBResult("", "(#803) Unknown path: " + path);
        }
        var answer = new JsonObject();
        foreach (var field in TopLevelFields(fields))
        {
            if (field == "friends")
            {
                answer[field] = FriendsEdge(profile);
            }
            else if (field == "invitable_friends")
            {
                // This stub always answers invitable_friends with an empty list, while the Graph
                // API listed friends who could be invited.
                answer[field] = new JsonObject { ["data"] = new JsonArray() };
            }
            else if (profile[field] != null)
            {
                answer[field] = profile[field].DeepClone();
            }
        }
        return new FBResult(answer.ToJsonString());
    }

    /// <summary>The friends as the Graph API gives an edge: {"data":[...],"summary":{"total_count":n}}.</summary>
    private static JsonObject FriendsEdge(JsonObject profile)
    {
        var data = new JsonArray();
        var friends = profile["friends"] as JsonArray;
        if (friends != null)
        {
            foreach (var friend in friends)
            {
                var name = friend["name"].GetValue<string>();
                data.Add(new JsonObject { ["id"] = friend["id"].DeepClone(), ["name"] = name, ["first_name"] = name.Split(' ')[0] });
            }
        }
        // This total_count is the number of friends listed, while the Graph API counts all of the
        // user's friends.
        return new JsonObject { ["data"] = data, ["summary"] = new JsonObject { ["total_count"] = data.Count } };
    }

    /// <summary>The field names of "a,b.limit(1).fields(c,d)": a and b.</summary>
    private static List<string> TopLevelFields(string fields)
    {
        var names = new List<string>();
        var depth = 0;
        var start = 0;
        for (var i = 0; i <= fields.Length; i++)
        {
            if (i == fields.Length || (fields[i] == ',' && depth == 0))
            {
                names.Add(fields.Substring(start, i - start).Split('.', '(')[0].Trim());
                start = i + 1;
            }
            else if (fields[i] == '(')
            {
                depth++;
            }
            else if (fields[i] == ')')
            {
                depth--;
            }
        }
        return names;
    }
}

namespace Facebook
{
    public enum HttpMethod
    {
        GET = 0
    }
}
