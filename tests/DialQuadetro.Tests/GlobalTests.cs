/*
 * Checks that Global.getData fills Global.users and Global.ques from the PBX's users and
 * queues_config tables, keeping extensions, passwords, queue numbers and non-Latin names as
 * stored, with users in extension order.
 */
using Xunit;

namespace DialQuadetro.Tests
{
    public class GlobalTests
    {
        [Fact]
        public void GetDataLoadsTheExtensionsAndQueuesOfThePbx()
        {
            Pbx.Prepare();
            Pbx.Sql("INSERT INTO asterisk.users VALUES ('101', '1234', 'דנה'), ('102', '', 'Avi')");
            Pbx.Sql("INSERT INTO asterisk.queues_config VALUES ('400', 'מכירות')");
            global.Global.getData();
            Assert.Equal(new[] { "101", "102" }, global.Global.users.ConvertAll(u => u.Extension));
            Assert.Equal("דנה", global.Global.users[0].Name);
            Assert.Equal("1234", global.Global.users[0].Password);
            Assert.Equal("400", global.Global.ques[0].Number);
            Assert.Equal("מכירות", global.Global.ques[0].Name);
        }
    }
}
