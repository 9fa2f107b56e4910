// Stand-in for the Sfs2X client API (SmartFoxServer 2X): users, rooms and their variables.
// The game never joins a room; these types exist for its debug dumper.
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        UserVariable GetVariable(string name);
    }

    public interface Room
    {
        int Id { get; }
        string Name { get; }
        RoomVariable GetVariable(string name);
    }
}

namespace Sfs2X.Entities.Variables
{
    public enum VariableType
    {
        NULL = 0,
        BOOL = 1,
        INT = 2,
        DOUBLE = 3,
        STRING = 4,
        OBJECT = 5,
        ARRAY = 6
    }

    public interface Variable
    {
        string Name { get; }
        VariableType Type { get; }
        object Value { get; }
        bool GetBoolValue();
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
        ISFSArray GetSFSArrayValue();
    }

    public interface UserVariable : Variable
    {
    }

    public interface RoomVariable : Variable
    {
    }
}
