// Stand-in for PlayFab's client SDK: errors, error codes and the SDK settings (namespace PlayFab).
// Error codes the game compares by number keep those numbers (1123 = no connection, 1234 = profane
// name); the others are just distinct.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        LinkedAccountAlreadyClaimed = 1012,
        AccountAlreadyLinked = 1011,
        AccountNotLinked = 1014,
        NameNotAvailable = 1058,
        InsufficientFunds = 1059,
        ItemNotFound = 1047,
        StoreNotFound = 1071,
        CloudScriptNotFound = 1110,
        ServiceUnavailable = 1123,
        ProfaneDisplayName = 1234
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public override string ToString()
        {
            return Error + ": " + ErrorMessage;
        }
    }

    public static class PlayFabSettings
    {
        /// <summary>From the PLAYFAB_TITLE_ID environment variable, else "stub".</summary>
        public static string TitleId
        {
            get { return Environment.GetEnvironmentVariable("PLAYFAB_TITLE_ID") ?? "stub"; }
        }
    }
}

// Imported by the game, nothing in it used.
namespace PlayFab.CloudScriptModels
{
    internal class Unused { }
}
