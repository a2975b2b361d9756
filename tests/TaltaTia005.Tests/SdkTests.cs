/*
 * Runs the SDK wrapper against the in-process SDK and asserts on what it writes to Console.Error.
 * Each test gets a fresh instance: the constructor resets the shared SDK singleton and redirects
 * stderr into sdkLog, and Dispose restores the old writer. Parallel runs are disabled for the
 * assembly because the singleton and Console.Error are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TaltaTia;
using Xunit;
using ZOOM_SDK_DOTNET_WRAP;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaltaTia.Tests
{
    public partial class SdkTests : IDisposable
    {
        private const string Url = "https://zoom.us/j/123456789";
        private readonly StringWriter sdkLog = new StringWriter();
        /// <summary>
        /// The original writer is kept so that Dispose can restore it after the constructor has
        /// swapped in sdkLog.
        /// </summary>
        private readonly TextWriter stderr = Console.Error;

        public SdkTests()
        {
            // CleanUp clears the SDK singleton's state from the previous test before this test's
            // SDK is created.
            CZoomSDKeDotNetWrap.Instance.CleanUp();
            Console.SetError(sdkLog);
        }

        public void Dispose()
        {
            Console.SetError(stderr);
        }

        /// <summary>No message loop runs here, so the SDK raises its callbacks at once.</summary>
        private static SDK NewSdk()
        {
            // Clearing the context makes the callbacks run inline, so each assertion can read the
            // meeting status right after the call returns.
            SynchronizationContext.SetSynchronizationContext(null);
            return new SDK();
        }

        /// <summary>
        /// Splits the captured stderr into non-empty lines, so the assertions can match whole log
        /// lines.
        /// </summary>
        private string[] Log => sdkLog.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

        private static IMeetingServiceDotNetWrap Meeting => CZoomSDKeDotNetWrap.Instance.GetMeetingServiceWrap();

        [Fact]
        public void JoinMeeting_JoinsTheNumberInTheLinkAndSwitchesToTheVideoWall()
        {
            Assert.True(NewSdk().JoinMeeting("key", "secret", Url));

            Assert.Equal(MeetingStatus.MEETING_STATUS_INMEETING, Meeting.GetMeetingStatus());
            Assert.Contains("[zoom-sdk] Join meeting 123456789", Log);
            Assert.Contains("[zoom-sdk] SwitchToVideoWall", Log);
            Assert.DoesNotContain("[zoom-sdk] ShowSharingAppSelectWnd", Log);
        }

        [Theory]
        [InlineData(Url + "?pwd=abc")]
        [InlineData(Url + "/")]
        public void JoinMeeting_TakesTheNumberBeforeAQueryOrTrailingSlash(string url)
        {
            Assert.True(NewSdk().JoinMeeting("key", "secret", url));

            Assert.Contains("[zoom-sdk] Join meeting 123456789", Log);
        }

        [Fact]
        public void JoinMeetingWSecondSource_ShowsTheShareWindowOnceInTheMeeting()
        {
            Assert.True(NewSdk().JoinMeetingWSecondSource("key", "secret", Url));

            Assert.Single(Log, l => l == "[zoom-sdk] ShowSharingAppSelectWnd");
            var log = Log.ToList();
            // The share window must be logged after the in-meeting status line, not before it.
            Assert.True(log.IndexOf("[zoom-sdk] ShowSharingAppSelectWnd") > log.IndexOf("[zoom-sdk] meeting status MEETING_STATUS_INMEETING"));
        }

        [Fact]
        public void A_SelectsTheFirstCamera()
        {
            var video = CZoomSDKeDotNetWrap.Instance.GetSettingServiceWrap().GetVideoSettings();
            var cameras = video.GetCameraList();
            // The last camera is selected first, so the assertion can only pass if a() moves the
            // selection to camera 0.
            video.SelectCamera(cameras.Last().GetDeviceId());

            NewSdk().a();

            Assert.True(video.GetCameraList()[0].IsSelectedDevice());
        }

        [Fact]
        public void CloseMeeting_EndsTheMeeting()
        {
            var sdk = NewSdk();
            sdk.JoinMeeting("key", "secret", Url);

            sdk.CloseMeeting();

            Assert.Equal(MeetingStatus.MEETING_STATUS_ENDED, Meeting.GetMeetingStatus());
            Assert.Contains("[zoom-sdk] Leave END_MEETING meeting 123456789", Log);
        }
    }
}
