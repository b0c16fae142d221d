/*
 * Gives the parsed shape of every server reply. Status and message decide success in the client's
 * Post. Only the payload members relevant to the call are filled; the others stay null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jet.StoreDataEntityies;

namespace Jet.Api
{
    /// <summary>
    /// APIの応答 (status が "ok" 以外はエラー、message はユーザー向け)
    /// </summary>
    [DataContract()]
    public class ApiResult
    {
        [DataMember(Name = "status")] public string Status = "";
        [DataMember(Name = "message")] public string Message = "";
        [DataMember(Name = "agent")] public SDAgent Agent;
        [DataMember(Name = "license")] public SDLicense License;
        [DataMember(Name = "informations")] public List<SDInformation> Informations;
        [DataMember(Name = "update")] public SDUpdate Update;
    }
}
