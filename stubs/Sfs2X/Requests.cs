// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the requests the game sends.
// Each request turns itself into an SFSObject message that crosses the link as bytes.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        ISFSObject Message { get; }
    }

    public abstract class BaseRequest : IRequest
    {
        public const string KIND = "kind";

        protected BaseRequest(string kind)
        {
            Message = SFSObject.NewInstance();
            // A request is named here by a string kind stored in its message, unlike Sfs2X, which
            // tags each request with a numeric request type.
            Message.PutUtfString(KIND, kind);
        }

        public ISFSObject Message { get; private set; }
    }

    public class LoginRequest : BaseRequest
    {
        public const string NAME = "login";

        public LoginRequest(string userName, string password, string zoneName) : this(userName, password, zoneName, null)
        {
        }

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) : base(NAME)
        {
            Message.PutUtfString("userName", userName ?? "");
            Message.PutUtfString("password", password ?? "");
            Message.PutUtfString("zone", zoneName ?? "");
            Message.PutSFSObject("params", parameters ?? SFSObject.NewInstance());
        }
    }

    public class LogoutRequest : BaseRequest
    {
        public const string NAME = "logout";

        public LogoutRequest() : base(NAME)
        {
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public const string NAME = "extension";

        public ExtensionRequest(string extCmd, ISFSObject parameters) : base(NAME)
        {
            Message.PutUtfString("cmd", extCmd);
            Message.PutSFSObject("params", parameters ?? SFSObject.NewInstance());
        }
    }
}
