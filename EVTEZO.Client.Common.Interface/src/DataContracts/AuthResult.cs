/*
 * Carries the outcome of an authentication: a success flag, whether it was decided offline, a
 * message, the user name and an access token.
 */
using System;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class AuthResult : BaseDataContract
    {
        [DataMember]
        public bool Result { get; set; }

        [DataMember]
        public bool Offline { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string AccessToken { get; set; }
    }
}
