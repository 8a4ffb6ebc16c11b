/*
 * Tests MyWebRequest.GetResponse against a FreeboxTest, with both an accepted code and a refused
 * one.
 */
using Xunit;

namespace Freemote_with_KINECT.Tests
{
    public class MyWebRequestTests
    {
        [Fact]
        public void ToucheAccepteeRenvoieLaReponseDeLaFreebox()
        {
            using FreeboxTest freebox = new FreeboxTest("1234");
            MyWebRequest.psw = "1234";

            Assert.Equal("touche recue", MyWebRequest.GetResponse("mute"));
            // An accepted key is expected to set Status to "OK".
            Assert.Equal("OK", MyWebRequest.Status);
        }

        [Fact]
        public void CodeRefuseRenvoieGartanixSansToucherAuStatut()
        {
            using FreeboxTest freebox = new FreeboxTest("1234");
            MyWebRequest.psw = "0000";
            MyWebRequest.Status = "avant";

            // A refused code (403) gives "GARTANIX" and leaves Status as it was, but the request
            // still arrives with code 0000.
            Assert.Equal("GARTANIX", MyWebRequest.GetResponse("mute"));
            Assert.Equal("avant", MyWebRequest.Status);
            Assert.Equal("/pub/remote_control?code=0000&key=mute", freebox.Suivante());
        }
    }
}
