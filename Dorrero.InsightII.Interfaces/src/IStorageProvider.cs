/*
 * Stores user accounts. CreateUser takes a hashed password argument, while UpdateUser takes the
 * old and new passwords along with the new name and description.
 */
using System.Collections.Generic;

namespace Dorrero.InsightII.Interfaces
{
    public interface IStorageProvider
    {
        IUserInfo CreateUser(string userName, string description, string hashPwd);
        bool DeleteUser(IUserInfo userInfo);
        Dictionary<string, IUserInfo> GetAllUsers();
        IUserInfo UpdateUser(IUserInfo userInfo, string newName, string newDes, string oldPwd, string newPwd);
    }
}
