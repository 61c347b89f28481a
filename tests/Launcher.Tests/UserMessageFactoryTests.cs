/*
 * Checks UserMessageFactory over every ERROR_CODE. It covers which codes are flagged for retry,
 * that each code is carried through, that MD5 and AVAILABLEFREESPACE take their CONST_MESSAGE
 * texts, and how a WebException changes the title with or without an HTTP status.
 */
using System;
using System.Linq;
using System.Net;
using Xunit;

namespace Launcher.Tests
{
    public class UserMessageFactoryTests
    {
        [Fact]
        public void OnlyTheCodesJobManagerHandsOverWithTheFailedJobAreRetried()
        {
            var retried = new[]
            {
                ERROR_CODE.INTERNET, ERROR_CODE.INTERNET_DISCONNECT, ERROR_CODE.FILESAVE, ERROR_CODE.IOERROR,
                ERROR_CODE.FILE_IN_USE, ERROR_CODE.DIR_NOT_FOUND, ERROR_CODE.DRIVE_NOT_FOUND,
            };
            // Looping over Enum.GetValues makes a newly added code fail here unless its retry flag
            // matches the list above.
            foreach (var code in Enum.GetValues<ERROR_CODE>())
            {
                var message = UserMessageFactory.Create(code, null, new Context());
                Assert.Equal(retried.Contains(code), message.LikelyFixableByRetry);
                Assert.Equal(code, message.Code);
            }

            // the codes that end the launcher or only show a message keep their own texts
            Assert.Equal(CONST_MESSAGE.ERROR_MD5, UserMessageFactory.Create(ERROR_CODE.MD5, null, new Context()).Description);
            Assert.Equal(CONST_MESSAGE.ERROR_AVAILABLEFREESPACE, UserMessageFactory.Create(ERROR_CODE.AVAILABLEFREESPACE, null, new Context()).Description);
        }

        [Fact]
        public void AWebExceptionAddsItsHttpStatusOrThatThereIsNone()
        {
#pragma warning disable SYSLIB0014
            // The server returns 404 for an unknown /files/ name, so WebClient throws a
            // WebException that carries an HttpWebResponse.
            var notFound = Assert.Throws<WebException>(() => new WebClient().DownloadString(StandIn.Server.BaseUrl + "/files/none"));
#pragma warning restore SYSLIB0014
            var withStatus = UserMessageFactory.Create(ERROR_CODE.INTERNET, notFound, new Context());
            Assert.Equal(CONST_MESSAGE.ERROR_ERRORCODE + (int)ERROR_CODE.INTERNET + " " + CONST_MESSAGE.ERROR_RESPONSE + " 404", withStatus.Title);
            Assert.Equal(CONST_MESSAGE.ERROR_INTERNET, withStatus.Description);

            // Built from a message alone, this exception has no response, so the title takes
            // ERROR_NOSTATUSCODE.
            var noStatus = UserMessageFactory.Create(ERROR_CODE.INTERNET, new WebException("refused"), new Context());
            Assert.Equal(CONST_MESSAGE.ERROR_ERRORCODE + (int)ERROR_CODE.INTERNET + " " + CONST_MESSAGE.ERROR_NOSTATUSCODE, noStatus.Title);
        }
    }
}
