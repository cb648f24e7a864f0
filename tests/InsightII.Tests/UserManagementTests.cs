using System.IO;
using Dorrero.InsightII.UserManagement;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Application users (016) from the shipped UserDigest.xml.
    /// </summary>
    public class UserManagementTests
    {
        public UserManagementTests()
        {
            UserManagementService.Instance.Initialize();
        }

        [Fact]
        public void ShippedUserLogsInOnlyWithItsPassword()
        {
            UserManagementService service = UserManagementService.Instance;
            Assert.True(service.Authenticate("Service_Engineer", "service"));
            Assert.True(service.Authenticate("manufacturer", "dorrero"));
            Assert.False(service.Authenticate("Service_Engineer", "Service"));
            Assert.False(service.Authenticate("Service_Engineer", "admin"));
            Assert.False(service.Authenticate("Nobody", "service"));
        }

        [Fact]
        public void PasswordChangeNeedsTheOldOneAndIsStored()
        {
            string digest = Path.Combine(Path.GetDirectoryName(typeof(Users).Assembly.Location), "UserDigest.xml");
            byte[] shipped = File.ReadAllBytes(digest);
            UserManagementService service = UserManagementService.Instance;
            Users users = service.Users;
            try
            {
                Assert.False(users.Update(users.GetUserByName("User"), "User", "User", "wrong", "n3w-pass"));
                Assert.True(service.Authenticate("User", "user"));

                Assert.True(users.Update(users.GetUserByName("User"), "User", "User", "user", "n3w-pass"));
                Assert.NotEqual(shipped, File.ReadAllBytes(digest));
                Assert.False(service.Authenticate("User", "user"));
                Assert.True(service.Authenticate("User", "n3w-pass"));

                Assert.True(users.Update(users.GetUserByName("User"), "User", "User", "n3w-pass", "user"));
                Assert.True(service.Authenticate("User", "user"));
            }
            finally
            {
                File.WriteAllBytes(digest, shipped);
            }
        }
    }
}
