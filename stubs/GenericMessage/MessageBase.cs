// Stand-in for the IntegratedMarketing.GenericMessage library that the component shares with the
// local host program (not in the project, served by no registry): only what the component calls.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace IntegratedMarketing.GenericMessage
{
    /// <summary>
    /// A message between the component and the host: a request has Direction "S" and a fresh
    /// MessageId, its reply Direction "R" and the request's MessageId.
    /// </summary>
    [Serializable]
    public class MessageBase
    {
        public string Class;
        public string Method;
        public object Parameters;
        public string Direction = "S";
        public Guid MessageId = Guid.NewGuid();

        public MessageBase(string Class, string Method, object Parameters)
        {
            this.Class = Class;
            this.Method = Method;
            this.Parameters = Parameters;
        }

        public byte[] ToBytes()
        {
            using (MemoryStream Ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(Ms, this);
                return Ms.ToArray();
            }
        }

        /// <summary>
        /// Returns null for bytes that are not a message.
        /// </summary>
        public static MessageBase FromBytes(byte[] Data)
        {
            try
            {
                using (MemoryStream Ms = new MemoryStream(Data))
                {
                    return new BinaryFormatter().Deserialize(Ms) as MessageBase;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The host's answer to Info/GetLoginUser.
    /// </summary>
    [Serializable]
    public class Message_Info_GetLoginUser_Resp
    {
        public string UserName;
        public string Password;
        public int UserType;
        public DateTime ExpTime;
    }

    /// <summary>
    /// The host's answer to Info/GetOEMInfo.
    /// </summary>
    [Serializable]
    public class Message_Info_GetOEMInfo_Resp
    {
        public string Title;
        public string HelpLink;
        public string WebSite;
        public string Theme;
    }
}
