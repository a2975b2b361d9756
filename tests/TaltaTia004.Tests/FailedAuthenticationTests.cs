/*
 * Checks that an empty app key still makes JoinMeeting return true, while the meeting stays idle
 * and no join is logged.
 */
using Xunit;
using ZOOM_SDK_DOTNET_WRAP;

namespace TaltaTia.Tests
{
    public partial class SdkTests
    {
        [Fact]
        public void FailedAuthentication_ClosesWithoutJoining()
        {
            Assert.True(NewSdk().JoinMeeting("", "secret", Url));

            Assert.Equal(MeetingStatus.MEETING_STATUS_IDLE, Meeting.GetMeetingStatus());
            Assert.DoesNotContain(Log, l => l.Contains("Join meeting"));
        }
    }
}
