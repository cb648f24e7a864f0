/*
 * A user account; of its members, only Name can be set through this interface.
 */
namespace Dorrero.InsightII.Interfaces
{
    public interface IUserInfo
    {
        string ID { get;}
        string Name { get; set;}
        string Description { get;}
        string HashPassword { get;}
    }
}
