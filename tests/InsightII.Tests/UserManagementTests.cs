using System.IO;
using System.Linq;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.UserManagement;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// Application users from the shipped UserDigest.xml.
    /// </summary>
    public class UserManagementTests
    {
        private readonly string _digest = Path.Combine(Path.GetDirectoryName(typeof(Users).Assembly.Location), "UserDigest.xml");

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
            byte[] shipped = File.ReadAllBytes(_digest);
            UserManagementService service = UserManagementService.Instance;
            Users users = service.Users;
            try
            {
                Assert.False(users.Update(users.GetUserByName("User"), "User", "User", "wrong", "n3w-pass"));
                Assert.True(service.Authenticate("User", "user"));

                Assert.True(users.Update(users.GetUserByName("User"), "User", "User", "user", "n3w-pass"));
                Assert.NotEqual(shipped, File.ReadAllBytes(_digest));
                Assert.False(service.Authenticate("User", "user"));
                Assert.True(service.Authenticate("User", "n3w-pass"));

                Assert.True(users.Update(users.GetUserByName("User"), "User", "User", "n3w-pass", "user"));
                Assert.True(service.Authenticate("User", "user"));
            }
            finally
            {
                File.WriteAllBytes(_digest, shipped);
            }
        }

        [Fact]
        public void NonAsciiDescriptionIsReadBackIntact()
        {
            byte[] shipped = File.ReadAllBytes(_digest);
            Users users = UserManagementService.Instance.Users;
            try
            {
                Assert.True(users.Update(users.GetUserByName("User"), "User", "Benutzer Gr\u00f6\u00dfe"));
                IUserInfo stored = new XMLStorageProvider(_digest).GetAllUsers().Values.Single(u => u.Name == "User");
                Assert.Equal("Benutzer Gr\u00f6\u00dfe", stored.Description);
            }
            finally
            {
                File.WriteAllBytes(_digest, shipped);
            }
        }
    }
}
