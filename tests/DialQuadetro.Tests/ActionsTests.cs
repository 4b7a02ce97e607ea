/*
 * Checks that Actions.Convert turns a count of seconds into an hours:minutes:seconds string.
 */
using Xunit;

namespace DialQuadetro.Tests
{
    public class ActionsTests
    {
        [Fact]
        public void ConvertShowsHoursMinutesAndSeconds()
        {
            Assert.Equal("00:00:59", global.Actions.Convert(59));
            Assert.Equal("01:01:01", global.Actions.Convert(3661));
            // 90000 s is 25 hours, so the hours are not wrapped into days.
            Assert.Equal("25:00:00", global.Actions.Convert(90000));
        }
    }
}
