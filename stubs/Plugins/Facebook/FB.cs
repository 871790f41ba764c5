// Stands in for the Facebook SDK: a plain sign-in stand-in that never reaches Facebook.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using IFacebook.GraphApi;
using UnityEngine;

namespace IFacebook
{
    /// <summary>
    /// Login signs in the user named by the settings file at the environment variable FACEBOOK_SETTINGS,
    /// e.g. {"id":"100001","name":"Pat","friends":[{"id":"100002","name":"Sam"}]}, and reads the friends from it.
    /// With the variable unset, or the file absent or unreadable, Login answers false and nobody is signed in.
    /// </summary>
    public static class FB
    {
        private const string SettingsVariable = "FACEBOOK_SETTINGS";

        private static List<FacebookFriend> _friends = new List<FacebookFriend>();

        public static bool IsLoggedIn { get; private set; }
        public static string UserId { get; private set; }
        public static string UserName { get; private set; }

        public static List<FacebookFriend> Friends
        {
            get { return _friends; }
        }

        public static void Login(string permissions, Action<bool> done)
        {
            Logout();

            string path = Environment.GetEnvironmentVariable(SettingsVariable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.Log("[Facebook] login failed: no settings file (" + SettingsVariable + ")");
                Answer(done, false);
                return;
            }

            try
            {
                using (JsonDocument settings = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = settings.RootElement;
                    string id = ReadString(root, "id");
                    if (string.IsNullOrEmpty(id))
                    {
                        Debug.LogError("[Facebook] login failed: settings file " + path + " has no id");
                        Answer(done, false);
                        return;
                    }

                    List<FacebookFriend> friends = new List<FacebookFriend>();
                    JsonElement friendList;
                    if (root.TryGetProperty("friends", out friendList) && friendList.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement entry in friendList.EnumerateArray())
                        {
                            FacebookFriend friend = new FacebookFriend();
                            friend.id = ReadString(entry, "id");
                            friend.name = ReadString(entry, "name");
                            friends.Add(friend);
                        }
                    }

                    UserId = id;
                    UserName = ReadString(root, "name");
                    _friends = friends;
                    IsLoggedIn = true;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException
                || e is InvalidOperationException)
            {
                Debug.LogError("[Facebook] login failed: cannot read " + path + ": " + e.Message);
                Answer(done, false);
                return;
            }

            Debug.Log("[Facebook] logged in as " + UserName + " (" + UserId + ") with " + _friends.Count
                + " friend(s); permissions: " + permissions);
            Answer(done, true);
        }

        public static void Logout()
        {
            IsLoggedIn = false;
            UserId = null;
            UserName = null;
            _friends = new List<FacebookFriend>();
        }

        private static void Answer(Action<bool> done, bool loggedIn)
        {
            if (done != null)
            {
                done(loggedIn);
            }
        }

        private static string ReadString(JsonElement element, string name)
        {
            JsonElement value;
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out value))
            {
                return null;
            }
            if (value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }
            if (value.ValueKind == JsonValueKind.Number)
            {
                return value.GetRawText();
            }
            return null;
        }
    }
}
