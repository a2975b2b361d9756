/*
 * Tests rules that need no container. Throttle must run a single call only once. The user-name
 * codec must handle the "☐"-separated layout of id, nickname and picture id, within Zoom's
 * 64-character limit. API results must map status codes to errors. The update settings must record
 * the first run.
 */
using System;
using System.Configuration;
using System.Net;
using System.Windows.Threading;
using NetSparkleUpdater.AssemblyAccessors;
using Xunit;
using ZendaRo.Models;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Util;
using ZendaRo.ViewModels.Pages;

namespace ZendaRo.Tests
{
    public class RuleTests
    {
        private const string Pictures = "https://apicdn.media.example/images/users/42/profile/";

        [Fact]
        public void Throttle_RunsASingleCallOnce()
        {
            var runs = new System.Collections.Generic.List<object>();
            // The call is throttled by 50 ms, so it runs only once the dispatcher processes its
            // timer.
            new DebounceDispatcher().Throttle(50, runs.Add, "size");

            // Pumps the current thread's dispatcher for 300 ms, then a second timer ends the
            // frame, giving the throttle's timer time to fire.
            var frame = new DispatcherFrame();
            new DispatcherTimer(TimeSpan.FromMilliseconds(300), DispatcherPriority.Normal, (s, e) => frame.Continue = false, Dispatcher.CurrentDispatcher).Start();
            Dispatcher.PushFrame(frame);

            Assert.Equal(new object[] { "size" }, runs);
        }

        [Theory]
        [InlineData("42☐Anna☐", true, 42, "Anna", null)]
        [InlineData("42☐Anna☐0123456789abcdef0123456789abcdef☐x", true, 42, "Anna", Pictures + "01234567-89ab-cdef-0123-456789abcdef")]
        [InlineData("Anna", false, 0, "Anna", null)]
        [InlineData("x☐Anna☐", false, 0, "x☐Anna☐", null)]
        [InlineData("42☐☐", false, 0, "42☐☐", null)]
        [InlineData("42☐Anna☐no-guid", false, 0, "42☐Anna☐no-guid", null)]
        [InlineData(null, false, 0, null, null)]
        public void UserName_DecodesOnlyTheAppsLayout(string name, bool decoded, int userId, string nickname, string pictureUri)
        {
            Assert.Equal(decoded, UserNameConverter.TryDecode(name, out var user));
            Assert.Equal((userId, nickname, pictureUri), user);
        }

        [Theory]
        [InlineData("Anna☐Lee", Pictures + "01234567-89ab-cdef-0123-456789abcdef", "AnnaLee")]
        [InlineData(" Anna ", "https://elsewhere.example/a.png", "Anna")]
        [InlineData("A-nickname-far-longer-than-the-room-left-in-a-name", Pictures + "01234567-89ab-cdef-0123-456789abcdef", "A-nickname-far-longer-than-t")]
        public void UserName_EncodesWithinTheZoomLimitAndDecodesBack(string nickname, string pictureUri, string decodedNickname)
        {
            var name = UserNameConverter.Encode(new User(42, nickname, pictureUri));

            Assert.True(name.Length <= 64);
            Assert.True(UserNameConverter.TryDecode(name, out var user));
            Assert.Equal((42, decodedNickname, pictureUri.StartsWith(Pictures) ? pictureUri : null), user);
        }

        [Theory]
        [InlineData(HttpStatusCode.OK, null)]
        [InlineData(HttpStatusCode.NoContent, null)]
        [InlineData(HttpStatusCode.NotFound, "HTTP Error: NotFound")]
        [InlineData((HttpStatusCode)0, "HTTP Error: 0")]
        public void ApiResult_SuccessIsA2xxStatus(HttpStatusCode status, string error)
        {
            Assert.Equal(error, new GalsanorApiResult(status).Error);
        }

        [Fact]
        public void ApiResult_FromAFailedResult_KeepsItsErrorAsServerError()
        {
            // Converting a failed result to the generic form keeps its error text, but its status
            // becomes InternalServerError.
            var converted = new GalsanorApiResult<object>(new GalsanorApiResult(HttpStatusCode.Unauthorized));

            Assert.Equal("HTTP Error: Unauthorized", converted.Error);
            Assert.Equal(HttpStatusCode.InternalServerError, converted.StatusCode);
            Assert.Equal(HttpStatusCode.OK, new GalsanorApiResult(GalsanorApiResult.SuccessResult).StatusCode);
        }

        [Fact]
        public void SettingsConfiguration_ReportsTheFirstRunOnceAndStoresIt()
        {
            // A new instance of the same settings type, so the test does not change the settings
            // shared by other tests.
            var settings = (ApplicationSettingsBase)Activator.CreateInstance(ZendaRoTest.Settings.GetType());
            settings["DidRunOnce"] = false; // as stored before the first run

            var first = new SettingsConfiguration(new AssemblyReflectionAccessor(null), settings);
            var storedAfterFirst = (bool)settings["DidRunOnce"];
            // A second configuration on the same stored settings must no longer see a first run.
            var next = new SettingsConfiguration(new AssemblyReflectionAccessor(null), settings);

            Assert.Equal("True False True", string.Join(" ", first.IsFirstRun, first.DidRunOnce, storedAfterFirst));
            Assert.Equal("False True", string.Join(" ", next.IsFirstRun, next.DidRunOnce));
            // The first run also stores the installed version as the previously run version.
            Assert.Equal(first.InstalledVersion, settings["PreviousVersionOfSoftwareRan"]);
        }
    }
}
