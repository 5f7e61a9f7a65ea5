// Stand-in for the SmartFoxServer 2X client API (Sfs2X): requests become JSON-line messages to the local stand-in server.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
    }

    public abstract class BaseRequest : IRequest
    {
        internal Dictionary<string, object> Message;
    }

    public class LoginRequest : BaseRequest
    {
        public LoginRequest(string userName, string password, string zoneName)
        {
            this.Message = new Dictionary<string, object> { { "t", "login" }, { "zone", zoneName }, { "user", userName }, { "pass", password } };
        }
    }

    public class JoinRoomRequest : BaseRequest
    {
        public JoinRoomRequest(object id)
        {
            this.Message = new Dictionary<string, object> { { "t", "join" }, { "room", id } };
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters)
        {
            // Any ISFSObject other than SFSObject throws here, unlike the real request.
            this.Message = new Dictionary<string, object> { { "t", "ext" }, { "cmd", extCmd }, { "params", ((SFSObject)parameters ?? new SFSObject()).Values } };
        }
    }
}
