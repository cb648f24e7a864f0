using System;
using System.Reflection;
using System.Windows.Forms;
using Dorrero.InsightII.CPChat;
using Dorrero.Resources;
using Xunit;

namespace InsightII.Tests
{
    /// <summary>
    /// The CP chat console against the simulated actuator.
    /// </summary>
    [Collection("Devices")]
    public class CPChatTests
    {
        [Fact]
        public void TypedReadIndexShowsTheDeviceBytesAndBadTextIsRefused()
        {
            TestRig.Connect("IQ3");
            using (CPInterface chat = new CPInterface())
            {
                // [object 0000][ReadIndex 07][index 02]: the serial number "00012345".
                Assert.Contains("30-30-30-31-32-33-34-35", Send(chat, "00 00 07 02"));
                Assert.Contains("Command execution completed.", Send(chat, "00 00 07 02"));
                Assert.Equal(CommonAppResources.INVALID_CP_CHAT_COMMAND + "\r\n\r\n", Send(chat, "00"));
            }
        }

        private static string Send(CPInterface chat, string line)
        {
            Field<TextBox>(chat, "txtCPChatBoard").Clear();
            Field<TextBox>(chat, "txtCommand").Text = line;
            typeof(CPInterface).GetMethod("btnSend_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(chat, new object[] { chat, EventArgs.Empty });
            return Field<TextBox>(chat, "txtCPChatBoard").Text;
        }

        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }
    }
}
